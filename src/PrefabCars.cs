/*
 * Pools easy and hard enemy cars from two prefabs, with both pool sizes set by one serialized
 * count. Initialize first puts the reflective or the plain material on both prefabs, as the tuner
 * says, and then builds the pools and initializes their obstacle scripts, once only. GetCar and
 * ReturnCar pick the pool by difficulty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Prefab cars.
/// </summary>
public class PrefabCars : PrefabsCoreScript
{
	[SerializeField]
	private Material materialPlain = null;
	[SerializeField]
	private Material materialReflection = null;
	[SerializeField]
	private int poolCount = 0;
	[SerializeField]
	private GameObject prefabEasy = null;
	[SerializeField]
	private GameObject prefabHard = null;

	private List<Container> listEasy;
	private List<Container> listHard;

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public override void Initialize()
	{
		if (m_Initialize == false)
		{
			return;
		}

		// The material is set on the prefabs before the pools are created from them.
		if (Tuner.EnableEnemyReflections)
		{
			MaterialUtils.SetMaterial(prefabEasy, materialReflection);
			MaterialUtils.SetMaterial(prefabHard, materialReflection);
		}
		else
		{
			MaterialUtils.SetMaterial(prefabEasy, materialPlain);
			MaterialUtils.SetMaterial(prefabHard, materialPlain);
		}

		// Both pools use the same poolCount.
		listEasy = CreatePool(prefabEasy, poolCount);
		listHard = CreatePool(prefabHard, poolCount);
		Init();
		m_Initialize = false;
	}

	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear()
	{
		ClearList(listEasy);
		ClearList(listHard);
	}

	/// <summary>
	/// Gets a free cars of the specified type.
	/// </summary>
	public Car GetCar(EEnemyDifficulty difficulty)
	{
		GameObject go = null;

		// A difficulty other than Easy or Hard leaves go null, so null is returned; ReturnCar
		// ignores such values.
		switch (difficulty)
		{
			case EEnemyDifficulty.Easy:
			{
				go = GetItem(listEasy);
				break;
			}

			case EEnemyDifficulty.Hard:
			{
				go = GetItem(listHard);
				break;
			}
		}

		if (go != null)
		{
			return go.GetComponent<Car>();
		}

		return null;
	}

	/// <summary>
	/// Returns the car to pool.
	/// </summary>
	public void ReturnCar(GameObject item, EEnemyDifficulty difficulty)
	{
		switch (difficulty)
		{
			case EEnemyDifficulty.Easy:
			{
				ReturnItem(listEasy, item);
				break;
			}

			case EEnemyDifficulty.Hard:
			{
				ReturnItem(listHard, item);
				break;
			}
		}
	}

	/// <summary>
	/// Initializes the pool items.
	/// </summary>
	private void Init()
	{
		InitObstacleScript(listEasy);
		InitObstacleScript(listHard);
	}
}
