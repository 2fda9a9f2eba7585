/*
 * Builds the default stats of the ship hulls from an XML asset at Start and keeps the menu's
 * browsing position over the player's ships. Lookup dictionaries translate XML strings into hull,
 * slot, consumable and price enums. Each child of the ShipHullData root becomes one ShipHull,
 * filled from its child elements by element name. After all of a hull's children have been read,
 * SetSupportedConsumables is called and the hull joins m_DefaultShipHulls. GetDefaultHull and
 * GetRandomHull search that list by hull type, while BrowseLeft and BrowseRight move
 * m_MenuShipIndex around the saved ship list with wraparound.
 */
using System.Xml;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// This Manager loads the default data of the sip hulls
/// </summary>
public class ShipHullData : MonoBehaviourSingletonPersistent<ShipHullData>
{	
	[SerializeField] private TextAsset xmlFile;

	private List<ShipHull> m_DefaultShipHulls;

	private EShipHull m_SelectedShip;
	private int m_MenuShipIndex;

	/// <summary>
	/// Start resets MenuShipIndex to 0. SelectedShip is not initialized here and keeps its default
	/// until it is set.
	/// </summary>
	public static int MenuShipIndex { get { return Instance.m_MenuShipIndex; } set { Instance.m_MenuShipIndex = value; } }
	public static EShipHull SelectedShip { get { return Instance.m_SelectedShip; } set { Instance.m_SelectedShip = value; } }

	private void Start()
	{
		m_MenuShipIndex = 0;

		m_DefaultShipHulls = new List<ShipHull>();

		// Load Ship Data
		Dictionary<string, EShipHull> hullTypeDictionary = new Dictionary<string, EShipHull>();
		// The keys are the hull's Name text ID exactly as it appears in the XML, so a hull's type
		// depends on the exact string of its Name element.
		hullTypeDictionary.Add("TID_SHIP_NAME_2R-ST", EShipHull.Rusty);
		hullTypeDictionary.Add("TID_SHIP_NAME_ARIES", EShipHull.Aries);
		hullTypeDictionary.Add("TID_SHIP_NAME_LEO", EShipHull.Leo);
		hullTypeDictionary.Add("TID_SHIP_NAME_PISCES", EShipHull.Pisces);
		hullTypeDictionary.Add("TID_SHIP_NAME_SAGITTARIUS", EShipHull.Sagittarius);
		hullTypeDictionary.Add("TID_SHIP_NAME_TAURUS", EShipHull.Taurus);
		hullTypeDictionary.Add("TID_SHIP_NAME_GHOST", EShipHull.Ghost);
		hullTypeDictionary.Add("TID_SHIP_NAME_GLIDER", EShipHull.Glider);
		hullTypeDictionary.Add("TID_SHIP_NAME_REGENT", EShipHull.Regent);
		hullTypeDictionary.Add("TID_SHIP_NAME_OVERLORD", EShipHull.Overlord);

		// The XML name Speed maps to the Boost slot. Weapon and Dodge exist only as slots and have
		// no entry in the consumable dictionary below.
		Dictionary<string, EShipSlot> slotTypeDictionary = new Dictionary<string, EShipSlot>();
		slotTypeDictionary.Add("Weapon", EShipSlot.Weapon);
		slotTypeDictionary.Add("Dodge", EShipSlot.Dodge);	
		slotTypeDictionary.Add("Bomb", EShipSlot.Bomb);	
		slotTypeDictionary.Add("Speed", EShipSlot.Boost);
		slotTypeDictionary.Add("Drone", EShipSlot.Drone);
		slotTypeDictionary.Add("Magnet", EShipSlot.Magnet);
		slotTypeDictionary.Add("Multiplier", EShipSlot.Multiplier);
		slotTypeDictionary.Add("Shield", EShipSlot.Shield);

		Dictionary<string, EConsumableType> consumableTypeDictionary = new Dictionary<string, EConsumableType>();
		consumableTypeDictionary.Add("Bomb", EConsumableType.Bomb);	
		consumableTypeDictionary.Add("Speed", EConsumableType.Boost);
		consumableTypeDictionary.Add("Drone", EConsumableType.Drone);
		consumableTypeDictionary.Add("Magnet", EConsumableType.Magnet);
		consumableTypeDictionary.Add("Multiplier", EConsumableType.Multiplier);
		consumableTypeDictionary.Add("Shield", EConsumableType.Shield);

		Dictionary<string, EPriceType> priceTypeDictionary = new Dictionary<string, EPriceType>();
		priceTypeDictionary.Add("Orbs", EPriceType.Orbs);
		priceTypeDictionary.Add("Cubes", EPriceType.Cubes);

		string str = xmlFile.ToString();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(str);

		XmlNode docNode = doc.DocumentElement;

		// read main nodes
		XmlNodeList nodeList = docNode.SelectNodes("/ShipHullData");
		foreach (XmlNode node in nodeList)
		{
			XmlNodeList itemColumn = node.ChildNodes;
			// look for Ship Items
			foreach (XmlNode item in itemColumn)
			{
				// look for required elements
				ShipHull defaultShipHull = new ShipHull();
				// Child elements with names that match none of the branches below are ignored.
				XmlNodeList shipHullDeafaultValues = item.ChildNodes;
				foreach (XmlNode shipValue in shipHullDeafaultValues)
				{
					string shipValueName = shipValue.Name;
					// Name
					if(shipValueName.Equals("Name"))
					{
						// Save Result as string (this one is a special case, thats why it doesn't follow any of the following examples)
						defaultShipHull.Name = shipValue.Attributes["Value"].Value;
						// find type by string
						foreach(KeyValuePair<string, EShipHull> hull in hullTypeDictionary)
						{
							// A Name that is missing from the dictionary still sets Name but
							// leaves HullType at its default value.
							if(hull.Key == defaultShipHull.Name)
							{
								// Save Result as string (this one is a special case, thats why it doesn't follow any of the following examples)
								defaultShipHull.HullType = hull.Value;
								break;
							}
						}
					}
					// Description
					else if(shipValueName.Equals("Description"))
					{
						// Save Result as string (this one is a special case, thats why it doesn't follow any of the following examples)
						defaultShipHull.Description = shipValue.Attributes["Value"].Value;
					}
					// Price
					else if(shipValueName.Equals("Price"))
					{
						// Save Result as integer (Quantity)
						defaultShipHull.Price = int.Parse(shipValue.Attributes["Value"].Value);
					}
					// Type
					else if(shipValueName.Equals("Type"))
					{
						// Unknown currency names fall back to Orbs.
						EPriceType typeResult = EPriceType.Orbs;
						// find type by string
						string typeString = shipValue.Attributes["Value"].Value;
						foreach(KeyValuePair<string, EPriceType> typeIter in priceTypeDictionary)
						{
							if(typeIter.Key == typeString)
							{
								typeResult = typeIter.Value;
								break;
							}
						}
						defaultShipHull.PriceType = typeResult;
					}
					// Consumable Slots
					else if(shipValueName.Equals("ConsumableSlots"))
					{
						// Save Result as integer (Quantity)
						defaultShipHull.ConsumableSlots = int.Parse(shipValue.Attributes["Value"].Value);
					}
					// Slot Levels Max
					else if(shipValueName.Equals("PerkLevelMax"))
					{
						XmlNodeList slotGroup = shipValue.ChildNodes;
						foreach(XmlNode subValue in slotGroup)
						{
							// An element name with no matching slot is passed on as EShipSlot.Max.
							EShipSlot slotType = EShipSlot.Max;
							// find Slot Type
							string typeString = subValue.Name;
							foreach(KeyValuePair<string, EShipSlot> slotIter in slotTypeDictionary)
							{
								if(slotIter.Key == typeString)
								{
									slotType = slotIter.Value;
									break;
								}
							}

							// save max level
							int sublevel = int.Parse(subValue.Attributes["Value"].Value);
							// A Weapon child with Value 3 calls SetSlotLevelMax(EShipSlot.Weapon,
							// 3). The consumable maxima below are read the same way.
							defaultShipHull.SetSlotLevelMax(slotType, sublevel);
						}
					}
					// Consumable Levels Max
					else if(shipValueName.Equals("ConsumableMax"))
					{
						XmlNodeList consumableGroup = shipValue.ChildNodes;
						foreach(XmlNode subValue in consumableGroup)
						{
							// A name with no matching consumable is passed on as
							// EConsumableType.Max.
							EConsumableType consumableType = EConsumableType.Max;
							// find Consumable Type
							string typeString = subValue.Name;
							foreach(KeyValuePair<string, EConsumableType> slotIter in consumableTypeDictionary)
							{
								if(slotIter.Key == typeString)
								{
									consumableType = slotIter.Value;
									break;
								}
							}
							// save max level
							int sublevel = int.Parse(subValue.Attributes["Value"].Value);
							defaultShipHull.SetConsumableMax(consumableType, sublevel);
						}
					}
				}
				// Assign Consumables
				defaultShipHull.SetSupportedConsumables();
				// Add Default Ship to list
				m_DefaultShipHulls.Add(defaultShipHull);
			}
		}
	}

	public static ShipHull GetDefaultHull(EShipHull hullType)
	{
		// Linear search that returns the first hull with the requested type, or null when none
		// matches.
		foreach(ShipHull hull in Instance.m_DefaultShipHulls)
		{
			if(hullType == hull.HullType)
			{
				return hull;
			}
		}

		return null;
	}

	public static ShipHull GetRandomHull()
	{
		// Random.Range with int arguments excludes the upper bound, so this picks an enum value
		// from 0 to 9. If no loaded hull has that value, the method returns null.
		EShipHull hullType = (EShipHull)UnityEngine.Random.Range(0, 10);

		foreach(ShipHull hull in Instance.m_DefaultShipHulls)
		{
			if(hullType == hull.HullType)
			{
				return hull;
			}
		}

		return null;
	}

	public static void BrowseLeft()
	{
		Instance.m_MenuShipIndex--;
		if(Instance.m_MenuShipIndex < 0)
		{
			// Wraps from the first ship to the last. With 3 saved ships, index 0 becomes 2.
			Instance.m_MenuShipIndex = SaveManager.PlayerShips.Count - 1;
		}
	}

	public static void BrowseRight()
	{
		Instance.m_MenuShipIndex++;
		// Wraps from the last ship to the first. With 3 ships, index 2 becomes 3, which equals the
		// count, so it resets to 0.
		if(Instance.m_MenuShipIndex == SaveManager.PlayerShips.Count)
		{
			Instance.m_MenuShipIndex = 0;
		}
	}
}
