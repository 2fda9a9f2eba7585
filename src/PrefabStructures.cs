/*
 * Pools tunnel structures in three groups, centre, left and right, each a list of inner pools
 * built from its prefab array so callers fetch by index. Initialize sets the plain or reflective
 * material on every prefab and builds the nested pools. InitObjects then swaps each pooled
 * object's material for the chosen structure material and initialises its StructureScript. The
 * Count properties give the number of inner pools, which is the valid range for the index passed
 * to the matching Get.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Com.Ansca.Corona;
using Prime31;

//-------------------------------------------------------------------------------

public class PrefabStructures : PrefabsCoreScript
{
	[SerializeField] private Material materialPlain;
	[SerializeField] private Material materialReflection;
	
	[SerializeField] private int poolCount;
	
	[SerializeField] private GameObject[] structurePrefabs;
	[SerializeField] private GameObject[] leftStructurePrefabs;
	[SerializeField] private GameObject[] rightStructurePrefabs;
	
	private List<List<PrefabsCoreScript.Container>> structureList;
	private List<List<PrefabsCoreScript.Container>> leftStructureList;
	private List<List<PrefabsCoreScript.Container>> rightStructureList;
	
	public int StructureCount
	{
		get { return structureList.Count; }
	}
	
	public int LeftStructureCount
	{
		get { return leftStructureList.Count; }
	}
	
	public int RightStructureCount
	{
		get { return rightStructureList.Count;  }
	}
	
	public override void Initialize()
	{
		if (!m_Initialize)
			return;
		
		for (int i = 0; i < structurePrefabs.Length; i++)
		{
			if (Tuner.EnableTunnelReflections)
			{
				MaterialUtils.SetMaterial(structurePrefabs[i], materialReflection);
			}
			else
			{
				MaterialUtils.SetMaterial(structurePrefabs[i], materialPlain);
			}
		}
		
		for (int i = 0; i < leftStructurePrefabs.Length; i++)
		{
			if (Tuner.EnableTunnelReflections)
			{
				MaterialUtils.SetMaterial(leftStructurePrefabs[i], materialReflection);
			}
			else
			{
				MaterialUtils.SetMaterial(leftStructurePrefabs[i], materialPlain);
			}
		}
		
		for (int i = 0; i < rightStructurePrefabs.Length; i++)
		{
			if (Tuner.EnableTunnelReflections)
			{
				MaterialUtils.SetMaterial(rightStructurePrefabs[i], materialReflection);
			}
			else
			{
				MaterialUtils.SetMaterial(rightStructurePrefabs[i], materialPlain);
			}
		}

		// The pools are created only after the prefab materials are set above, so the pooled
		// copies start from that material before InitObjects replaces it.
		structureList = this.CreatePool(structurePrefabs, poolCount);
		leftStructureList = this.CreatePool(leftStructurePrefabs, poolCount);
		rightStructureList = this.CreatePool(rightStructurePrefabs, poolCount);
		
		InitObjects();
		
		m_Initialize = false;
	}
	
	public void Clear()
	{
        this.ClearList(structureList);
        this.ClearList(leftStructureList);
        this.ClearList(rightStructureList);
	}
	
	/// <summary>
	/// index picks the inner pool, from 0 up to StructureCount - 1.
	/// </summary>
	public StructureScript GetStructure(int index)
	{
		GameObject go = this.GetItem(structureList, index);
		return go.GetComponent<StructureScript>();
	}
	
	public StructureScript GetLeftStructure(int index)
	{
		GameObject go = this.GetItem(leftStructureList, index);
		return go.GetComponent<StructureScript>();
	}
	
	public StructureScript GetRightStructure(int index)
	{
		GameObject go = this.GetItem(rightStructureList, index);
		return go.GetComponent<StructureScript>();
	}

	/// <summary>
	/// No index is passed, so the whole nested structureList is given to ReturnItem to place the
	/// item.
	/// </summary>
	public void ReturnStructure(GameObject item)
	{
        this.ReturnItem(structureList, item);
	}
	
	public void ReturnLeftStructure(GameObject item)
	{
        this.ReturnItem(leftStructureList, item);
	}
	
	public void ReturnRightStructure(GameObject item)
	{
        this.ReturnItem(rightStructureList, item);
	}
	
	private void InitObjects()
	{
		// When a CreditsManager object is in the scene, its structure material is used; otherwise
		// the material comes from Game.StructureMaterial.
		GameObject creditsManagerGo = GameObject.Find("CreditsManager");
		CreditsManager credits = null;
		
		if (creditsManagerGo != null)
		{
			credits = creditsManagerGo.GetComponent<CreditsManager>();
		}
		
		for (int i = 0; i < structureList.Count; i++)
		{
			List<PrefabsCoreScript.Container> list = structureList[i];
			
			for (int j = 0; j < list.Count; j++)
			{
				// Reading renderer.material gives this renderer its own material instance. That
				// instance is destroyed here before the chosen material replaces it, so it is not
				// left behind.
				Material material = list[j].item.renderer.material;
				UnityEngine.Object.Destroy(material);

				if (credits)
				{
					list[j].item.renderer.material = credits.StructureMaterial.ChosenMaterial;
				}
				else
				{
					list[j].item.renderer.material = Game.StructureMaterial.ChosenMaterial;
				}
				
				// StructureScript.Init runs only after the material is set, once per pooled
				// object.
				StructureScript structureScript = list[j].item.GetComponent<StructureScript>();
				structureScript.Init();
			}
		}
		
		// Same material swap and script setup as the centre group, for the left structures.
		for (int i = 0; i < leftStructureList.Count; i++)
		{
			List<PrefabsCoreScript.Container> list = leftStructureList[i];
			
			for (int j = 0; j < list.Count; j++)
			{
				Material material = list[j].item.renderer.material;
				UnityEngine.Object.Destroy(material);
				
				if (credits)
				{
					list[j].item.renderer.material = credits.StructureMaterial.ChosenMaterial;
				}
				else
				{
					list[j].item.renderer.material = Game.StructureMaterial.ChosenMaterial;
				}

				StructureScript structureScript = list[j].item.GetComponent<StructureScript>();
				structureScript.Init();
			}
		}
		
		// Right structures get the same treatment, so all three groups end up with the one chosen
		// material.
		for (int i = 0; i < rightStructureList.Count; i++)
		{
			List<PrefabsCoreScript.Container> list = rightStructureList[i];
			
			for (int j = 0; j < list.Count; j++)
			{
				Material material = list[j].item.renderer.material;
				UnityEngine.Object.Destroy(material);
				
				if (credits)
				{
					list[j].item.renderer.material = credits.StructureMaterial.ChosenMaterial;
				}
				else
				{
					list[j].item.renderer.material = Game.StructureMaterial.ChosenMaterial;
				}
				
				StructureScript structureScript = list[j].item.GetComponent<StructureScript>();
				structureScript.Init();
			}
		}
	}
}
