/*
 * Reads one cheat value, the warp distance, from a serialized XML text asset during Start and
 * exposes it through a static property on the persistent singleton instance. WarpDistance reads
 * zero until Start has run, and also when the XML has no matching element.
 */
using UnityEngine;
using System.Xml;

/// <summary>
/// Holds cheat data loaded from xml.
/// </summary>
public class CheatData : MonoBehaviourSingletonPersistent<CheatData>
{	
	[SerializeField]
	private TextAsset xmlFile;
	
	private int m_WarpDistance;
	
	//===================================================
	// GETTERS/SETTERS
	//===================================================
	public static int WarpDistance
	{
		get	{ return Instance.m_WarpDistance; }
	}
	
	//===================================================
	// MONOBEHAVIOUR METHODS
	//===================================================
	private void Start()
	{
		string xmlString = xmlFile.ToString();
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(xmlString);
		XmlNode docRoot = doc.DocumentElement;
		
		// This is an absolute path, so it matches only when the document's root element is named
		// CheatData; any other root gives an empty list and leaves the value at zero.
		XmlNodeList root = docRoot.SelectNodes("/" + "CheatData");

		foreach(XmlNode node in root)
		{
			XmlNodeList nodes = node.ChildNodes;
			foreach(XmlNode item in nodes)
			{
				if(item.Name == "WarpDistance")
				{
					// If several WarpDistance elements exist, the last one wins. int.Parse throws
					// when the text is not a whole number.
					m_WarpDistance = int.Parse(item.Attributes["Value"].Value);
				}
			}
		}
	}
}
