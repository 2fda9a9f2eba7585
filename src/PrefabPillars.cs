/*
 * Pools three horizontal pillar variants and three roadblock variants, one each for the middle,
 * left and right lanes, and selects a pool from an ELevelPath or a type enum. Initialize builds
 * all six pools with the same count and runs the shared obstacle setup on them. Returns are keyed
 * by EPillarType and ERoadBlockType, not by the lane used to fetch the object, so callers must map
 * the lane to the matching type when handing an object back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Com.Ansca.Corona;
using Prime31;

//-------------------------------------------------------------------------------

public class PrefabPillars : PrefabsCoreScript
{
	[SerializeField] private int poolCount;
	
	[SerializeField] private GameObject horizontalMiddlePrefab; 
	[SerializeField] private GameObject horizontalLeftPrefab; 
	[SerializeField] private GameObject horizontalRightPrefab; 
	[SerializeField] private GameObject roadblockMiddlePrefab; 
	[SerializeField] private GameObject roadblockLeftPrefab; 
	[SerializeField] private GameObject roadblockRightPrefab; 
	
	private List<PrefabsCoreScript.Container> horizontalMiddleList;
	private List<PrefabsCoreScript.Container> horizontalLeftList;
	private List<PrefabsCoreScript.Container> horizontalRightList;
	private List<PrefabsCoreScript.Container> roadblockMiddleList;
	private List<PrefabsCoreScript.Container> roadblockLeftList;
	private List<PrefabsCoreScript.Container> roadblockRightList;
	
	public override void Initialize()
	{
		if (!m_Initialize)
			return;
		
		horizontalMiddleList = this.CreatePool(horizontalMiddlePrefab, poolCount);
		horizontalLeftList = this.CreatePool(horizontalLeftPrefab, poolCount);
		horizontalRightList = this.CreatePool(horizontalRightPrefab, poolCount);
		roadblockMiddleList = this.CreatePool(roadblockMiddlePrefab, poolCount);
		roadblockLeftList = this.CreatePool(roadblockLeftPrefab, poolCount);
		roadblockRightList = this.CreatePool(roadblockRightPrefab, poolCount);
		
		Init();
		
		m_Initialize = false;
	}
	
	public void Clear()
	{
        this.ClearList(horizontalMiddleList);
        this.ClearList(horizontalLeftList);
        this.ClearList(horizontalRightList);
        this.ClearList(roadblockMiddleList);
        this.ClearList(roadblockLeftList);
        this.ClearList(roadblockRightList);
	}

	public Pillar GetHorizontalPillar(ELevelPath path)
	{
		GameObject go = null;

		// rand holds a numeric EPillarType value; it stays 0 for any path other than Rand, Left,
		// Middle or Right.
		int rand = 0;

		if (path == ELevelPath.Rand)
		{
			// The integer overload of Random.Range excludes the upper bound, so this yields 1, 2
			// or 3 with equal chance.
			rand = UnityEngine.Random.Range(1, 4);
		}
		else if (path == ELevelPath.Left)
		{
			rand = 2;
		}
		else if (path == ELevelPath.Middle)
		{
			rand = 1;
		}
		else if (path == ELevelPath.Right)
		{
			rand = 3;
		}

		// The cast relies on EPillarType's numbers to pick a list: Middle gives 1, Left 2 and
		// Right 3. A value that matches none of the three cases leaves go null.
		EPillarType type = (EPillarType)rand;

		switch (type)
		{
		case EPillarType.HorizontalMiddle:
		{
			go = this.GetItem(horizontalMiddleList);
			break;
		}
		case EPillarType.HorizontalLeft:
		{
			go = this.GetItem(horizontalLeftList);
			break;
		}
		case EPillarType.HorizontalRight:
		{
			go = this.GetItem(horizontalRightList);
			break;
		}
		}
        
		if (go != null)
		{
			return go.GetComponent<Pillar>();
		}
		else
		{
			return null;
		}
	}
	
	/// <summary>
	/// A lane other than Middle, Left or Right, such as Rand, matches no case here and yields null
	/// rather than a random roadblock.
	/// </summary>
	public Roadblock GetRoadBlock(ELevelPath path)
	{
		GameObject go = null;
		
		switch (path)
		{
		case ELevelPath.Middle:
		{
			go = this.GetItem(roadblockMiddleList);
			break;
		}
		case ELevelPath.Left:
		{
			go = this.GetItem(roadblockLeftList);
			break;
		}
		case ELevelPath.Right:
		{
			go = this.GetItem(roadblockRightList);
			break;
		}
		}
        
		if (go != null)
		{
			return go.GetComponent<Roadblock>();
		}
		else
		{
			return null;
		}
	}
	
	public void ReturnPillar(EPillarType type, GameObject item)
	{
		switch (type)
		{
		case EPillarType.HorizontalMiddle:
		{
			this.ReturnItem(horizontalMiddleList, item);
			break;
		}
		case EPillarType.HorizontalLeft:
		{
			this.ReturnItem(horizontalLeftList, item);
			break;
		}
		case EPillarType.HorizontalRight:
		{
			this.ReturnItem(horizontalRightList, item);
			break;
		}
		}
	}
	
	/// <summary>
	/// The small roadblock types map onto the middle, left and right pools, so an object fetched
	/// with ELevelPath.Left must come back as ERoadBlockType.SmallLeft.
	/// </summary>
	public void ReturnRoadBlock(ERoadBlockType type, GameObject item)
	{
		switch (type)
		{
		case ERoadBlockType.SmallMiddle:
		{
			this.ReturnItem(roadblockMiddleList, item);
			break;
		}
		case ERoadBlockType.SmallLeft:
		{
			this.ReturnItem(roadblockLeftList, item);
			break;
		}
		case ERoadBlockType.SmallRight:
		{
			this.ReturnItem(roadblockRightList, item);
			break;
		}
		}
	}
	
	private void Init()
	{
		this.InitObstacleScript(horizontalMiddleList);
		this.InitObstacleScript(horizontalLeftList);
		this.InitObstacleScript(horizontalRightList);
		this.InitObstacleScript(roadblockMiddleList);
		this.InitObstacleScript(roadblockLeftList);
		this.InitObstacleScript(roadblockRightList);
	}
}
