/*
 * Pools particle effects for collecting orbs and consumables. Initialize builds both pools and the
 * two-slot array that GetConsumableCollect reuses; each Get takes one pooled object and the
 * matching Return hands it back.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Ansca.Corona;
using Prime31;

//-------------------------------------------------------------------------------

public class PrefabParticles : PrefabsCoreScript
{
	[SerializeField] private int orbCollectPoolCount;
	[SerializeField] private int consumableCollectPoolCount;
	
	[SerializeField] private GameObject orbCollectPrefab;
	[SerializeField] private GameObject consumableCollectPrefab;
	
	private List<PrefabsCoreScript.Container> orbCollectList;
	private List<PrefabsCoreScript.Container> consumableCollectList;

	private ParticleSystem[] particleArray;
	
	public override void Initialize()
	{
		if (!m_Initialize)
			return;

		particleArray = new ParticleSystem[2];

		orbCollectList = this.CreatePool(orbCollectPrefab, orbCollectPoolCount);
		consumableCollectList = this.CreatePool(consumableCollectPrefab, consumableCollectPoolCount);
		
		m_Initialize = false;
	}
	
	public void Clear()
	{
        this.ClearList(orbCollectList);
        this.ClearList(consumableCollectList);
	}

    public ParticleSystem GetOrbCollect()
    {
        GameObject o = this.GetItem(orbCollectList);

        if (o != null)
        {
            return o.GetComponent<ParticleSystem>();
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The pooled item is a parent holding children named particle1 and particle2. Both
    /// ParticleSystems go into the shared particleArray, so every call returns the same array
    /// instance and overwrites what the previous caller received.
    /// </summary>
    public ParticleSystem[] GetConsumableCollect()
    {
        GameObject parent = this.GetItem(consumableCollectList);

        if (parent != null)
        {
            particleArray[0] = ObjectUtils.GetChildObject(parent, "particle1").GetComponent<ParticleSystem>();
            particleArray[1] = ObjectUtils.GetChildObject(parent, "particle2").GetComponent<ParticleSystem>();            
            return particleArray;
        }

        return null;
    }

    public void ReturnOrbCollect(GameObject item)
    {
        this.ReturnItem(orbCollectList, item);
    }

    /// <summary>
    /// The pool holds the parent object taken in GetConsumableCollect, so pass that parent here
    /// rather than a child particle's object.
    /// </summary>
    public void ReturnConsumableCollect(GameObject item)
    {
        this.ReturnItem(consumableCollectList, item);
    }
}
