/*
 * Parses the warp XML at Start into a list of WarpStruct entries, one per child of the WarpData
 * root, and exposes the list statically through Data. Each entry's children named Level, Price and
 * Type fill its level, price value and price type; values in Level and Price that are not integers
 * throw and stop the parse.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class WarpData : MonoBehaviourSingletonPersistent<WarpData>
{
	//Variables
	[SerializeField]
	private TextAsset m_TextFile;
	
	private List<WarpStruct> m_Data;
	
	//Properties
	public static List<WarpStruct> Data
	{
		get { return Instance.m_Data; }
	}
	
	//Functions
	private void Start()
	{
		m_Data = new List<WarpStruct>();

		Dictionary<string, EPriceType> priceDict = new Dictionary<string, EPriceType>();
		priceDict.Add("Orbs", EPriceType.Orbs);
		priceDict.Add("Cubes", EPriceType.Cubes);
		
		string text = m_TextFile.ToString();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text);
		XmlNode root = doc.DocumentElement;
		XmlNodeList mainNodes = root.SelectNodes("/WarpData");
		foreach (XmlNode mainNode in mainNodes) 
		{
			XmlNodeList lineNodes = mainNode.ChildNodes;
			foreach (XmlNode lineNode in lineNodes) 
			{
				WarpStruct t = new WarpStruct();

				// Other child names are ignored, and a missing child leaves its field at the
				// default value.
				XmlNodeList attributes = lineNode.ChildNodes;
				foreach (XmlNode attribute in attributes) 
				{
					string name = attribute.Name;

					if (name.Equals("Level"))
					{
						t.level = int.Parse (attribute.Attributes["Value"].Value);
					}
					else if (name.Equals("Price"))
					{
						t.priceValue = int.Parse(attribute.Attributes["Value"].Value);
					}
					else if (name.Equals ("Type"))
					{
						string o = attribute.Attributes["Value"].Value;
						// A Type string that matches neither table key falls back to Orbs.
						EPriceType val = EPriceType.Orbs;
						foreach (KeyValuePair<string, EPriceType> pair in priceDict)
						{
							if (pair.Key == o)
							{
								val = pair.Value;
								break;
							}
						}
						
						t.priceType = val;
					}
				}

				// Entries keep file order, with no sorting and no duplicate check on level.
				m_Data.Add (t);
			}
		}
	}
}
