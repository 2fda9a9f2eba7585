/*
 * Pools the ParticleSystem objects shown for swipes, trails and targets, each with its own count
 * field. Initialize builds the three pools once. Each Get takes one pooled object and returns its
 * ParticleSystem, and the matching Return puts that object back in the same list.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Ansca.Corona;
using Prime31;

//-------------------------------------------------------------------------------

public class PrefabTouchEffects : PrefabsCoreScript
{
	[SerializeField] private int swipeEffectCount;
	[SerializeField] private int trailEffectCount;
	[SerializeField] private int targetEffectCount;
	
	[SerializeField] private GameObject swipeEffectPrefab;
	[SerializeField] private GameObject trailEffectPrefab;
	[SerializeField] private GameObject targetEffectPrefab;
	
	private List<PrefabsCoreScript.Container> swipeEffectList;
	private List<PrefabsCoreScript.Container> trailEffectList;
	private List<PrefabsCoreScript.Container> targetEffectList;
	
	public override void Initialize()
	{
		if (!m_Initialize)
			return;

		swipeEffectList = this.CreatePool(swipeEffectPrefab, swipeEffectCount);
		trailEffectList = this.CreatePool(trailEffectPrefab, trailEffectCount);
		targetEffectList = this.CreatePool(targetEffectPrefab, targetEffectCount);
		
		m_Initialize = false;
	}
	
	public void Clear()
	{
        this.ClearList(swipeEffectList);
        this.ClearList(trailEffectList);
        this.ClearList(targetEffectList);
	}
	
	/// <summary>
	/// A null from the pool becomes null here too, so callers must check the result before using
	/// it.
	/// </summary>
	public ParticleSystem GetSwipeEffect()
	{
		GameObject go = this.GetItem(swipeEffectList);
		
		if (go != null)
		{
			return go.GetComponent<ParticleSystem>();
		}
		else
		{
			return null;
		}
	}

	public ParticleSystem GetTrailEffect()
	{
		GameObject go = this.GetItem(trailEffectList);
		
		if (go != null)
		{
			return go.GetComponent<ParticleSystem>();
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Pass the GameObject that owns the ParticleSystem from GetSwipeEffect, since that object is
	/// what the pool holds.
	/// </summary>
	public void ReturnSwipeEffect(GameObject item)
	{
        this.ReturnItem(swipeEffectList, item);
	}

    public void ReturnTrailEffect(GameObject item)
    {
        this.ReturnItem(trailEffectList, item);
    }

    public void ReturnTargetEffect(GameObject item)
    {
        this.ReturnItem(targetEffectList, item);
    }
}
