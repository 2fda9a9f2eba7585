using UnityEngine;
using System.Collections.Generic;
using Com.Ansca.Corona;
using Prime31;

//-------------------------------------------------------------------------------

public class PrefabTouchEffects : PrefabsCoreScript
{
	[SerializeField] private int swipeEffectCount;
	[SerializeField] private int trailEffectCount;
	
	[SerializeField] private GameObject swipeEffectPrefab;
	[SerializeField] private GameObject trailEffectPrefab;
	
	private List<PrefabsCoreScript.Container> swipeEffectList;
	private List<PrefabsCoreScript.Container> trailEffectList;
	
	/// <summary>
	/// Runs only once. The pool sizes come from the inspector counts.
	/// </summary>
	public override void Initialize()
	{
		if (!m_Initialize)
			return;

		swipeEffectList = this.CreatePool(swipeEffectPrefab, swipeEffectCount);
		trailEffectList = this.CreatePool(trailEffectPrefab, trailEffectCount);
		
		m_Initialize = false;
	}
	
	public void Clear()
	{
        this.ClearList(swipeEffectList);
        this.ClearList(trailEffectList);
	}
	
	/// <summary>
	/// Returns null when the swipe pool yields no object, so callers must check.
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

	/// <summary>
	/// Returns null when the trail pool yields no object.
	/// </summary>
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
	/// The item must come from the swipe pool. Trail effects go back through ReturnTrailEffect.
	/// </summary>
	public void ReturnSwipeEffect(GameObject item)
	{
        this.ReturnItem(swipeEffectList, item);
	}

    public void ReturnTrailEffect(GameObject item)
    {
        this.ReturnItem(trailEffectList, item);
    }
}
