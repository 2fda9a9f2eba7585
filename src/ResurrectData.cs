/*
 * Loads resurrect prices from an XML asset at Start into a static list, one ResurrectStruct per
 * child of the ResurrectData root, in file order. Each entry reads its child elements by name.
 * Price supplies a number and whether that number is a percentage, and Type supplies the currency.
 */
using UnityEngine;

using System;
using System.Xml.XPath;
using System.Collections.Generic;

public class ResurrectData : MonoBehaviourSingletonPersistent<ResurrectData>
{
	[SerializeField]
	private TextAsset m_TextFile;

	private List<ResurrectStruct> m_Data;

	public static List<ResurrectStruct> Data { get { return Instance.m_Data; } }

	private void Start()
	{
		m_Data = new List<ResurrectStruct>();

		Dictionary<string, EPriceType> priceDictionary = new Dictionary<string, EPriceType>();
		priceDictionary.Add("Orbs", EPriceType.Orbs);
		priceDictionary.Add("Cubes", EPriceType.Cubes);

		string text = m_TextFile.ToString();
		var doc = new System.Xml.XmlDocument();
		doc.LoadXml(text);

		System.Xml.XmlNode docNode = doc.DocumentElement;
		System.Xml.XmlNodeList nodeList = docNode.SelectNodes("/ResurrectData");

		foreach(System.Xml.XmlNode node in nodeList)
		{
			System.Xml.XmlNodeList itemList = node.ChildNodes;

			foreach(System.Xml.XmlNode item in itemList)
			{
				ResurrectStruct resurrect = new ResurrectStruct();
				System.Xml.XmlNodeList resurrectList = item.ChildNodes;

				foreach(System.Xml.XmlNode resurrectNode in resurrectList)
				{
					string resurrectName = resurrectNode.Name;

					if(resurrectName.Equals("Price"))
					{
						string value = resurrectNode.Attributes["Value"].Value;

						// A percent sign marks the value as a percentage, and only the characters
						// before the first '%' are kept. "50%" becomes 50 with percentage true,
						// while "120" stays 120 with percentage false.
						resurrect.percentage = false;
						if(value.Contains("%"))
						{
							resurrect.percentage = true;
							string finalString = string.Empty;
							for(int i = 0; i < value.Length; i++)
							{
								if(value[i] == '%')
								{
									break;
								}
								finalString += value[i];
							}
							value = finalString;
						}

						resurrect.priceValue = int.Parse(value);
					}
					else if(resurrectName.Equals("Type"))
					{
						string priceName = resurrectNode.Attributes["Value"].Value;
						// Currency names that are not in the dictionary fall back to Orbs.
						EPriceType priceType = EPriceType.Orbs;

						foreach(KeyValuePair<string, EPriceType> price in priceDictionary)
						{
							if(price.Key == priceName)
							{
								priceType = price.Value;
								break;
							}
						}

						resurrect.priceType = priceType;
					}
				}

				// A field whose element is absent keeps the value the new ResurrectStruct was
				// created with.
				m_Data.Add(resurrect);
			}
		}
	}
}
