/*
 * Parses the upgrade XML asset at Start into a flat list of ShipUpgrade entries, one per level
 * element, and answers static lookups through the singleton Instance. Slot names map to EShipSlot
 * and weapon names to EWeaponType. An entry whose Type matches only one table keeps Max for the
 * other, so weapon entries have SlotType Max and are found through the EWeaponType overload.
 * GetEffectText fills shared parameter arrays to format display lines, and the price helpers walk
 * owned ships' slots to find the cheapest next upgrade.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using System.Globalization;

public class ShipUpgradeData : MonoBehaviourSingletonPersistent<ShipUpgradeData>
{
	private const char SEPARATOR_VALUE = ',';

	//Variables
	[SerializeField]
	private TextAsset m_UpgradeFile;

	private List<ShipUpgrade> m_ShipUpgrades;

	/// <summary>
	/// One-element separator array, reused for splitting effect text on the "/n" marker.
	/// </summary>
	private string[] m_Parameter;
	/// <summary>
	/// Shared parameter buffer for GetEffectText. It is not cleared between calls, so any slot a
	/// branch does not write keeps the value from an earlier call.
	/// </summary>
	private string[] m_Parameters;
	private static string[] TARGETS_SEPARATOR = new string[] { "," };
	public static int UPGRADE_LEVEL_MAX = 4;

	//Functions
	private void Start()
	{
		m_Parameter = new string[1]; //only used to be able to split the parameters from the text
		m_Parameters = new string[4]; //4 because the drone slot has 2 so I took the most I know will be used

		m_ShipUpgrades = new List<ShipUpgrade>();

		// Lookup tables for the XML Type and target strings; "Wing" maps to EShipSlot.Dodge and
		// "Consumable" maps to EObstacleType.Pickup.
		Dictionary<string, EShipSlot> slotTypeDict = new Dictionary<string, EShipSlot>();
		slotTypeDict.Add("Weapon", EShipSlot.Weapon);
		slotTypeDict.Add("Wing", EShipSlot.Dodge);
		slotTypeDict.Add("Boost", EShipSlot.Boost);
		slotTypeDict.Add("Drone", EShipSlot.Drone);
		slotTypeDict.Add("Magnet", EShipSlot.Magnet);
		slotTypeDict.Add("Multiplier", EShipSlot.Multiplier);
		slotTypeDict.Add("Shield", EShipSlot.Shield);

		Dictionary<string, EWeaponType> weaponTypeDict = new Dictionary<string, EWeaponType>();
		weaponTypeDict.Add("Plasma", EWeaponType.Plasma);
		weaponTypeDict.Add("Laser", EWeaponType.Laser);

		Dictionary<string, EObstacleType> targetTypeDict = new Dictionary<string, EObstacleType>();
		targetTypeDict.Add("Consumable", EObstacleType.Pickup);
		targetTypeDict.Add("Car", EObstacleType.Car);
		targetTypeDict.Add("Copter", EObstacleType.Copter);
		targetTypeDict.Add("Train", EObstacleType.Train);
		targetTypeDict.Add("Chaser", EObstacleType.Chaser);
		targetTypeDict.Add("Interceptor", EObstacleType.Interceptor);

		string text = m_UpgradeFile.ToString();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text);
		XmlNode root = doc.DocumentElement;   
		// The absolute path selects the document element only when it is named ShipUpgradeData.
		// Each child of that element is a slot node with Type and EffectText attributes, and each
		// grandchild is one upgrade level.
		XmlNodeList mainNodes = root.SelectNodes("/ShipUpgradeData"); //node data
		foreach (XmlNode mainNode in mainNodes) 
		{
			XmlNodeList slotTypeNodes = mainNode.ChildNodes;
			foreach (XmlNode slotTypeNode in slotTypeNodes) 
			{
				// A slot node missing either attribute throws here, which stops parsing of the
				// whole file.
				string slotTypeStr = slotTypeNode.Attributes["Type"].Value;
				string effectText = slotTypeNode.Attributes["EffectText"].Value;
				// Max marks no match: a name such as "Plasma" is absent from the slot table and
				// keeps SlotType Max, while "Weapon" keeps WeaponType Max.
				EShipSlot slotType = EShipSlot.Max;
				foreach (KeyValuePair<string, EShipSlot> pair in slotTypeDict)
				{
					if (pair.Key == slotTypeStr)
					{
						slotType = pair.Value;
						break;
					}
				}

				EWeaponType weaponType = EWeaponType.Max;
				foreach (KeyValuePair<string, EWeaponType> pair in weaponTypeDict)
				{
					if (pair.Key == slotTypeStr)
					{
						weaponType = pair.Value;
						break;
					}
				}

				XmlNodeList upgradeLevelTypeNodes = slotTypeNode.ChildNodes;
				foreach (XmlNode upgradeLevelTypeNode in upgradeLevelTypeNodes) 
				{
					// Every level node yields a new entry that copies the slot node's types and
					// effect text. Duplicate slot and level pairs are all stored, and lookups
					// return the first one.
					ShipUpgrade item = new ShipUpgrade();
					item.SlotType = slotType;
					item.WeaponType = weaponType;
					item.EffectText = effectText;

					item.Level = int.Parse(upgradeLevelTypeNode.Attributes["Value"].Value);

					// Stays at -1 when the level has no NormalCoolDownSpeed child.
					item.NormalCoolDownSpeed = -1;

					// Children are matched by element name; unknown names are ignored, and any
					// missing field keeps its default. Floats parse with the invariant culture, so
					// a dot decimal separator works under any device locale, while integers parse
					// with the current culture.
					XmlNodeList data = upgradeLevelTypeNode.ChildNodes;
					foreach (XmlNode node in data) 
					{
						if (node.Name == "Name")
						{
							item.Name = node.Attributes["Value"].Value;
						}
						else if (node.Name == "Description")
						{
							item.Description = node.Attributes["Value"].Value;
						}
						else if (node.Name == "Price")
						{
							item.Price = int.Parse(node.Attributes["Value"].Value);
						}
						else if (node.Name == "EffectTime")
						{
							item.EffectTime = float.Parse(node.Attributes["Value"].Value, CultureInfo.InvariantCulture);
						}
						else if (node.Name == "EffectValue")
						{
							item.EffectValue = float.Parse(node.Attributes["Value"].Value, CultureInfo.InvariantCulture);
						}
						//plasma in game
						else if (node.Name == "Damage")
						{
							item.Damage = float.Parse(node.Attributes["Value"].Value, CultureInfo.InvariantCulture);
						}
						else if (node.Name == "HeatPoints")
						{
							item.HeatPoints = float.Parse(node.Attributes["Value"].Value, CultureInfo.InvariantCulture);
						}
						else if (node.Name == "OverHeatPauseTime")
						{
							item.OverheatPauseTime = float.Parse(node.Attributes["Value"].Value, CultureInfo.InvariantCulture);
						}
						else if (node.Name == "OverHeatCoolDownTime")
						{
							item.OverheatCoolDownTime = float.Parse(node.Attributes["Value"].Value, CultureInfo.InvariantCulture);
						}
						else if (node.Name == "NormalCoolDownSpeed")
						{
							item.NormalCoolDownSpeed = float.Parse(node.Attributes["Value"].Value, CultureInfo.InvariantCulture);
						}
						//drone in game
						else if (node.Name == "RotationTime")
						{
							item.RotationTime = float.Parse(node.Attributes["Value"].Value, CultureInfo.InvariantCulture);
						}
						else if (node.Name == "ShootTime")
						{
							item.ShootTime = float.Parse(node.Attributes["Value"].Value, CultureInfo.InvariantCulture);
						}
						else if (node.Name == "OverDriveTime")
						{
							item.OverDriveTime = float.Parse(node.Attributes["Value"].Value, CultureInfo.InvariantCulture);
						}
						else if (node.Name == "Bullets")
						{
							item.Bullets = int.Parse(node.Attributes["Value"].Value);
						}
						else if (node.Name == "BulletSpeed")
						{
							item.BulletSpeed = float.Parse(node.Attributes["Value"].Value, CultureInfo.InvariantCulture);
						}
						else if (node.Name == "Targets")
						{
							// Comma-separated target names; names absent from the target table are
							// skipped.
							string[] targetStr = TextUtils.SplitText(node.Attributes["Value"].Value, TARGETS_SEPARATOR);
							foreach (string value1 in targetStr)
							{
								foreach (KeyValuePair<string, EObstacleType> pair in targetTypeDict)
								{
									if (pair.Key == value1)
									{
										item.AddTarget(pair.Value);
										break;
									}
								}
							}
						}
					}

					// Called only after every child of this level is parsed, so all fields read
					// from the XML are set before the derived values are computed.
					item.SetDamage();
					item.SetFireRate();
					item.SetHeatPoints();

					m_ShipUpgrades.Add(item);
				}
			}
		}
	}
	
	/// <summary>
	/// Linear search that returns the first entry with a matching slot and level. It returns null
	/// when none matches, as for weapon entries, whose SlotType is Max.
	/// </summary>
	public static ShipUpgrade GetUpgradeItem(EShipSlot slotType, int level)
	{
		ShipUpgrade upgrade = null;
		foreach (ShipUpgrade item in Instance.m_ShipUpgrades)
		{
			if (item.SlotType == slotType && item.Level == level)
			{
				upgrade = item;
				break;
			}
		}

		return upgrade;
	}
	
	/// <summary>
	/// Same search keyed on weapon type; non-weapon entries have WeaponType Max and match only a
	/// Max query.
	/// </summary>
	public static ShipUpgrade GetUpgradeItem(EWeaponType weaponType, int level)
	{
		ShipUpgrade upgrade = null;
		foreach (ShipUpgrade item in Instance.m_ShipUpgrades)
		{
			if (item.WeaponType == weaponType && item.Level == level)
			{
				upgrade = item;
				break;
			}
		}
		
		return upgrade;
	}
	
	/// <summary>
	/// Falls back to Car, Copter, Chaser and Interceptor, leaving out Train and Pickup, when no
	/// entry matches or GetTargets returns null.
	/// </summary>
	public static List<EObstacleType> GetUpgradeTargets(EShipSlot slotType, int level)
	{
		List<EObstacleType> targets = null;

		ShipUpgrade upgrade = null;
		foreach (ShipUpgrade item in Instance.m_ShipUpgrades)
		{
			if (item.SlotType == slotType && item.Level == level)
			{
				upgrade = item;
				break;
			}
		}

		if (upgrade != null)
		{
			targets = upgrade.GetTargets();
		}

		//if there are no targets, use default
		if (targets == null)
		{
			targets = new List<EObstacleType>();
			targets.Add(EObstacleType.Car);
			targets.Add(EObstacleType.Copter);
			targets.Add(EObstacleType.Chaser);
			targets.Add(EObstacleType.Interceptor);
		}
		
		return targets;
	}

	/// <summary>
	/// Builds the effect description by filling the entry's EffectText template and splitting the
	/// result into lines on the literal two-character "/n" marker.
	/// </summary>
	public static string[] GetEffectText(ShipUpgrade upgrade)
	{
		string effectText = upgrade.EffectText;

		// Weapons are recognised by SlotType Max. Plasma fills four slots (damage, damage label,
		// heat, heat label); laser fills three (damage, damage label, a rounds-per-second string).
		if (upgrade.SlotType == EShipSlot.Max)
		{
			if (upgrade.WeaponType == EWeaponType.Plasma)
			{
				//set the parameters
				float heatPoints = upgrade.HeatPoints;
				// Heat is scaled by 100 for display, so 0.25 shows as 25.
				heatPoints *= 100;

				Instance.m_Parameters[0] = upgrade.Damage.ToString();
				Instance.m_Parameters[1] = TextData.GetText("TID_DAMAGE");
				Instance.m_Parameters[2] = heatPoints.ToString();
				Instance.m_Parameters[3] = TextData.GetText("TID_HEAT");
			}
			else if (upgrade.WeaponType == EWeaponType.Laser)
			{
				//set the parameters
				string fireRate = TextData.GetText("TID_ROUNDS_PER_SECOND");
				fireRate = TextUtils.SetParameter(fireRate, upgrade.FireRate.ToString());

				Instance.m_Parameters[0] = upgrade.Damage.ToString();
				Instance.m_Parameters[1] = TextData.GetText("TID_DAMAGE");
				Instance.m_Parameters[2] = fireRate;
			}
		}
		//effect data
		else if (upgrade.SlotType == EShipSlot.Drone)
		{
			//set the parameters
			string effectTime = TextData.GetText("TID_METERS_WITH_VALUE");
			// Drone fills slot 0 with the effect time inside the TID_METERS_WITH_VALUE text and
			// slot 1 with the fire rate inside the rounds-per-second text.
			effectTime = TextUtils.SetParameter(effectTime, upgrade.EffectTime.ToString());

			//fire rate
			string fireRate = TextData.GetText("TID_ROUNDS_PER_SECOND");
			fireRate = TextUtils.SetParameter(fireRate, upgrade.FireRate.ToString());

			Instance.m_Parameters[0] = effectTime;
			Instance.m_Parameters[1] = fireRate;
		}
		else if (upgrade.SlotType == EShipSlot.Shield)
		{
			//set the parameters
			effectText = TextData.GetText("TID_METERS_WITH_VALUE");
			// Shield replaces the template with the meters text holding EffectValue and returns
			// early, so the shared parameters are never applied to it.
			effectText = TextUtils.SetParameter(effectText, upgrade.EffectValue.ToString());

			Instance.m_Parameter[0] = "/n";
			string[] texts = TextUtils.SplitText(effectText, Instance.m_Parameter);

			return texts;
		}
		else
		{ 
			//if no effect time, use a timeless system (only show effect value)
			if (upgrade.EffectTime == 0 || upgrade.EffectTime < 0)
			{
				Instance.m_Parameters[0] = upgrade.EffectValue.ToString();
			}
			else
			{
				Instance.m_Parameters[0] = upgrade.EffectTime.ToString();
				Instance.m_Parameters[1] = upgrade.EffectValue.ToString();
			}
		}
		
		//set the parameters
		effectText = TextUtils.SetParameters(effectText, Instance.m_Parameters);

		Instance.m_Parameter[0] = "/n";
		string[] parsedTexts = TextUtils.SplitText(effectText, Instance.m_Parameter);

		return parsedTexts;
	}

	/// <summary>
	/// Cheapest next-upgrade price across every ship in SaveManager.PlayerShips, where -1 means no
	/// ship has an upgrade left. For example, ships returning 300, -1 and 150 give 150.
	/// </summary>
	public static int GetNextCheapestUpgradePrice()
	{
		int cheapestPrice = -1;

		List<ShipHull> hulls = SaveManager.PlayerShips;
		foreach (ShipHull item in hulls)
		{
			int price = GetNextCheapestUpgradePrice(item);
			// A ship's -1 is ignored, and the first real price seeds the minimum.
			if (price != -1 && (cheapestPrice == -1 || price < cheapestPrice))
			{
				cheapestPrice = price;
			}
		}

		return cheapestPrice;
	}

	/// <summary>
	/// Returns -1 for an unpurchased ship or when every fitted slot is already at its maximum
	/// level.
	/// </summary>
	public static int GetNextCheapestUpgradePrice(ShipHull ship)
	{
		int cheapestPrice = -1;

		if (ship.Purchased)
		{
			// Casts the values 0 to 7 to slots. Bomb is skipped, and a slot whose maximum level is
			// 0 or less is treated as not fitted on this ship.
			for (int i = 0; i < 8; ++i)
			{
				EShipSlot type = (EShipSlot)i;

				//not used
				if (type == EShipSlot.Bomb)
					continue;
				
				int maxLevel = ship.GetSlotLevelMax(type);

				//if slot is not used for this ship
				if (maxLevel <= 0)
					continue;

				int currentLevel = ship.GetSlotLevel(type);

				//if the current level is not maxed out. 
				if (currentLevel < maxLevel)
				{
					//get new upgrade price
					int nextLevel = currentLevel + 1;
					ShipUpgrade upgrade = null;

					// Weapon prices are stored under the ship's weapon type rather than the Weapon
					// slot, so the weapon overload is used here. For example, a slot at level 2 of
					// 4 looks up level 3.
					if (type == EShipSlot.Weapon)
					{
						EWeaponType weaponType = ship.WeaponType;
						upgrade = GetUpgradeItem(weaponType, nextLevel);
					}
					else
					{
						upgrade = GetUpgradeItem(type, nextLevel);
					}

					int price = upgrade.Price;
					
					if (cheapestPrice == -1 || price < cheapestPrice)
					{
						cheapestPrice = price;
					}
				}
			}
		}

		return cheapestPrice;
	}
}
