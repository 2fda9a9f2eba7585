/*
 * Loads named colours from XML into a static list once, guarded by s_Init, so later instances skip
 * parsing. GetColor indexes that list by the TextColor enum's integer value, so the XML children
 * must appear in enum order, and it works only after some instance's Start has run.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class TextColorData : MonoBehaviour {
	 [SerializeField]
	 private TextAsset xmlFile;
	 
	 private struct ColorStorage
	 {
		 public string id;
		 public Vector3 color;
	 }
	 
	 private static bool	s_Init = true;
	 
	 private static List<ColorStorage> s_ColorList;
	 
	 void Start()
	 {
		 if (s_Init)
		 {
			 Init();
		 }
	 }
	 
	 private void Init()
	 {
		 s_ColorList = new List<ColorStorage>();

		 string text = xmlFile.ToString();
		 XmlDocument doc = new XmlDocument();
		 doc.LoadXml(text);
		 XmlNode root = doc.DocumentElement;
		 XmlNodeList mainNodes = root.SelectNodes("/TextColorData");
		 foreach (XmlNode mainNode in mainNodes) {
			 XmlNodeList lineNodes = mainNode.ChildNodes;
			 foreach (XmlNode lineNode in lineNodes) {
				 ColorStorage t = new ColorStorage();
				 // The element name is stored as the id, but lookups use only the entry's
				 // position.
				 t.id = lineNode.Name;

				 string value1 = lineNode.Attributes["Value"].Value;
				 t.color = ColorUtils.GetColorFromValue(value1);

				 s_ColorList.Add (t);
			 }
		 }
		 
		 s_Init = false;
	 }
	 
	 public static Color GetColor(TextColor colorId)
	 {
		 int id = (int)colorId;

		 return ColorUtils.GetColorFromValue(s_ColorList[id].color);
	 }
 }
