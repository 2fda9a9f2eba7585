/*
 * Keeps two pools of UI slot objects, one built from slotWithLevelprefab and one from
 * slotNoLevelprefab, using the pool helpers inherited from PrefabsCoreScript. Start creates both
 * pools with their serialized sizes. GetSlot takes an object from the chosen pool and returns its
 * tk2dUIItem, and ReturnSlot puts the object back.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabModuleSlots : PrefabsCoreScript 
{
	//-------------------------------------------
	[SerializeField] private int							poolCountNoLevelSlots;
	[SerializeField] private int							poolCountWithLevelSlots;
	
	[SerializeField] private GameObject					slotNoLevelprefab;
	[SerializeField] private GameObject					slotWithLevelprefab;
	
	private List<PrefabsCoreScript.Container> slotNoLevelList;
	private List<PrefabsCoreScript.Container> slotWithLevelList;
	
	//-------------------------------------------
	
	// Use this for initialization
	void Start () 
	{
		Clear();
		
		slotNoLevelList = CreatePool(slotNoLevelprefab, poolCountNoLevelSlots);
		slotWithLevelList = CreatePool(slotWithLevelprefab, poolCountWithLevelSlots);
	}

	public void Clear()
	{
		ClearList(slotNoLevelList);
		ClearList(slotWithLevelList);
	}
	
	public tk2dUIItem GetSlot( bool levelSlot)
	{
		if(levelSlot)
		{
			GameObject go = GetItem(slotWithLevelList);
			if(go)
			{
				return go.GetComponent< tk2dUIItem >();
			}
		}
		else
		{
			GameObject go = GetItem(slotNoLevelList);
			if(go)
			{
				return go.GetComponent< tk2dUIItem >();
			}
		}
		
		// Returns null when the chosen pool yields no object.
		return null;
	}
	
	/// <summary>
	/// Pass the same levelSlot value used in GetSlot so the object goes back to the pool it came
	/// from.
	/// </summary>
	public void ReturnSlot ( GameObject item, bool levelSlot ) 
	{
		if(levelSlot)
		{
			ReturnItem( slotWithLevelList, item);
		}
		else
		{
			ReturnItem( slotNoLevelList, item);
		}
	}
}
