/*
 * Builds a table of which menu each directional input leads to from a given menu, parsed from XML
 * in Init, and answers lookups through GetTarget. Init reads the m_ChinaMenus asset and sets
 * PrivateMode to false; calling it again rebuilds the table in place.
 */
using System.Xml;
using UnityEngine;
using System.Collections.Generic;

public class MenuFlowData : MonoBehaviourSingletonPersistent<MenuFlowData> 
{
	[SerializeField]
    private TextAsset m_GlobalMenus;
	
	[SerializeField]
    private TextAsset m_GlobalPrivateMenus;
	
	[SerializeField]
    private TextAsset m_ChinaMenus;
	
	private List<MenuFlow> m_FlowList;
	
	private bool m_PrivateMode;
	public static bool PrivateMode	{ get { return MonoBehaviourSingletonPersistent<MenuFlowData>.Instance.m_PrivateMode; } }
	
	private bool m_Init = true;
	public void Init()
    {
		if (m_Init)
		{
			m_FlowList = new List<MenuFlow>();
			
			m_Init = false;
		}
		// The list is created on the first call only and emptied on every call.
		m_FlowList.Clear();
		
		
		Dictionary<string, EMenuType> dict1 = new Dictionary<string, EMenuType>();
		dict1.Add("Play", EMenuType.Play);
		dict1.Add("Main", EMenuType.Main);
		dict1.Add("Options", EMenuType.Options);
		dict1.Add("Leaderboard", EMenuType.ScoreBoardMain);
		
		Dictionary<string, EMenuDirection> dict2 = new Dictionary<string, EMenuDirection>();
		dict2.Add("Up", EMenuDirection.Up);
		dict2.Add("Down", EMenuDirection.Down);
		dict2.Add("Left", EMenuDirection.Left);
		dict2.Add("Right", EMenuDirection.Right);
		
		string xml = m_ChinaMenus.ToString();
		m_PrivateMode = false;

		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xml);
		
		XmlNode nRootElement = xmlDoc.DocumentElement;
		XmlNodeList nLevelElement = nRootElement.SelectNodes("/MenuFlowData");
		foreach (XmlNode menus in nLevelElement)
        {
			XmlNodeList menuNode = menus.ChildNodes;
			foreach (XmlNode menu in menuNode)
			{
				// The element name gives the source menu; an unknown name falls back to Main.
				string tempType = menu.Name;
				EMenuType source = EMenuType.Main;
				foreach (KeyValuePair<string, EMenuType> entry in dict1)
				{
					if (entry.Key == tempType)
					{
						source = entry.Value;
						break;
					}
				}
				
				MenuFlow flow = new MenuFlow();
				flow.source = source;
				
				// One slot per direction, indexed by (int)EMenuDirection, so that enum's values
				// must lie in 0 to 3; a direction with no child element stays Invalid.
				EMenuType[] target = new EMenuType[4];
				for (int i=0; i<target.Length; i++)
				{
					target[i] = EMenuType.Invalid;
				}
				
				XmlNodeList targetNode = menu.ChildNodes;
				foreach (XmlNode mTarget in targetNode)
				{
					string tempDirection = mTarget.Attributes["Direction"].Value;
					// Unknown Direction text falls back to Up and unknown Target text to Main, so
					// a bad entry overwrites the Up slot.
					EMenuDirection direction = EMenuDirection.Up;
					foreach (KeyValuePair<string, EMenuDirection> entry in dict2)
					{
						if (entry.Key == tempDirection)
						{
							direction = entry.Value;
							break;
						}
					}
					int d = (int) direction;
					
					string tempTarget = mTarget.Attributes["Target"].Value;
					EMenuType t = EMenuType.Main;
					foreach (KeyValuePair<string, EMenuType> entry in dict1)
					{
						if (entry.Key == tempTarget)
						{
							t = entry.Value;
							break;
						}
					}
					target[d] = t;
				}
				
				flow.targets = target;
				m_FlowList.Add(flow);
			}
        }
    }
	
	public static EMenuType GetTarget(EMenuType source, EMenuDirection direction)
	{
		foreach (MenuFlow flow in MonoBehaviourSingletonPersistent<MenuFlowData>.Instance.m_FlowList)
		{
			// The first flow with this source wins; a menu absent from the file gives Invalid for
			// every direction.
			if (flow.source == source)
			{
				int d = (int) direction;
				return flow.targets[d];
			}
		}
		return EMenuType.Invalid;
	}
}
