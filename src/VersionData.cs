/*
 * Reads the Version attribute of the VersionData root element at Start and exposes it statically;
 * Version stays null until that Start has run.
 */
using UnityEngine;
using System.Xml;

public class VersionData : MonoBehaviourSingletonPersistent<VersionData> 
{
	[SerializeField]
	private TextAsset m_XmlFile;

	private string m_Version;

	//Properties
	public static string Version 
	{
		get 
		{ 
			return Instance.m_Version; 
		}
	}
	
	
	//Functions
	void Start()
	{
		string text = m_XmlFile.ToString();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(text);
		XmlNode root = doc.DocumentElement;
		XmlNode node = root.SelectSingleNode("/VersionData");

		m_Version = node.Attributes["Version"].Value;
	}
}
