/*
 * Pools every collectable in a level: three orb colours, six consumable pickups, the copter
 * thieves that carry them and two crate kinds. It also holds one level-end reward object that is
 * created once and not pooled. Initialize instantiates the reward and builds each pool with its
 * count field, then Init sets up the reward and runs the shared obstacle setup on every pool. Gets
 * and Returns must be given the same colour, type or crate kind for an object so it goes back to
 * its own list. Clear empties the pools and drops the crate lists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Com.Ansca.Corona;
using Prime31;

//-------------------------------------------------------------------------------

public class PrefabPickups : PrefabsCoreScript
{
	/// <summary>
	/// orbPoolCount sizes each of the three orb pools, pickupPoolCount each of the seven pickup and
	/// thief pools, and cratePoolCount each crate pool.
	/// </summary>
	[SerializeField] private int orbPoolCount;
	[SerializeField] private int pickupPoolCount;
	[SerializeField] private int cratePoolCount;

	[SerializeField] private GameObject levelEndRewardPrefab;

	[SerializeField] private GameObject orbBluePrefab; 
	[SerializeField] private GameObject orbGreenPrefab; 
	[SerializeField] private GameObject orbRedPrefab; 
	
	[SerializeField] private GameObject bombPrefab;
	[SerializeField] private GameObject boostPrefab;
	[SerializeField] private GameObject dronePrefab;
	[SerializeField] private GameObject magnetPrefab;
	[SerializeField] private GameObject multiplierPrefab;
	[SerializeField] private GameObject shieldPrefab;
	[SerializeField] private GameObject copterThiefPrefab;

	/// <summary>
	/// Parallel arrays: GetCrate finds a type's index in crateTypes and uses the pool built from
	/// cratePrefabs at that same index.
	/// </summary>
	[SerializeField] private GameObject[] cratePrefabs;
	[SerializeField] private ECrateType[] crateTypes;

	private LevelEndReward levelEndReward;

	private List<PrefabsCoreScript.Container> blueOrbList;
	private List<PrefabsCoreScript.Container> greenOrbList;
	private List<PrefabsCoreScript.Container> redOrbList;

	private List<PrefabsCoreScript.Container> bombList;
	private List<PrefabsCoreScript.Container> boostList;
	private List<PrefabsCoreScript.Container> droneList;
	private List<PrefabsCoreScript.Container> magnetList;
	private List<PrefabsCoreScript.Container> multiplierList;
	private List<PrefabsCoreScript.Container> shieldList;
	private List<PrefabsCoreScript.Container> copterThiefList;

	private List<PrefabsCoreScript.Container>[] crateLists;
	
	public override void Initialize()
	{
		if (!m_Initialize)
			return;
		
		GameObject go = UnityEngine.Object.Instantiate(levelEndRewardPrefab) as GameObject;
		levelEndReward = go.GetComponent<LevelEndReward>();

		blueOrbList = this.CreatePool(orbBluePrefab, orbPoolCount);
		greenOrbList = this.CreatePool(orbGreenPrefab, orbPoolCount);
		redOrbList = this.CreatePool(orbRedPrefab, orbPoolCount);

		bombList = this.CreatePool(bombPrefab, pickupPoolCount);
		boostList = this.CreatePool(boostPrefab, pickupPoolCount);
		droneList = this.CreatePool(dronePrefab, pickupPoolCount);
		magnetList = this.CreatePool(magnetPrefab, pickupPoolCount);
		multiplierList = this.CreatePool(multiplierPrefab, pickupPoolCount);
		shieldList = this.CreatePool(shieldPrefab, pickupPoolCount);
		copterThiefList = this.CreatePool(copterThiefPrefab, pickupPoolCount);
		
		// Exactly two crate pools are built, from cratePrefabs[0] and cratePrefabs[1], so
		// cratePrefabs needs at least two entries.
		crateLists = new List<PrefabsCoreScript.Container>[2];
		
		for (int i = 0; i < crateLists.Length; i++)
		{
			crateLists[i] = this.CreatePool(cratePrefabs[i], cratePoolCount);
		}
		
		Init();
		
		m_Initialize = false;
	}
	
	public void Clear()
	{
        this.ClearList(blueOrbList);
        this.ClearList(greenOrbList);
        this.ClearList(redOrbList);
        this.ClearList(bombList);
        this.ClearList(boostList);
        this.ClearList(droneList);
        this.ClearList(magnetList);
        this.ClearList(multiplierList);
        this.ClearList(shieldList);
        this.ClearList(copterThiefList);
		
		if (crateLists != null)
		{
			for (int i = 0; i < crateLists.Length; i++)
			{
				this.ClearList(crateLists[i]);
			}
			
			// After Clear, crateLists is null, so GetCrate and ReturnCrate need the crate pools to
			// be built again before they are used.
			crateLists = null;
		}
	}
	
	public LevelEndReward GetLevelReward()
	{
		return levelEndReward;
	}
	
	public Orb GetOrb(EOrbColor color)
	{
		GameObject go = null;
		
		switch (color)
		{
		case EOrbColor.Blue:
		{
			go = this.GetItem(blueOrbList);
			break;
		}
		case EOrbColor.Green:
		{
			go = this.GetItem(greenOrbList);
			break;
		}
		case EOrbColor.Red:
		{
			go = this.GetItem(redOrbList);
			break;
		}
		}
		
		// Unity's bool test on a GameObject is false for null; an unknown colour also leaves go
		// null, giving null.
		if (go)
		{
			return go.GetComponent<Orb>();
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Takes a pickup of the given consumable type and a thief, attaches the pickup to the thief
	/// and returns the thief. Example: type Magnet takes one object from magnetList, then one from
	/// copterThiefList. The pickup is activated, parented under the thief and placed at its
	/// ThiefChildPos offset.
	/// </summary>
	public CopterThief GetCopterThief(EConsumableType type)
	{
		GameObject thief = null;
		GameObject pickup = null;

		switch (type)
		{
		case EConsumableType.Bomb:
		{
			pickup = this.GetItem(bombList);
			break;
		}
		case EConsumableType.Boost:
		{
			pickup = this.GetItem(boostList);
			break;
		}
		case EConsumableType.Drone:
		{
			pickup = this.GetItem(droneList);
			break;
		}
		case EConsumableType.Magnet:
		{
			pickup = this.GetItem(magnetList);
			break;
		}
		case EConsumableType.Multiplier:
		{
			pickup = this.GetItem(multiplierList);
			break;
		}
		case EConsumableType.Shield:
		{
			pickup = this.GetItem(shieldList);
			break;
		}
		}
		
		// A thief is taken only after a pickup was obtained, so an empty pickup pool or an
		// unhandled type never costs a thief.
		if (pickup != null)
		{
			thief = this.GetItem(copterThiefList);
			
			if (thief != null)
			{
				CopterThief thiefScript = thief.GetComponent<CopterThief>();
				Pickup pickupScript = pickup.GetComponent<Pickup>();
				thiefScript.Pickup = pickupScript;
				pickupScript.Activate();
				pickup.transform.parent = thiefScript.transform;
				pickup.transform.localPosition = pickupScript.ThiefChildPos;
				return thiefScript;
			}
		}
		
		if (thief != null)
		{
			this.ReturnCopterThief(thief);
		}
		
		// A pickup was taken but no thief was available, so the pickup goes back to its own list
		// instead of being lost from the pool.
		if (pickup != null)
		{
			this.ReturnPickup(pickup, type);
		}
		
		return null;
	}

	/// <summary>
	/// Returns a crate from the first index whose crateTypes entry equals type; null when the type
	/// is not listed or that pool gives no object.
	/// </summary>
	public Crate GetCrate(ECrateType type)
	{
		for (int i = 0; i < crateTypes.Length; i++)
		{
			ECrateType crateType = crateTypes[i];
			
			if (type == crateType)
			{
				GameObject go = this.GetItem(crateLists[i]);
				
				if (go != null)
				{
					return go.GetComponent<Crate>();
				}
				else
				{
					return null;
				}
			}
		}
		
		return null;
	}
	
	public void ReturnOrb(EOrbColor color, GameObject item)
	{
		switch (color)
		{
		case EOrbColor.Blue:
		{
			this.ReturnItem(blueOrbList, item);
			break;
		}
		case EOrbColor.Green:
		{
			this.ReturnItem(greenOrbList, item);
			break;
		}
		case EOrbColor.Red:
		{
			this.ReturnItem(redOrbList, item);
			break;
		}
		}
	}

	public void ReturnCopterThief(GameObject item)
	{
		this.ReturnItem(copterThiefList, item);
	}
	
	public void ReturnPickup(GameObject item, EConsumableType type)
	{
		switch (type)
		{
		case EConsumableType.Bomb:
		{
			this.ReturnItem(bombList, item);
			break;
		}
		case EConsumableType.Boost:
		{
			this.ReturnItem(boostList, item);
			break;
		}
		case EConsumableType.Drone:
		{
			this.ReturnItem(droneList, item);
			break;
		}
		case EConsumableType.Magnet:
		{
			this.ReturnItem(magnetList, item);
			break;
		}
		case EConsumableType.Multiplier:
		{
			this.ReturnItem(multiplierList, item);
			break;
		}
		case EConsumableType.Shield:
		{
			this.ReturnItem(shieldList, item);
			break;
		}
		}
	}
	
	/// <summary>
	/// Uses the enum's numeric value as the list index, while GetCrate searches crateTypes; the two
	/// agree only when crateTypes[i] has value i.
	/// </summary>
	public void ReturnCrate(GameObject item, ECrateType type)
	{
		int index = (int)type;
		this.ReturnItem(crateLists[index], item);
	}
	
	/// <summary>
	/// levelEndReward must already exist, so Init runs only after Initialize has instantiated it
	/// and built every pool.
	/// </summary>
	private void Init()
	{
		levelEndReward.Init();

		this.InitObstacleScript(blueOrbList);
		this.InitObstacleScript(greenOrbList);
		this.InitObstacleScript(redOrbList);

		this.InitObstacleScript(bombList);
		this.InitObstacleScript(boostList);
		this.InitObstacleScript(droneList);
		this.InitObstacleScript(magnetList);
		this.InitObstacleScript(multiplierList);
		this.InitObstacleScript(shieldList);
		this.InitObstacleScript(copterThiefList);
		
		for (int i = 0; i < crateLists.Length; i++)
		{			
			this.InitObstacleScript(crateLists[i]);
		}
	}
}
