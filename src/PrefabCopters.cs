/*
 * Keeps two pools of copter objects, one for easy and one for hard enemies, and hands them out or
 * takes them back by EEnemyDifficulty. Initialize picks the plain or reflective material for both
 * prefabs, builds the pools from them, then runs the shared obstacle setup on each pool. Clearing
 * m_Initialize at the end makes later calls return at once.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Ansca.Corona;
using Prime31;

//-------------------------------------------------------------------------------

public class PrefabCopters : PrefabsCoreScript
{
	[SerializeField] private Material materialPlain;
	[SerializeField] private Material materialReflection;
	
	[SerializeField] private int poolCount;

	[SerializeField] private GameObject prefabEasy;
	[SerializeField] private GameObject prefabHard;
	
	private List<PrefabsCoreScript.Container> listEasy;
	private List<PrefabsCoreScript.Container> listHard;
	
	public override void Initialize()
	{
		if (!m_Initialize)
			return;

		// Materials are set on the prefabs before CreatePool, so the pooled instances are built
		// from prefabs that have already been through SetMaterial.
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

		listEasy = this.CreatePool(prefabEasy, poolCount);
		listHard = this.CreatePool(prefabHard, poolCount);
		
		Init();

		m_Initialize = false;
	}

	public void Clear()
	{
		this.ClearList(listEasy);
		this.ClearList(listHard);
	}

	public Copter GetCopter(EEnemyDifficulty difficulty)
	{
		GameObject o = null;

		switch (difficulty)
		{
		case EEnemyDifficulty.Easy:
		{
			o = this.GetItem(listEasy);
			break;
		}
		case EEnemyDifficulty.Hard:
		{
			o = this.GetItem(listHard);
			break;
		}
		}

		if (o != null)
		{
			return o.GetComponent<Copter>();
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// A difficulty other than Easy or Hard matches no case, so the item is handed to no pool.
	/// </summary>
	public void ReturnCopter(GameObject item, EEnemyDifficulty difficulty)
	{
		switch (difficulty)
		{
		case EEnemyDifficulty.Easy:
		{
			this.ReturnItem(listEasy, item);
			break;
		}
		case EEnemyDifficulty.Hard:
		{
			this.ReturnItem(listHard, item);
			break;
		}
		}
	}

	private void Init()
	{
		this.InitObstacleScript(listEasy);
		this.InitObstacleScript(listHard);
	}
}
