using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prefab chasers.
/// </summary>
public class PrefabChasers : PrefabsCoreScript
{
	[SerializeField]
	private Material materialPlain = null;
	[SerializeField]
	private Material materialReflection = null;
	[SerializeField]
	private int poolCount = 0;
	[SerializeField]
	private GameObject prefab = null;

	private List<Container> list;

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public override void Initialize()
	{
		if (m_Initialize == false)
		{
			return;
		}

		// The material is chosen on the prefab before the pool is built, so all pooled chasers
		// share it.
		if (Tuner.EnableEnemyReflections)
		{
			MaterialUtils.SetMaterial(prefab, materialReflection);
		}
		else
		{
			MaterialUtils.SetMaterial(prefab, materialPlain);
		}

		list = CreatePool(prefab, poolCount);
		Init();
		m_Initialize = false;
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear()
	{
		ClearList(list);
	}

	/// <summary>
	/// Gets a free chaser of the specified type.
	/// </summary>
	public Chaser GetChaser()
	{
		// Like the other pools, this returns null when the pool is empty.
		GameObject go = GetItem(list);
		return go != null ? go.GetComponent<Chaser>() : null;
	}

	/// <summary>
	/// Returns the chaser to pool.
	/// </summary>
	public void ReturnChaser(GameObject item)
	{
		ReturnItem(list, item);
	}

	/// <summary>
	/// Initializes the pool items.
	/// </summary>
	private void Init()
	{
		InitObstacleScript(list);
	}
}
