/*
 * Loads mission definitions from XML once in Start, then on each Reset sorts them into per-type
 * buckets, filtered by whether the player's loadout can hit trains. GetRandomMission picks a
 * bucket with chance proportional to its size and then a mission within it, so each kept mission
 * is equally likely. Reset must run after Start and before GetRandomMission, and the train check
 * reads the ship as it is at that call.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class MissionData : MonoBehaviourSingletonPersistent<MissionData> 
{
	[SerializeField]
    private TextAsset m_TextFile;
	
	private List<MissionStruct> m_Data;
	
	private List<MissionStruct>[] m_Missions;
	
	private int[] m_TypeCount;
	private int m_MissionsTotal;
	
	private bool m_SupportTrains;
	
	
	private void Start()
    {
		m_Data = new List<MissionStruct>();
		
		// One bucket per mission type, indexed by (int)EMissionType, so that enum's values must
		// stay below 7.
		m_Missions = new List<MissionStruct>[7];
		for (int i=0; i<m_Missions.Length; i++)
		{
			m_Missions[i] = new List<MissionStruct>();
		}
		
		m_TypeCount = new int[7];
		
		
		Dictionary<string, EMissionType> dictType = new Dictionary<string, EMissionType>();
		dictType.Add("Kill", EMissionType.Kill);
		dictType.Add("Dodge", EMissionType.Dodge);
		dictType.Add("Collect", EMissionType.Collect);
		dictType.Add("Use", EMissionType.Use);
		dictType.Add("NoUse", EMissionType.NoUse);
		dictType.Add("NoCollect", EMissionType.NoCollect);
		dictType.Add("Distance", EMissionType.Distance);
		
		Dictionary<string, EMissionTarget> dictTarget = new Dictionary<string, EMissionTarget>();
		dictTarget.Add("Copter", EMissionTarget.Copter);
		dictTarget.Add("Car", EMissionTarget.Car);
		dictTarget.Add("Chaser", EMissionTarget.Chaser);
		dictTarget.Add("Interceptor", EMissionTarget.Interceptor);
		dictTarget.Add("Train", EMissionTarget.Train);
		dictTarget.Add("Powerup", EMissionTarget.Powerup);
		dictTarget.Add("Orb", EMissionTarget.Orb);
		dictTarget.Add("Player", EMissionTarget.Player);
		
		string xml = m_TextFile.ToString();
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xml);
		
		XmlNode nRootElement = xmlDoc.DocumentElement;
		XmlNodeList nLevelElement = nRootElement.SelectNodes("/MissionData");
        foreach (XmlNode mNodes in nLevelElement)
        {
			XmlNodeList mNode = mNodes.ChildNodes;
			foreach (XmlNode mData in mNode)
			{
				MissionStruct mission = new MissionStruct();
				
				XmlNodeList dataNames = mData.ChildNodes;
				foreach (XmlNode dataName in dataNames)
				{
					string type = dataName.Name;
					int min, max;
					string tempString;
					if (type.Equals("Type"))
					{
						tempString = dataName.Attributes["Value"].Value;
						// Unknown Type text falls back to Collect and unknown Target text to Car;
						// children with other names are ignored.
						EMissionType t = EMissionType.Collect;
						foreach (KeyValuePair<string, EMissionType> entry in dictType)
						{
							if (entry.Key == tempString)
							{
								t = entry.Value;
								break;
							}
						}
						mission.type = t;
					}
					else if (type.Equals("Target"))
					{
						tempString = dataName.Attributes["Value"].Value;
						EMissionTarget t = EMissionTarget.Car;
						foreach (KeyValuePair<string, EMissionTarget> entry in dictTarget)
						{
							if (entry.Key == tempString)
							{
								t = entry.Value;
								break;
							}
						}
						mission.target = t;
					}
					else if (type.Equals("Count"))
					{
						min = int.Parse(dataName.Attributes["Min"].Value);
						max = int.Parse(dataName.Attributes["Max"].Value);
						mission.countMin = min;
						mission.countMax = max;
					}
					else if (type.Equals("Reward"))
					{
						min = int.Parse(dataName.Attributes["Min"].Value);
						max = int.Parse(dataName.Attributes["Max"].Value);
						mission.rewardMin = min;
						mission.rewardMax = max;
					}
				}
				
				m_Data.Add(mission);
			}
        }
    }
	
	public void Reset()
	{
		CheckTrainSupport();
		
		for (int i=0; i<m_TypeCount.Length; i++)
		{
			m_TypeCount[i] = 0;
		}
		
		for (int j=0; j<m_Missions.Length; j++)
		{
			m_Missions[j].Clear();
		}
		
		m_MissionsTotal = 0;
		foreach (MissionStruct mission in m_Data)
		{
			int index = (int) mission.type;
			
			// Reduces to: Dodge missions always pass, and others pass unless trains are
			// unsupported and the target is Train.
			if (mission.type == EMissionType.Dodge ||
				(mission.type != EMissionType.Dodge && m_SupportTrains) ||
				(mission.type != EMissionType.Dodge && !m_SupportTrains && mission.target != EMissionTarget.Train))
			{
				m_Missions[index].Add(mission);
				m_TypeCount[index] += 1;
				m_MissionsTotal += 1;
			}
		}
		
		for (int i=0; i<m_Missions.Length; i++)
		{
			Shuffle(m_Missions[i]);
		}
		
	}
	
	public MissionStruct GetRandomMission()
	{
		// Draws a 1-based position among all kept missions and walks the per-type counts to find
		// the bucket holding it. With counts 2, 0, 3 and position 3, the counter reaches 3 and
		// exceeds 2, resets to 1 in bucket 1, exceeds 0, then moves to bucket 2 where 1 fits, so
		// bucket 2 is chosen. Needs at least one kept mission, or the walk runs past m_TypeCount.
		int index = UnityEngine.Random.Range(0, m_MissionsTotal);
		index++;
		
		int typeIndex = 0;
		int counter = 0;
		for (int i=1; i<=index; i++)
		{
			counter++;
			while (counter > m_TypeCount[typeIndex])
			{
				counter = 1;
				typeIndex++;
			}
		}
		
		// The mission within the bucket is drawn at random again rather than taken from the drawn
		// position.
		int missionIndex = UnityEngine.Random.Range(0, m_Missions[typeIndex].Count);
		
		return m_Missions[typeIndex][missionIndex];
	}
	
	private void CheckTrainSupport()
	{
		m_SupportTrains = false;
		
		// Trains count as supported if the equipped weapon at its current level lists Train among
		// its targets.
		ShipHull player = SaveManager.PlayerShip;
		
		EWeaponType weaponType = player.WeaponType;
		int weaponLevel = player.GetWeaponLevel(weaponType);
		ShipUpgrade upgradeWeapon = ShipUpgradeData.GetUpgradeItem(weaponType, weaponLevel);
		
		List<EObstacleType> targets = upgradeWeapon.GetTargets();
		foreach (EObstacleType target in targets)
		{
			if (target == EObstacleType.Train)
			{
				m_SupportTrains = true;
				break;
			}
		}
		
		if (!m_SupportTrains)
		{
			// Falls back to the drone slot, checked only when its level is above 0.
			int droneLevel = player.GetSlotLevel(EShipSlot.Drone);
			if (droneLevel > 0)
			{
				upgradeWeapon = ShipUpgradeData.GetUpgradeItem(EShipSlot.Drone, droneLevel);
				targets = upgradeWeapon.GetTargets();
				
				foreach (EObstacleType target in targets)
				{
					if (target == EObstacleType.Train)
					{
						m_SupportTrains = true;
						break;
					}
				}
			}
		}
	}
	
	private void Shuffle(List<MissionStruct> list)
	{
		// Fisher-Yates shuffle: each slot swaps with a random slot at or after it.
		for (int i=0; i<list.Count; i++) 
		{
			MissionStruct param = list[i];
			
			int r = UnityEngine.Random.Range(i, list.Count);
			
			list[i] = list[r];
			list[r] = param;
		}
	}
}
