/*
 * Loads consumable settings from an XML text asset: a spawn-time range, plus each item's price and
 * price currency. It also supplies random pickup choices. Start fills two name-to-enum maps before
 * calling ReadData, because ReadData uses them to turn XML text into enum values. Every static
 * accessor reads the persistent singleton instance. SetRandomTypes must run before
 * GetRandomSpawnType, since it builds the pool that the random draw uses, and it has to be rebuilt
 * whenever the ship in use changes.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// Holds consumable data such as price and spawn time.
/// </summary>
public class ConsumableData : MonoBehaviourSingletonPersistent<ConsumableData>
{
    //=====================================================================================
	// EXPOSED VARIABLES	
	//=====================================================================================
    [SerializeField]
    private TextAsset 							m_DataFile;
	
	//=====================================================================================
	// PRIVATE VARIABLES	
	//=====================================================================================	
    private float 								m_SpawnTimeMin;
    /// <summary>
    /// Both bounds are parsed as whole numbers in ReadData, then stored as floats for the float
    /// Random.Range.
    /// </summary>
    private float 								m_SpawnTimeMax;

    /// <summary>
    /// Items are kept in document order, and the price lookups return the first item whose type
    /// matches.
    /// </summary>
    private List<Consumable> 					m_Consumables;
	/// <summary>
	/// Holds the consumable types the current ship can use. GetRandomSpawnType draws uniformly from
	/// this list.
	/// </summary>
	private List<EConsumableType> 				m_RandomTypes;

	/// <summary>
	/// Maps the XML Name attribute to an enum value. Matching is exact and case-sensitive, so an
	/// unlisted name leaves the item's type unassigned.
	/// </summary>
	private Dictionary<string, EConsumableType> m_DicConsumableType;
	private Dictionary<string, EPriceType> 		m_DicPriceType;
    
    // constants
    private const char							SEPARATOR_VALUE = ',';

    //=====================================================================================
    // MONOBEHAVIOUR METHODS
    //=====================================================================================
    private void Start()
	{
		// variables init
        m_Consumables = new List<Consumable>();
		m_RandomTypes = new List<EConsumableType>();
		m_DicConsumableType = new Dictionary<string, EConsumableType>();
		m_DicConsumableType.Add("Bomb", 		EConsumableType.Bomb);
		m_DicConsumableType.Add("Boost", 		EConsumableType.Boost);
		m_DicConsumableType.Add("Drone", 		EConsumableType.Drone);
		m_DicConsumableType.Add("Magnet", 		EConsumableType.Magnet);
		m_DicConsumableType.Add("Multiplier", 	EConsumableType.Multiplier);
		m_DicConsumableType.Add("Shield", 		EConsumableType.Shield);
		m_DicPriceType = new Dictionary<string, EPriceType>();
		m_DicPriceType.Add("Cubes", EPriceType.Cubes);
		m_DicPriceType.Add("Orbs", 	EPriceType.Orbs);

		// read data
        ReadData();
    }
    
    //=====================================================================================
	// INTERFACE METHODS
	//=====================================================================================
	public static void SetRandomTypes()
	{
		// Clearing first stops repeated calls from adding duplicates, which would make some types
		// more likely than others.
		Instance.m_RandomTypes.Clear();

		ShipHull ship = null;

		// In promo mode the pool is built from a random hull instead of the player's saved ship.
		if (Tuner.PromoMode) {
			ship = ShipHullData.GetRandomHull ();
		} else {
			ship = SaveManager.PlayerShip;
		}

		// Casting the loop counter assumes the enum values run contiguously from 0 up to Max.
		// Types whose slot has a maximum level of 0 stay out of the pool, and values with no case
		// here are ignored.
		for(int i=0; i<(int)EConsumableType.Max; i++)
		{
			EConsumableType consumableType = (EConsumableType)i;
			switch(consumableType)
			{
				case EConsumableType.Bomb:
					if(ship.GetSlotLevelMax(EShipSlot.Bomb) > 0)
					{
						Instance.m_RandomTypes.Add(EConsumableType.Bomb);
					}
					break;
				case EConsumableType.Boost:
					if(ship.GetSlotLevelMax(EShipSlot.Boost) > 0)
					{
						Instance.m_RandomTypes.Add(EConsumableType.Boost);
					}
					break;
				case EConsumableType.Drone:
					if(ship.GetSlotLevelMax(EShipSlot.Drone) > 0)
					{
						Instance.m_RandomTypes.Add(EConsumableType.Drone);
					}
					break;
				case EConsumableType.Magnet:
					if(ship.GetSlotLevelMax(EShipSlot.Magnet) > 0)
					{
						Instance.m_RandomTypes.Add(EConsumableType.Magnet);
					}
					break;
				case EConsumableType.Multiplier:
					if(ship.GetSlotLevelMax(EShipSlot.Multiplier) > 0)
					{
						Instance.m_RandomTypes.Add(EConsumableType.Multiplier);
					}
					break;
				case EConsumableType.Shield:
					if(ship.GetSlotLevelMax(EShipSlot.Shield) > 0)
					{
						Instance.m_RandomTypes.Add(EConsumableType.Shield);
					}
					break;
			}
		}
    }
    
    /// <summary>
    /// Gets a random type for a pickup.
    /// </summary>
    /// <returns>The spawn type.</returns>
    public static EConsumableType GetRandomSpawnType()
    {
        // The integer Range excludes the maximum, so each pooled type is equally likely. If the
        // pool is empty, because SetRandomTypes was not called or the ship has no consumable
        // slots, Range(0, 0) returns 0 and the index throws.
        int rnd = UnityEngine.Random.Range(0, Instance.m_RandomTypes.Count);
        EConsumableType type = Instance.m_RandomTypes[rnd];
        return type;
    }
    
    /// <summary>
    /// Gets a random spawn time for a pickup.
    /// </summary>
    /// <returns>The spawn time.</returns>
    public static float GetRandomSpawnTime()
    {
        // The float overload includes both ends. Example: Min 10 and Max 20 can return any value
        // from 10 to 20.
        return UnityEngine.Random.Range(Instance.m_SpawnTimeMin, Instance.m_SpawnTimeMax);
    }
    
    /// <summary>
    /// Gets the price of a consumable.
    /// </summary>
    /// <returns>The price.</returns>
    /// <param name="type">Type.</param>
    public static int GetConsumablePriceValue(EConsumableType type)
    {
        foreach(Consumable c in Instance.m_Consumables)
        {
            if(c.ItemType == type)
            {
                return c.Price;
            }
        }
        
        // Zero is the result for a type with no item in the XML.
        return 0;
    }
    
    /// <summary>
    /// Gets the type of the consumable price.
    /// </summary>
    /// <returns>The consumable price type.</returns>
    /// <param name="type">Type.</param>
    public static EPriceType GetConsumablePriceType(EConsumableType type)
    {
        foreach(Consumable c in Instance.m_Consumables)
        {
            if(c.ItemType == type)
            {
                return c.PriceType;
            }
        }
        
        // Orbs is the fallback currency for a type with no item in the XML.
        return EPriceType.Orbs;
    }
    
	/// <summary>
	/// Gets the consumable type.
	/// </summary>
	/// <returns>The consumable type.</returns>
	/// <param name="slotType">Slot type.</param>
	public static EConsumableType GetConsumableType(EShipSlot slotType)
	{
		switch(slotType)
		{
			case EShipSlot.Bomb: 		return EConsumableType.Bomb;
			case EShipSlot.Boost: 		return EConsumableType.Boost;
			case EShipSlot.Drone: 		return EConsumableType.Drone;
			case EShipSlot.Magnet: 		return EConsumableType.Magnet;
			case EShipSlot.Multiplier: 	return EConsumableType.Multiplier;
			case EShipSlot.Shield: 		return EConsumableType.Shield;
			// Max serves as the "no consumable" result for any slot without a matching consumable.
			default: 					return EConsumableType.Max;
		}
	}
	
    //=====================================================================================
    // PRIVATE METHODS
    //=====================================================================================
    private void ReadData()
    {
		string xmlString = m_DataFile.ToString();
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(xmlString);
		XmlNode docRoot = doc.DocumentElement;
		XmlNodeList root = docRoot.SelectNodes("/" + "ConsumableData");
		
		foreach(XmlNode node in root)
		{
			XmlNodeList nodes = node.ChildNodes;

			foreach(XmlNode item in nodes)
			{
				if(item.Name.Equals("SpawnTime"))
				{
					// int.Parse rejects fractional text such as 2.5 with an exception, so spawn
					// times in the XML must be whole numbers.
					m_SpawnTimeMin = int.Parse(item.Attributes["Min"].Value);
					m_SpawnTimeMax = int.Parse(item.Attributes["Max"].Value);
				}
				else if(item.Name.Equals("Item"))
				{ 
					Consumable c = new Consumable();
					string type = item.Attributes["Name"].Value;
					// This is a linear scan of the map; a name with no key leaves ItemType
					// unassigned.
					foreach(KeyValuePair<string, EConsumableType> pair in m_DicConsumableType)
					{
						if(pair.Key == type)
						{
							c.ItemType = pair.Value;
                            break;
						}
					}
					
					XmlNodeList chilNodes = item.ChildNodes;
					
					foreach(XmlNode childItem in chilNodes)
					{
						if(childItem.Name == "Price")
						{
							c.Price = int.Parse(childItem.Attributes["Value"].Value);
						}
						else if(childItem.Name == "Type")
						{ 
							string priceType = childItem.Attributes["Value"].Value;
							// There is no break here, but the dictionary keys are unique, so at
							// most one pair can match.
							foreach(KeyValuePair<string, EPriceType> pair in m_DicPriceType)
							{
								if(pair.Key == priceType)
								{
									c.PriceType = pair.Value;
								}
							}
						}
					}
					
					// The item is added even when its Price or Type child is missing; those fields
					// then stay unassigned.
					m_Consumables.Add(c);
				}
			}
        }
    }
}
