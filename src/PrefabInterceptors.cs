/*
 * Pools interceptor objects in three tiers and maps the hazard-zone phases Interceptor1,
 * Interceptor2 and Interceptor3 onto the easy, medium and hard pools. Initialize applies the plain
 * or reflective material to all three prefabs, builds the pools and runs the shared obstacle
 * setup. It then clears m_Initialize so later calls return at once. Getinterceptor and
 * ReturnInterceptor must be given the same phase for one object so it lands back in the pool it
 * came from.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Ansca.Corona;
using Prime31;

//-------------------------------------------------------------------------------

public class PrefabInterceptors : PrefabsCoreScript
{
	[SerializeField] private Material materialPlain;
	[SerializeField] private Material materialReflection;
	
	[SerializeField] private int poolCount;

	[SerializeField] private GameObject prefabEasy;
	[SerializeField] private GameObject prefabMedium;
	[SerializeField] private GameObject prefabHard;
	
	private List<PrefabsCoreScript.Container> listEasy;
	private List<PrefabsCoreScript.Container> listMedium;
	private List<PrefabsCoreScript.Container> listHard;
	
	public override void Initialize()
	{
		if (!m_Initialize)
			return;
		
		if (Tuner.EnableEnemyReflections)
		{
			MaterialUtils.SetMaterial(prefabEasy, materialReflection);
			MaterialUtils.SetMaterial(prefabMedium, materialReflection);
			MaterialUtils.SetMaterial(prefabHard, materialReflection);
		}
		else
		{
			MaterialUtils.SetMaterial(prefabEasy, materialPlain);
			MaterialUtils.SetMaterial(prefabMedium, materialPlain);
			MaterialUtils.SetMaterial(prefabHard, materialPlain);
		}

		listEasy = this.CreatePool(prefabEasy, poolCount);
		listMedium = this.CreatePool(prefabMedium, poolCount);
		listHard = this.CreatePool(prefabHard, poolCount);
		
		Init();
		
		m_Initialize = false;
	}
	
	public void Clear()
	{
		this.ClearList(listEasy);
		this.ClearList(listMedium);
		this.ClearList(listHard);
	}

	/// <summary>
	/// Any other phase leaves o null, and a null from the pool also gives null, so callers must
	/// check the result.
	/// </summary>
	public Interceptor Getinterceptor(EHazardZonePhase type)
	{
		GameObject o = null;
		
		switch (type)
		{
		case EHazardZonePhase.Interceptor1:
		{
			o = this.GetItem(listEasy);
			break;
		}
		case EHazardZonePhase.Interceptor2:
		{
			o = this.GetItem(listMedium);
			break;
		}
		case EHazardZonePhase.Interceptor3:
		{
			o = this.GetItem(listHard);
			break;
		}
		}
		
		if (o != null)
		{
			return o.GetComponent<Interceptor>();
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// Passes on ReturnItem's result for the three interceptor phases; any other phase returns
	/// false without touching a pool.
	/// </summary>
	public bool ReturnInterceptor(GameObject item, EHazardZonePhase type)
	{
		switch (type)
		{
		case EHazardZonePhase.Interceptor1:
		{
			return this.ReturnItem(listEasy, item);
		}
		case EHazardZonePhase.Interceptor2:
		{
			return this.ReturnItem(listMedium, item);
		}
		case EHazardZonePhase.Interceptor3:
		{
			return this.ReturnItem(listHard, item);
		}
		}
		
		return false;
	}
	
	private void Init()
	{
		this.InitObstacleScript(listEasy);
		this.InitObstacleScript(listMedium);
		this.InitObstacleScript(listHard);
	}
}
