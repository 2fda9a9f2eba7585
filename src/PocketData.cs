using System.Xml;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

/// <summary>
/// This Manager controls loads the pockets of the obstacles
/// </summary>
public class PocketData : MonoBehaviourSingletonPersistent<PocketData>
{
	[SerializeField]
	private TextAsset pocketFiles;

	private List<string> m_FileNames;
	private List<Pocket> m_ValidPockets;
	private List<Pocket> m_UsedPockets;
	private List<Pocket> m_TempPockets;

	private Pocket m_CurrentPocket = null;

	private Dictionary<string, EHazardZonePhase> m_HazardDictionary;

	private Encounter m_EmptyEncounter;

	// Single Type Pockets
	private bool m_SingleTypePocket;
	private EHazardZonePhase m_SingleTypePocketEnemy;

	public static Encounter EmptyEncounter 
	{ 
		get { return Instance.m_EmptyEncounter; } 
	}

	// Use this for initialization
	private void Start()
	{
		// Returned when no pocket fits the current distance; its Invalid type marks "spawn
		// nothing".
		m_EmptyEncounter = new Encounter(EHazardZonePhase.Invalid, ELevelPath.Rand, ELevelDepth.MiddleLayer, 0, 0, 0.0f, 0.0f); 

		m_HazardDictionary = new Dictionary<string, EHazardZonePhase>();
		// Keys must match the Type attributes in the pocket files exactly; unknown names become
		// Invalid.
		m_HazardDictionary.Add("Gate", EHazardZonePhase.Pillar);
		m_HazardDictionary.Add("Block", EHazardZonePhase.RoadBlock);
		m_HazardDictionary.Add("CarEasy", EHazardZonePhase.CarEasy);
		m_HazardDictionary.Add("CarHard", EHazardZonePhase.CarHard);
		m_HazardDictionary.Add("CopterEasy", EHazardZonePhase.CopterEasy);
		m_HazardDictionary.Add("CopterHard", EHazardZonePhase.CopterHard);
		m_HazardDictionary.Add("TrainFront", EHazardZonePhase.TrainFront);
		m_HazardDictionary.Add("TrainBack", EHazardZonePhase.TrainBack);
		m_HazardDictionary.Add("Chaser", EHazardZonePhase.Chaser);
		m_HazardDictionary.Add("Interceptor1", EHazardZonePhase.Interceptor1);
		m_HazardDictionary.Add("Interceptor2", EHazardZonePhase.Interceptor2);
		m_HazardDictionary.Add("Interceptor3", EHazardZonePhase.Interceptor3);
		
		m_HazardDictionary.Add("Orb", EHazardZonePhase.Orb);
		m_HazardDictionary.Add("Crate", EHazardZonePhase.Crate);

		m_FileNames = new List<string>();
		m_ValidPockets = new List<Pocket>();
		m_UsedPockets = new List<Pocket>();
		m_TempPockets = new List<Pocket>();

		ReadFileNames();

		// Create All Files
		foreach(string fileName in m_FileNames)
		{
			CreatePockets(fileName);
		}

		// Reset moves nothing at this point, but it sorts the loaded pockets by minimum distance
		// and clears the single-type state.
		Reset();
	}

	public bool IsNextPocket()
	{
		if(m_CurrentPocket == null)
		{
			return true;
		}

		if(!m_CurrentPocket.EncounterLeft())
		{
			return true;
		}

		return false;
	}

	public Encounter GetNextEncounter()
	{
		if(m_CurrentPocket != null && m_CurrentPocket.EncounterLeft())
		{
			return m_CurrentPocket.GetNextEncounter();
		}

		// Draws a new pocket whenever the current one is empty, so a single call can move on to a
		// new pocket.
		SetNextPocket();

		if(m_CurrentPocket == null)
		{
			return m_EmptyEncounter;
		}
		
		return m_CurrentPocket.GetNextEncounter();
	}

	/// <summary>
	/// Dropping the current pocket forces GetNextEncounter to draw a new one, even if encounters
	/// are left.
	/// </summary>
	public void MoveToNextPocket()
	{
		if(m_CurrentPocket != null)
		{
			m_CurrentPocket = null;
		}
	}

	/// <summary>
	/// Leaves m_CurrentPocket null when no pocket's distance range covers the traveled distance,
	/// even after a reset.
	/// </summary>
	private void SetNextPocket()
	{
		m_CurrentPocket = null;
		
		// determine if the pocket reseted in this same call
		bool reseted = false;

		// Reset if it has less than 2 valid pockets
		if (m_ValidPockets.Count <= 1)
		{
			Reset();
			reseted = true;
		}
		
		int randomIndex = -1;

		SetTempPockets();
		randomIndex = GetRandomPocketIndex();

		// Retry only if no reset has happened yet, so there is at most one reset per call.
		if(randomIndex == -1 && !reseted)
		{
			// could not find new pocket. lets reset the pocket logic
			Reset();
			SetTempPockets();
			randomIndex = GetRandomPocketIndex();
		}

		// if a pocket was found
		if(randomIndex != -1)
		{
			// assign current pocket
			m_CurrentPocket = m_TempPockets[randomIndex];

			// reset and add pocket
			for(int i = 0; i < m_ValidPockets.Count; i++)
			{
				// find pocket
				if(m_ValidPockets[i] == m_TempPockets[randomIndex])
				{
					// add pocket to used
					m_UsedPockets.Add(m_ValidPockets[i]);
					// remove from valids
					m_ValidPockets.RemoveAt(i);
				}
			}

			CheckPocketVariation();
		}
	}

	/// <summary>
	/// After a pocket with one enemy type, prefer pockets of a different type; if none are left,
	/// fall back to any valid pocket.
	/// </summary>
	private void SetTempPockets()
	{
		m_TempPockets.Clear();

		// if it was a pocket with only 1 kind of enemy
		if(m_SingleTypePocket)
		{
			// we need to look for another kind
			for(int i = 0; i < m_ValidPockets.Count; i++)
			{
				if(m_ValidPockets[i].GetSingleTypeEnemy() != m_SingleTypePocketEnemy)
				{
					m_TempPockets.Add(m_ValidPockets[i]);
				}
			}

			// check if the pockets contained all of the same type enemy left
			if(m_TempPockets.Count == 0)
			{
				// add any pocket
				for(int i = 0; i < m_ValidPockets.Count; i++)
				{
					m_TempPockets.Add(m_ValidPockets[i]);
				}
			}
		}
		else
		{
			for(int i = 0; i < m_ValidPockets.Count; i++)
			{
				m_TempPockets.Add(m_ValidPockets[i]);
			}
		}
	}

	private void CheckPocketVariation()
	{
		m_SingleTypePocketEnemy = m_CurrentPocket.GetSingleTypeEnemy();
		switch(m_SingleTypePocketEnemy)
		{
			case EHazardZonePhase.Invalid:
				m_SingleTypePocket = false;
			break;

			default:
				m_SingleTypePocket = true;
			break;
		}
	}

	/// <summary>
	/// Each pocket is reset as it returns to the valid list; the sort keeps distance tiers
	/// contiguous for GetRandomPocketIndex.
	/// </summary>
	private void Reset()
	{
		// move all pockets to available list
		while(m_UsedPockets.Count > 0)
		{
			Pocket pocket = m_UsedPockets[0];
			pocket.Reset();

			m_ValidPockets.Add(pocket);

			m_UsedPockets.RemoveAt(0);
		}
		// Reorder pockets for a speed pass
		m_ValidPockets.Sort(SortUtils.SortByMinDistance);

		m_CurrentPocket = null;

		m_SingleTypePocketEnemy = EHazardZonePhase.Invalid;
		m_SingleTypePocket = false;
	}

	private void ReadFileNames()
	{
		// read master file
		string str = pocketFiles.ToString();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(str);
		
		XmlNode docNode = doc.DocumentElement;
		// Absolute path, so only a root element named PocketFiles is read; each child must have a
		// Name attribute, which is a Resources path.
		XmlNodeList nodeList = docNode.SelectNodes("/PocketFiles");
		// Read file list
		foreach (XmlNode node in nodeList)
		{
			XmlNodeList itemColumn = node.ChildNodes;
			// We read a bunch of files
			foreach (XmlNode item in itemColumn)
			{
				m_FileNames.Add(item.Attributes["Name"].Value);
			}
		}
	}

	private void CreatePockets(string fileName)
	{
		// Load data file
		TextAsset textAsset = Resources.Load(fileName) as TextAsset;
		
		string str = textAsset.ToString();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(str);
		
		XmlNode docNode = doc.DocumentElement;
		// get the file
		int pocketMin = 0;
		int pocketMax = 0;
		
		XmlNodeList nodeList = docNode.SelectNodes("/PocketsData");
		// get all pockets in the file
		foreach (XmlNode node in nodeList)
		{
			XmlNodeList itemColumn = node.ChildNodes;
			// read pockets
			foreach (XmlNode item in itemColumn)
			{
				// Find Distance range
				if (item.Name == "Distance")
				{
					pocketMin = int.Parse(item.Attributes["Min"].Value);
					pocketMax = 0;
					string max = item.Attributes["Max"].Value;
					if(max.Equals("INFINITY"))
					{
						// max pocket distance
						pocketMax = 1000000;
					}
					else
					{
						pocketMax = int.Parse(max);
					}
				}
				// Find Pockets
				else if(item.Name == "Pocket")
				{
					// create Pocket
					Pocket pocket = CreatePocket(item);
					pocket.DistanceMin = pocketMin;
					pocket.DistanceMax = pocketMax;


					m_ValidPockets.Add(pocket);
				}
			}
		}
	}

	private Pocket CreatePocket(XmlNode pocketNode)
	{
		Pocket pocket = new Pocket();
		pocket.Init();

		XmlNodeList pockeItems = pocketNode.ChildNodes;
		// Go thru all the items
		foreach (XmlNode pocketNodeItem in pockeItems)
		{
			// Create Item
			XmlAttributeCollection attributes = pocketNodeItem.Attributes;

			// Type
			string typeStr = attributes["Type"].Value;
			EHazardZonePhase type = EHazardZonePhase.Invalid;
			
			// Find corresponding item
			foreach(KeyValuePair<string, EHazardZonePhase> item in m_HazardDictionary)
			{
				if(item.Key == typeStr)
				{
					type = item.Value;
					break;
				}
			}

			// length
			int length = int.Parse(attributes["Length"].Value);
			int count = int.Parse(attributes["Count"].Value);
			// Spawn Time
			string spawnTimeString = attributes["SpawnTime"].Value;
			string waitTimeString = attributes["WaitTime"].Value;
			// Lane
			string lane = attributes["Lane"].Value;
			
			float spawnTime = float.Parse(spawnTimeString, CultureInfo.InvariantCulture);
			float waitTime = 0.0f;
			ELevelPath path = ELevelPath.Rand;
			ELevelDepth layer = ELevelDepth.MiddleLayer;

			// Check if a Height was specified
			bool heightExists = !(attributes["Height"] == null);
			if(heightExists)
			{
				string heightStr = attributes["Height"].Value;

				if(heightStr == "Top")
				{
					layer = ELevelDepth.TopLayer;
				}
			}
			
			if(lane == "Left")
			{
				path = ELevelPath.Left;
			}
			else if(lane == "Center" || lane == "Middle")
			{
				path = ELevelPath.Middle;
			}
			else if(lane == "Right")
			{
				path = ELevelPath.Right;
			}

			// determine wait time left or right or both at the same time
			if(waitTimeString.Equals("FULL"))
			{
				// -1 is the marker for a FULL wait.
				waitTime = -1.0f;
			}
			else
			{
				waitTime = float.Parse(waitTimeString, CultureInfo.InvariantCulture);
			}

			// Store Temp encounter in pocket
			pocket.AddEncounter(type, path, layer, length, count, spawnTime, waitTime);
		}

		return pocket;
	}

	private void ShufflePockets(List<Pocket> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			Pocket temp = list[i];
			int randomIndex = Random.Range(i, list.Count);
			list[i] = list[randomIndex];
			list[randomIndex] = temp;
		}
	}

	/// <summary>
	/// Picks uniformly between the first and last pocket whose range covers the distance; this
	/// assumes matches are contiguous, which the sort by minimum distance is relied on for. Promo
	/// mode ignores distance.
	/// </summary>
	private int GetRandomPocketIndex()
	{
		int firstIndexValid = -1;
		int lastIndexValid = -1;

		if(Tuner.PromoMode)
		{
			firstIndexValid = 0;
			lastIndexValid = m_TempPockets.Count - 1;
		}
		else
		{
			// check the length thru the whole pocket logic
			int distance = Game.Level.TraveledDistance;
			for(int i = 0; i < m_TempPockets.Count; i++)
			{
				if(m_TempPockets[i].DistanceMin <= distance && m_TempPockets[i].DistanceMax >= distance)
				{
					// fist valid
					if(firstIndexValid == -1)
					{
						firstIndexValid = i;
					}
					lastIndexValid = i;
				}
			}

			if(firstIndexValid == -1 || lastIndexValid == -1)
			{
				return -1;
			}
		}

		// If m_TempPockets is empty in promo mode this becomes Range(0, 0), which returns 0, not
		// -1.
		return Random.Range(firstIndexValid, lastIndexValid + 1);
	}
}
