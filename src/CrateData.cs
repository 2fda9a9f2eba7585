/*
 * Loads crate reward definitions from an XML asset and pre-rolls a batch of reward pairs for each
 * game. Start parses each entry's type, weight and fixed value or value range into
 * m_Cratecontents. SetGameRewards draws MAX_REWARDS_PER_GAME pairs through the weighted picker and
 * rewinds the cursor, and GetNextReward then hands the pairs out in order. So Start must run
 * before SetGameRewards, and SetGameRewards before the first GetNextReward.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public class CrateData : MonoBehaviourSingletonPersistent<CrateData> 
{
    [SerializeField]
    private TextAsset crateData;
	
	/// <summary>
	/// Size of the batch SetGameRewards builds; GetNextReward can be called this many times per
	/// batch before its index runs past the list.
	/// </summary>
	static private int MAX_REWARDS_PER_GAME = 50;
	
	public static int UNCOMMON_MODS_FROM_LEVEL = 6;
	public static int CHARGED_MODS_FROM_LEVEL = 6;
	
	private List<CrateContent> m_Cratecontents;
	private List<CrateContent[]> m_GameRewards;
	
	private float m_MaxProbability;
    private int m_RewardCounter;
	
    private void Start()
    {
		Dictionary<string, ECrateReward> dict = new Dictionary<string, ECrateReward>();
		dict.Add("Empty", ECrateReward.Empty);
		dict.Add("Orbs", ECrateReward.Orbs);
		dict.Add("Cubes", ECrateReward.Cubes);
		dict.Add("PerkBooster", ECrateReward.PerkBooster);
		
		m_Cratecontents = new List<CrateContent>();
		m_GameRewards = new List<CrateContent[]>();
        
		string xml = crateData.ToString();
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xml);
		
		XmlNode nRootElement = xmlDoc.DocumentElement;
		XmlNodeList nLevelElement = nRootElement.SelectNodes("/CrateData");
		foreach (XmlNode crates in nLevelElement)
        {
			// MaxPercentage is the top of the roll in PickRandomCrateIndex and need not equal the
			// sum of the entry weights.
			m_MaxProbability = float.Parse(crates.Attributes["MaxPercentage"].Value, CultureInfo.InvariantCulture);
			
			XmlNodeList crateNote = crates.ChildNodes;
			foreach (XmlNode crate in crateNote)
			{
				CrateContent content = new CrateContent();
				string name = crate.Attributes["Type"].Value;
				
				// A Type not found in dict leaves the entry as Empty.
				ECrateReward type = ECrateReward.Empty;
				foreach (KeyValuePair<string, ECrateReward> entry in dict)
				{
					if (entry.Key == name)
					{
						type = entry.Value;
						break;
					}
				}
				
				content.type = type;
				content.probability = float.Parse(crate.Attributes["Probability"].Value, CultureInfo.InvariantCulture);
				// Entries with both ValueMin and ValueMax keep a range; otherwise a Value
				// attribute is required.
				if (crate.Attributes["ValueMin"] != null && crate.Attributes["ValueMax"] != null)
				{
					content.valueMin = int.Parse(crate.Attributes["ValueMin"].Value);
					content.valueMax = int.Parse(crate.Attributes["ValueMax"].Value);
				}
				else
				{
					content.value = int.Parse(crate.Attributes["Value"].Value);
				}
				
				m_Cratecontents.Add(content);
			}
        }
    }
	
	public static void SetGameRewards()
	{
		for (int i=0; i<MonoBehaviourSingletonPersistent<CrateData>.Instance.m_GameRewards.Count; i++)
		{
			CrateContent[] c = MonoBehaviourSingletonPersistent<CrateData>.Instance.m_GameRewards[i];
			for (int j=0; j<c.Length; j++)
			{
				// Drops the upgrade references held by the previous batch before it is discarded.
				c[j].upgrade = null;
			}
		}
		
		MonoBehaviourSingletonPersistent<CrateData>.Instance.m_GameRewards.Clear();
		for (int i=0; i<MAX_REWARDS_PER_GAME; i++)
		{
			CrateContent[] crateReward = new CrateContent[2];
			
			// Slot 0 may be any type; slot 1 rerolls until it is not a PerkBooster.
			crateReward[0] = MonoBehaviourSingletonPersistent<CrateData>.Instance.GetRandomReward(true);
			crateReward[1] = MonoBehaviourSingletonPersistent<CrateData>.Instance.GetRandomReward(false);
			
			MonoBehaviourSingletonPersistent<CrateData>.Instance.m_GameRewards.Add(crateReward);
		}
		
		// Starts at -1 because GetNextReward increments before reading, so its first call returns
		// entry 0.
		MonoBehaviourSingletonPersistent<CrateData>.Instance.m_RewardCounter = -1;
	}

	public static CrateContent[] GetNextReward()
	{
		MonoBehaviourSingletonPersistent<CrateData>.Instance.m_RewardCounter++;
		return MonoBehaviourSingletonPersistent<CrateData>.Instance.m_GameRewards[MonoBehaviourSingletonPersistent<CrateData>.Instance.m_RewardCounter];
	}
	
	private CrateContent GetRandomReward()
	{
		return GetRandomReward(true);
	}
	
	private CrateContent GetRandomReward(bool valueMods)
	{
		int index = 0;
		CrateContent content = default(CrateContent);
		// With valueMods true the first pick is taken as is; with false the loop keeps drawing
		// while the pick is a PerkBooster.
		while(true)
		{
			index = PickRandomCrateIndex();
			if (valueMods)
			{
				break;
			}
			
			content = m_Cratecontents[index];
			ECrateReward t0 = content.type;
			
			if (t0 != ECrateReward.PerkBooster)
			{
				break;
			}
		}
		content = m_Cratecontents[index];
		
		return content;
	}
	
	private int PickRandomCrateIndex()
	{
		// Weighted pick over a running sum: with weights 50, 30, 20 and a roll of 65, the sum
		// reaches 50 (below the roll) and then 80, so index 1 is returned. A roll above the total
		// of all weights falls through to index 0.
		float probAcc = 0;
		float rand = UnityEngine.Random.Range(0, m_MaxProbability);
		for (int i=0; i<m_Cratecontents.Count; i++)
		{
			probAcc += m_Cratecontents[i].probability;
			if (rand <= probAcc)
			{
				return i;
			}
		}
		return 0;
	}
	
	public static string GetFloatingText(Crate crate)
	{
		CrateContent content = crate.Content;
		string text = string.Empty;
		
		ECrateReward type = content.type;
		int value = crate.NextValue;
		
		switch (type) 
		{
			case ECrateReward.Empty:
				text = TextData.GetText("TID_EMPTY");
				
				break;
			case ECrateReward.Orbs:
			case ECrateReward.Cubes:
				text = "+" + value.ToString();
				
				break;
			// PerkBooster and any other type get an empty label.
			case ECrateReward.PerkBooster:
				
				break;
			default:
				
				break;
		}
		
		return text;
	}
}
