/*
 * Parses the store's premium offers from an XML asset at Start and sorts them into static lists by
 * item type. Each child of the PremiumData root becomes one Premium. Its enums are parsed by name
 * from the ItemType and PriceType attributes. A price sprite is chosen by price type, and a
 * localized description and target list are chosen by item type.
 */
using UnityEngine;

using System;
using System.Xml.XPath;
using System.Collections.Generic;

/// <summary>
/// This Manager reads the premium items offered in the store.
/// </summary>
public class PremiumData : MonoBehaviourSingletonPersistent<PremiumData>
{
	[SerializeField] private TextAsset m_XmlFile;

	/// <summary>
	/// The lists are created when the fields are initialized, so the static getters return empty
	/// lists rather than null before Start runs.
	/// </summary>
	private List<Premium> m_OrbPremiums = new List<Premium>();
	private List<Premium> m_CubePremiums = new List<Premium>();
	private List<Premium> m_ExtraLifePremiums = new List<Premium>();
	private List<Premium> m_FullLifePremiums = new List<Premium>();

	public static List<Premium> OrbPremiums { get { return Instance.m_OrbPremiums; } }
	/// <summary>
	/// Start never adds to this list. It changes only through this setter or through the list
	/// reference that the getter returns.
	/// </summary>
	public static List<Premium> CubePremiums { get { return Instance.m_CubePremiums; } set { Instance.m_CubePremiums = value; } }
	public static List<Premium> ExtraLifePremiums { get { return Instance.m_ExtraLifePremiums; } }
	public static List<Premium> FullLifePremiums { get { return Instance.m_FullLifePremiums; } }
	
	private void Start()
	{
		var text = m_XmlFile.ToString();
		var doc = new System.Xml.XmlDocument();
		doc.LoadXml(text);

		System.Xml.XmlNode docNode = doc.DocumentElement;
		System.Xml.XmlNodeList nodeList = docNode.SelectNodes("/PremiumData");

		foreach(System.Xml.XmlNode node in nodeList)
		{
			System.Xml.XmlNodeList itemList = node.ChildNodes;
			foreach (System.Xml.XmlNode item in itemList)
			{
				// Enum.Parse matches the attribute text against member names. Price is kept both
				// as an int and as its original text.
				Premium premium = new Premium
				{
					ItemType = (EPremiumType)(int)Enum.Parse(typeof(EPremiumType), item.Attributes["ItemType"].Value),
					PriceType = (EPriceType)(int)Enum.Parse(typeof(EPriceType), item.Attributes["PriceType"].Value),
					Value = int.Parse(item.Attributes["Value"].Value),
					Price = int.Parse(item.Attributes["Price"].Value),
					PriceString = item.Attributes["Price"].Value,
				};

				// Grav Sprite Data
				switch(premium.PriceType)
				{
					// Any other price type leaves PriceSprite unset.
					case EPriceType.Orbs:
						premium.PriceSprite = "icon_orb_blue";
					break;

					case EPriceType.Cubes:
						premium.PriceSprite = "icon_cube";
					break;
				}

				// Grab Description Data
				switch(premium.ItemType)
				{
					// Items of any other type get no description and are not added to any list.
					// For Orbs, the item's Value is passed as text to TextUtils.SetParameter
					// together with the TID_MANY_ORBS text.
					case EPremiumType.Orbs:
						premium.Description = TextUtils.SetParameter(TextData.GetText("TID_MANY_ORBS"), premium.Value.ToString());
						m_OrbPremiums.Add(premium);
					break;

					case EPremiumType.ExtraLife:
						premium.Description = TextData.GetText("TID_EXTRA_LIFE");
						m_ExtraLifePremiums.Add(premium);
					break;

					case EPremiumType.FullLives:
						premium.Description = TextData.GetText("TID_FULL_LIVES");
						m_FullLifePremiums.Add(premium);
					break;
				}
			}
		}
	}
}
