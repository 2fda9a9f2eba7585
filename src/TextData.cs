/*
 * Persistent singleton that reads localised strings from XML at Start and serves them by text id
 * through static helpers. Each child of the root is one id, and its children are language nodes
 * carrying a Text attribute. GetText picks the column that matches the device's system language
 * and falls back to English. The other helpers map game enums, or a displayed perk name, onto
 * fixed ids and pass them through GetText.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class TextData : MonoBehaviourSingletonPersistent<TextData> 
{
	//Variables
	private	struct TextStorage
	{
		public string tid;
		public string EN;
		public string FI;
		public string HU;
		public string CHS;
	}
	
	[SerializeField]
	private TextAsset xmlFile;	

	/// <summary>
	/// Searched linearly by GetText; ids are not deduplicated, so the first matching entry wins.
	/// </summary>
	private List<TextStorage> m_TextList;

	/// <summary>
	/// The four ids that GetCheerTid picks from.
	/// </summary>
	private string[] CHEER_TIDS = new string[] 
	{
		"TID_CHEER_1", 
		"TID_CHEER_2", 
		"TID_CHEER_3", 
		"TID_CHEER_4" 
	};

	
	//Functions
	void Start()
	{
		m_TextList = new List<TextStorage>();

		string text = xmlFile.ToString();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text);
		XmlNode root = doc.DocumentElement;
		// The absolute path matches only a root element named TextData.
		XmlNodeList mainNodes = root.SelectNodes("/TextData");
		foreach (XmlNode mainNode in mainNodes) 
		{
			XmlNodeList lineNodes = mainNode.ChildNodes;
			foreach (XmlNode lineNode in lineNodes) 
			{
				TextStorage t = new TextStorage();
				t.tid = lineNode.Name;

				XmlNodeList languageNodes = lineNode.ChildNodes;
				foreach (XmlNode languageNode in languageNodes)
				{
					string language = languageNode.Name;
					string textValue = languageNode.Attributes["Text"].Value;

					// Language nodes other than EN, FI, HU and CHS are read but discarded, and a
					// missing language leaves its field null.
					if (language.Equals("EN"))
					{
						t.EN = textValue;
					}
					else if (language.Equals("FI"))
					{
						t.FI = textValue;
					}
					else if (language.Equals("HU"))
					{
						t.HU = textValue;
					}
					else if (language.Equals("CHS"))
					{
						t.CHS = textValue;
					}

				}

				m_TextList.Add(t);
			}
		}
	}
	
	/// <summary>
	/// Linear search over all entries; an unknown id returns the id itself, so a missing string
	/// shows up as its key.
	/// </summary>
	public static string GetText(string tid)
	{
		foreach(TextStorage t in TextData.Instance.m_TextList)
		{
			if (t.tid == tid)
			{
				string value1 = string.Empty;

				// Chinese, Japanese and Korean devices all read the CHS column; every other
				// language reads EN.
				switch(Application.systemLanguage)
				{
				case SystemLanguage.Finnish:
					value1 = t.FI;
					break;
				case SystemLanguage.Hungarian:
					value1 = t.HU;
					break;
				case SystemLanguage.Chinese:
					value1 = t.CHS;
					break;
				case SystemLanguage.Japanese:
					value1 = t.CHS;
					break;
				case SystemLanguage.Korean:
					value1 = t.CHS;
					break;
				default:
					value1 = t.EN;
					break;
				}

				// When the chosen language has no text for this id, or the text is empty, English
				// is used instead.
				if (string.IsNullOrEmpty(value1))
				{
					value1 = t.EN;
				}

				// The literal two-character "/n" marker stored in the XML becomes the platform
				// newline.
				value1 = value1.Replace("/n", System.Environment.NewLine);
				return value1;
			}
		}

		return tid;
	}

	public static string GetCheerTid()
	{
		// The integer overload of Random.Range excludes its upper bound, giving 0 to 3 to match
		// the four cheer ids.
		int index = UnityEngine.Random.Range(0, 4);
		return TextData.Instance.CHEER_TIDS[index];
	}

	/// <summary>
	/// Unknown enum values return an empty string rather than an id; the helpers below follow the
	/// same pattern.
	/// </summary>
	public static string GetPremiumName(EPremiumType type)
	{
		switch(type)
		{
		case EPremiumType.Cubes:
			return GetText("TID_CUBES");
		case EPremiumType.Orbs:
			return GetText("TID_ORBS");
		case EPremiumType.ExtraLife:
			return GetText("TID_EXTRA_LIFE");
		case EPremiumType.FullLives:
			return GetText("TID_FULL_LIVES");
		default:
			return string.Empty;
		}
	}
	
	public static string GetConsumableName(EConsumableType type)
	{
		switch(type)
		{
		case EConsumableType.Bomb:
			return GetText("TID_PERK_NAME_BOMB");
		case EConsumableType.Boost:
			return GetText("TID_PERK_NAME_BOOSTER");
		case EConsumableType.Drone:
			return GetText("TID_PERK_NAME_DRONE");
		case EConsumableType.Magnet:
			return GetText("TID_PERK_NAME_MAGNET");
		case EConsumableType.Multiplier:
			return GetText("TID_PERK_NAME_MULTIPLIER");
		case EConsumableType.Shield:
			return GetText("TID_PERK_NAME_SHIELD");
		default:
			return string.Empty;
		}
	}
	
	public static string GetConsumableDescription(EConsumableType type)
	{
		switch(type)
		{
		case EConsumableType.Bomb:
			return GetText("TID_CONSUMABLE_DESCRIPTION_BOMB");
		case EConsumableType.Boost:
			return GetText("TID_CONSUMABLE_DESCRIPTION_BOOSTER");
		case EConsumableType.Drone:
			return GetText("TID_CONSUMABLE_DESCRIPTION_DRONE");
		case EConsumableType.Magnet:
			return GetText("TID_CONSUMABLE_DESCRIPTION_MAGNET");
		case EConsumableType.Multiplier:
			return GetText("TID_CONSUMABLE_DESCRIPTION_MULTIPLIER");
		case EConsumableType.Shield:
			return GetText("TID_CONSUMABLE_DESCRIPTION_SHIELD");
		default:
			return string.Empty;
		}
	}
	
	public static string GetWeaponName(EWeaponType weaponType)
	{
		switch(weaponType)
		{
		case EWeaponType.Laser:
			return GetText("TID_LASER_NAME");
		case EWeaponType.Plasma:
			return GetText("TID_PLASMA_NAME");
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Reverse lookup that compares the given name with names localised in the current language, so
	/// it matches only names produced under that same language. It returns Max when nothing
	/// matches, including for the bomb name, which is not checked.
	/// </summary>
	public static EShipSlot GetPerkType(string perkName)
	{
		if( perkName.Equals( GetText( "TID_PLASMA_NAME" ) ) ||
		    perkName.Equals( GetText( "TID_LASER_NAME" ) ) )
		{
			return EShipSlot.Weapon;
		}
		else if( perkName.Equals( GetText( "TID_PERK_NAME_BOOSTER" ) ) )
		{
			return EShipSlot.Boost;
		}
		else if( perkName.Equals( GetText( "TID_PERK_NAME_DODGE" ) ) )
		{
			return EShipSlot.Dodge;
		}
		else if( perkName.Equals( GetText( "TID_PERK_NAME_DRONE" ) ) )
		{
			return EShipSlot.Drone;
		}
		else if( perkName.Equals( GetText( "TID_PERK_NAME_MAGNET" ) ) )
		{
			return EShipSlot.Magnet;
		}
		else if( perkName.Equals( GetText( "TID_PERK_NAME_MULTIPLIER" ) ) )
		{
			return EShipSlot.Multiplier;
		}	
		else if( perkName.Equals( GetText( "TID_PERK_NAME_SHIELD" ) ) )
		{
			return EShipSlot.Shield;
		}
		
		return EShipSlot.Max;
		
	}
	
	public static string GetPerkName(EShipSlot slotType)
	{
		switch(slotType)
		{
		case EShipSlot.Bomb:
			return GetText("TID_PERK_NAME_BOMB");
		case EShipSlot.Boost:
			return GetText("TID_PERK_NAME_BOOSTER");
		case EShipSlot.Dodge:
			return GetText("TID_PERK_NAME_DODGE");
		case EShipSlot.Drone:
			return GetText("TID_PERK_NAME_DRONE");
		case EShipSlot.Magnet:
			return GetText("TID_PERK_NAME_MAGNET");
		case EShipSlot.Multiplier:
			return GetText("TID_PERK_NAME_MULTIPLIER");
		case EShipSlot.Shield:
			return GetText("TID_PERK_NAME_SHIELD");
		default:
			return string.Empty;
		}
	}
	
	public static string GetPerkName(EWeaponType weaponType)
	{
		switch(weaponType)
		{
		case EWeaponType.Plasma:
			return GetText("TID_PLASMA_NAME");
		case EWeaponType.Laser:
			return GetText("TID_LASER_NAME");
		default:
			return string.Empty;
		}
	}
	
	public static string GetPerkDescription(EShipSlot slotType)
	{
		switch(slotType)
		{
		// Bomb reuses the consumable description id, while the other slots use perk description
		// ids.
		case EShipSlot.Bomb:
			return GetText("TID_CONSUMABLE_DESCRIPTION_BOMB");
		case EShipSlot.Boost:
			return GetText("TID_PERK_DESCRIPTION_BOOSTER");
		case EShipSlot.Dodge:
			return GetText("TID_PERK_DESCRIPTION_DODGE");
		case EShipSlot.Drone:
			return GetText("TID_PERK_DESCRIPTION_DRONE");
		case EShipSlot.Magnet:
			return GetText("TID_PERK_DESCRIPTION_MAGNET");
		case EShipSlot.Multiplier:
			return GetText("TID_PERK_DESCRIPTION_MULTIPLIER");
		case EShipSlot.Shield:
			return GetText("TID_PERK_DESCRIPTION_SHIELD");
		default:
			return string.Empty;
		}
	}
	
	public static string GetPerkDescription(EWeaponType weaponType)
	{
		switch(weaponType)
		{
		case EWeaponType.Plasma:
			return GetText("TID_PERK_DESCRIPTION_PLASMA");
		case EWeaponType.Laser:
			return GetText("TID_PERK_DESCRIPTION_LASER");
		default:
			return string.Empty;
		}
	}
	
	public static string GetPerkLiteInfo(EWeaponType weaponType)
	{
		// With no default case, any other weapon type returns this initial empty string.
		string info = string.Empty;
		
		switch(weaponType)
		{
		case EWeaponType.Plasma:
			info = GetText("TID_PLASMA_EFFECT");
			break;
		case EWeaponType.Laser:
			info = GetText("TID_LASER_EFFECT");
			break;
		}
		
		return info;
	}
}
