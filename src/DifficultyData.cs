/*
 * Holds tuning values for level pacing, orb fields and enemy stats, read once in Start from two
 * XML assets and exposed through static members on the persistent instance. The difficulty file
 * fills level time, speed, orb spacing, orb values per color, phase durations and first-encounter
 * distances. The enemy file fills a list of health and overdrive values per obstacle type and
 * difficulty. Some getters return a fresh random value on every read, so callers needing a stable
 * number must keep the result. Every static member reads instance fields, so none of them returns
 * loaded data before Start has run.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public class DifficultyData : MonoBehaviourSingletonPersistent<DifficultyData> 
{
	/// <summary>
	/// One row of the enemy file; lookups match on both type and difficulty.
	/// </summary>
	private struct EnemyData
	{
		public EObstacleType type;
		public EEnemyDifficulty difficulty;
		public float health;
		public float overdrive;
	}

	[SerializeField]
    private TextAsset m_DifficultyFile;
	
	[SerializeField]
    private TextAsset m_EnemyFile;

    
    private float m_MinLevelTime;
    private float m_MaxLevelTime;
    private float m_LevelSpeedDefault;
    private float m_LevelSpeedIncrease;
	private float m_MinOrbDistance;

    private int m_OrbFieldFormationCountMin;
    private int m_OrbFieldFormationCountMax;

    /// <summary>
    /// Index 0 holds the Blue value, 1 Green and 2 Red, so GetOrbValue relies on (int)EOrbColor
    /// following the same order.
    /// </summary>
    private int[] m_OrbValues;
	
    private float m_PhaseTimeHazardsMin;
    private float m_PhaseTimeHazardsMax;
    private float m_PhaseTimeTunnelMin;
    private float m_PhaseTimeTunnelMax;
	
	/// <summary>
	/// Distance per orb color, indexed like m_OrbValues; index 0 stays 0 because the file only sets
	/// green and red.
	/// </summary>
	private int[] m_FirstEncounterOrbs;
	
	private List<EnemyData> m_EnemyData;
	private Dictionary<string, EObstacleType> m_DictionaryObstacleType;
	private Dictionary<string, EEnemyDifficulty> m_DictionaryDifficultyType;


	public static float MinLevelTime					{ get { return MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_MinLevelTime; } }
    public static float MaxLevelTime					{ get { return MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_MaxLevelTime; } }
    public static float LevelSpeedDefault		{ get { return MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_LevelSpeedDefault; } }
    public static float LevelSpeedIncrease	{ get { return MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_LevelSpeedIncrease; } }
    public static float MinOrbDistance				{ get { return MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_MinOrbDistance; } }
	
	public static int OrbFieldFormationCount	
	{ 
		get
		{
			// The integer overload of Random.Range excludes its upper bound, hence the +1: with
			// Min 2 and Max 4 the result is 2, 3 or 4.
			return UnityEngine.Random.Range(MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_OrbFieldFormationCountMin, MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_OrbFieldFormationCountMax + 1);
		}
	}
	
    public static int GetOrbValue(EOrbColor color) { return MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_OrbValues[(int) color]; }
		
	public static float PhaseTimeHazards
	{
		get
		{
			// The float overload of Random.Range includes both ends, so the result can equal the
			// max.
			return UnityEngine.Random.Range(MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_PhaseTimeHazardsMin, MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_PhaseTimeHazardsMax);
		}
	}
	
	public static float PhaseTimeTunnel
	{
		get
		{
			return UnityEngine.Random.Range(MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_PhaseTimeTunnelMin, MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_PhaseTimeTunnelMax);
		}
	}
	
	public static int FirstEncounterOrb(EOrbColor type) { return MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_FirstEncounterOrbs[(int) type]; }
	
	private void Start()
    {
		m_EnemyData = new List<EnemyData>();
		
		m_DictionaryObstacleType = new Dictionary<string, EObstacleType>();
		m_DictionaryObstacleType.Add("Consumable", EObstacleType.Pickup);
		m_DictionaryObstacleType.Add("Car", EObstacleType.Car);
		m_DictionaryObstacleType.Add("Copter", EObstacleType.Copter);
		m_DictionaryObstacleType.Add("Chaser", EObstacleType.Chaser);
		m_DictionaryObstacleType.Add("Interceptor", EObstacleType.Interceptor);
		m_DictionaryObstacleType.Add("Train", EObstacleType.Train);
		
		m_DictionaryDifficultyType = new Dictionary<string, EEnemyDifficulty>();
		m_DictionaryDifficultyType.Add("Easy", EEnemyDifficulty.Easy);
		m_DictionaryDifficultyType.Add("Normal", EEnemyDifficulty.Normal);
		m_DictionaryDifficultyType.Add("Hard", EEnemyDifficulty.Hard);
		
		
		// Only used to derive m_LevelSpeedDefault after the loop.
		float levelDistance = 0;
		m_OrbValues = new int[3];
		
		m_FirstEncounterOrbs = new int[3];
		m_FirstEncounterOrbs[0] = 0;
        
		string xml = m_DifficultyFile.ToString();
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xml);
		
		XmlNode nRootElement = xmlDoc.DocumentElement;
		XmlNodeList nLevelElement = nRootElement.SelectNodes("/DifficultyData");
		foreach (XmlNode difficulties in nLevelElement)
        {
			XmlNodeList difficultyNode = difficulties.ChildNodes;
			foreach (XmlNode difficulty in difficultyNode)
			{
				// Child elements are matched by name; unrecognized names are ignored and a
				// repeated element overwrites the earlier one.
				if (difficulty.Name == "LevelTime")
				{
					// Floats are parsed with the invariant culture so a decimal point reads the
					// same under any device locale; the int parses use the current culture.
					m_MinLevelTime = float.Parse(difficulty.Attributes["Min"].Value, CultureInfo.InvariantCulture);
                	m_MaxLevelTime = float.Parse(difficulty.Attributes["Max"].Value, CultureInfo.InvariantCulture);
				}
				else if (difficulty.Name == "LevelDistance")
				{
					levelDistance = float.Parse(difficulty.Attributes["Value"].Value, CultureInfo.InvariantCulture);
				}
				else if (difficulty.Name == "LevelSpeedDefault")
				{
					m_LevelSpeedDefault = float.Parse(difficulty.Attributes["Value"].Value, CultureInfo.InvariantCulture);
				}
				else if (difficulty.Name == "LevelSpeedIncrease")
				{
					m_LevelSpeedIncrease = float.Parse(difficulty.Attributes["Value"].Value, CultureInfo.InvariantCulture);
				}
				else if (difficulty.Name == "MinOrbDistance")
				{
					m_MinOrbDistance = float.Parse(difficulty.Attributes["Value"].Value, CultureInfo.InvariantCulture);
				}
				else if (difficulty.Name == "OrbFieldFormationCount")
				{
					m_OrbFieldFormationCountMin = int.Parse(difficulty.Attributes["Min"].Value);
                	m_OrbFieldFormationCountMax = int.Parse(difficulty.Attributes["Max"].Value);
				}
				else if (difficulty.Name == "OrbValues")
				{
					m_OrbValues[0] = int.Parse(difficulty.Attributes["Blue"].Value);
					m_OrbValues[1] = int.Parse(difficulty.Attributes["Green"].Value);
					m_OrbValues[2] = int.Parse(difficulty.Attributes["Red"].Value);
				}
				else if (difficulty.Name == "LevelPhaseTimes")
				{
					XmlNodeList phaseNode = difficulty.ChildNodes;
					foreach (XmlNode phase in phaseNode)
					{
						string type = phase.Attributes["Type"].Value;
						// Phase bounds are whole numbers in the file and are stored as floats;
						// phase types other than Hazards and Tunnel are ignored.
						int min = int.Parse(phase.Attributes["Min"].Value);
						int max = int.Parse(phase.Attributes["Max"].Value);
						
						if (type == "Hazards")
						{
							m_PhaseTimeHazardsMin = min;
							m_PhaseTimeHazardsMax = max;
						}
						else if (type == "Tunnel")
						{
							m_PhaseTimeTunnelMin = min;
							m_PhaseTimeTunnelMax = max;
						}
					}
				}
				else if (difficulty.Name == "FirstEncounters")
				{
					XmlNodeList firstNode = difficulty.ChildNodes;
					foreach (XmlNode first in firstNode)
					{
						string type = first.Attributes["Type"].Value;
						// Only OrbGreen and OrbRed are read; other types are skipped.
						int distance = int.Parse(first.Attributes["Distance"].Value);
						
						if (type == "OrbGreen")
						{
							m_FirstEncounterOrbs[1] = distance;
						}
						else if (type == "OrbRed")
						{
							m_FirstEncounterOrbs[2] = distance;
						}
					}
				}
			}
        }
		
		// Overrides any LevelSpeedDefault element: speed is distance over the longest level time,
		// e.g. 3000 / 120 = 25. If no LevelTime element was read, m_MaxLevelTime is 0 and the
		// float division yields infinity or NaN rather than an exception.
		m_LevelSpeedDefault = levelDistance / m_MaxLevelTime;
		
		xml = m_EnemyFile.ToString();
		xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(xml);
		
		nRootElement = xmlDoc.DocumentElement;
		nLevelElement = nRootElement.SelectNodes("/EnemyData");
		foreach (XmlNode enemies in nLevelElement)
        {
			XmlNodeList enemyNode = enemies.ChildNodes;
			foreach (XmlNode enemy in enemyNode)
			{
				// Unknown type names map to EObstacleType.Invalid and unknown difficulties to
				// Normal, so a misspelled entry is still added, under those values.
				EObstacleType type = GetObstacleType(enemy.Attributes["Type"].Value);
				EEnemyDifficulty difficulty = GetDifficultyType(enemy.Attributes["Difficulty"].Value);
				float health = float.Parse(enemy.Attributes["Health"].Value, CultureInfo.InvariantCulture);
				float overdrive = float.Parse(enemy.Attributes["OverDrive"].Value, CultureInfo.InvariantCulture);
				
				EnemyData data = new EnemyData();
				data.type = type;
				data.difficulty = difficulty;
				data.health = health;
				data.overdrive = overdrive;
				
				m_EnemyData.Add(data);
			}
		}
    }
	
	public static float GetEnemyHealth(EObstacleType type, EEnemyDifficulty difficulty)
	{
		// Returns the first row matching both keys, so a later duplicate row never wins; with no
		// match the result is 0.
		foreach (EnemyData data in MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_EnemyData)
		{
			if (type == data.type && difficulty == data.difficulty)
			{
				return data.health;
			}
		}
		return 0;
	}
	
	public static float GetEnemyOverdrive(EObstacleType type, EEnemyDifficulty difficulty)
	{
		// Same first-match rule as GetEnemyHealth; no match gives 0.
		foreach (EnemyData data in MonoBehaviourSingletonPersistent<DifficultyData>.Instance.m_EnemyData)
		{
			if (type == data.type && difficulty == data.difficulty)
			{
				return data.overdrive;
			}
		}
		return 0;
	}
	
	private EObstacleType GetObstacleType(string obstacleType)
	{
		// Linear scan of the map, giving the same result as a key lookup with a fallback.
		foreach (KeyValuePair<string, EObstacleType> entry in m_DictionaryObstacleType)
		{
			if (entry.Key == obstacleType)
			{
				return entry.Value;
			}
		}
		
		return EObstacleType.Invalid;
	}
	
	private EEnemyDifficulty GetDifficultyType(string difficultyType)
	{
		foreach (KeyValuePair<string, EEnemyDifficulty> entry in m_DictionaryDifficultyType)
		{
			if (entry.Key == difficultyType)
			{
				return entry.Value;
			}
		}
		
		return EEnemyDifficulty.Normal;
	}
}
