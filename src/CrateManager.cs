/*
 * Spawns at most MAX_CRATES_PER_LEVEL pickup crates per level, each filled with the next reward
 * from CrateData. Generate gets the reward and maps Orbs or Cubes to a crate prefab. It then
 * places the crate on a lane at the camera's depth and counts it, and NextLevel resets that count.
 * Empty or other rewards produce no crate and are not counted.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Runner-Core/Managers/Crate Manager")]
public class CrateManager : ManagerCoreScript {
	
	//each spawn is individual placement
	
	private static int MAX_CRATES_PER_LEVEL = 1;
	
	// ------------------------------------------
	// Crates
	// ------------------------------------------
	
	/// <summary>
	/// The current active crates.
	/// </summary>
	private List<Crate> m_ActiveCrates;
	
	// ------------------------------------------
	// Level Counter
	// ------------------------------------------
	
	private int m_CrateCounter = 0;
	
	// ------------------------------------------
	// Setters / Getters
	// ------------------------------------------
	
	public List<Crate> ActiveCrates {
		get {return m_ActiveCrates;}
	}
	
	// ------------------------------------------
	// MonoBehaviour Functions
	// ------------------------------------------
	
	protected override void Start() {
		base.Start ();
		
		m_ActiveCrates = new List<Crate>();
	}
	
	// ------------------------------------------
	// ManagerCoreScript Functions
	// ------------------------------------------
	
	public override int ActiveCount() {
		return m_ActiveCrates.Count;
	}
	
	public void NextLevel()
	{
		// Lets a new crate spawn in the next level. Without this call the limit carries across
		// levels.
		m_CrateCounter = 0;
	}
	
	public void RemoveActiveCrate(Crate crate) {
		for (int i = 0; i < m_ActiveCrates.Count; i++) {
			if (m_ActiveCrates[i] == crate) {
				m_ActiveCrates.RemoveAt(i);
				break;
			}
		}
	}
	
	// ------------------------------------------
	// Destroy Functions
	// ------------------------------------------
	
	public void ReturnAll() {
		if (m_ActiveCrates != null) {
			while (m_ActiveCrates.Count > 0) {
				m_ActiveCrates[0].ReturnObject();
			}
		}
	}
	
	// ------------------------------------------
	// Generate Enemy Functions
	// ------------------------------------------
	
	protected override void Generate() {
		
		// Example: with a limit of 1, m_CrateCounter is 1 after the first crate, and every later
		// call returns here until NextLevel.
		if (m_CrateCounter >= MAX_CRATES_PER_LEVEL)
		{
			return;
		}
		
		CrateContent[] prize = CrateData.GetNextReward();
		CrateContent content;
		// Index 0 is used only once the current level has reached both CrateData thresholds;
		// otherwise index 1 is used. So prize must have at least two entries.
		if (Game.Level.CurrentLevel >= CrateData.UNCOMMON_MODS_FROM_LEVEL && Game.Level.CurrentLevel >= CrateData.CHARGED_MODS_FROM_LEVEL)
		{
			content = prize[0];
		} else {
			content = prize[1];
		}
		
		ECrateReward reward = content.type;
		if (reward == ECrateReward.Empty) {
			return;
		}
		
		ECrateType type = ECrateType.Max;
		switch (reward) {
		case ECrateReward.Orbs:
				type = ECrateType.Orbs;
				break;
		case ECrateReward.Cubes:
				type = ECrateType.Cubes;
				break;
		}
		// Rewards other than Orbs and Cubes keep the Max value and place nothing.
		if (type == ECrateType.Max) {
			return;
		}
		
		Crate crate = Game.PrefabPickups.GetCrate(type);
		if (crate == null) {
			return;
		}
		
		// Counted only after a crate has actually been obtained, so the early returns above do not
		// use up the level's allowance.
		m_CrateCounter ++;
		
		ELevelPath path = ELevelPath.Count;
		ELevelDepth depth = m_Depth;
		if (m_Path == ELevelPath.Rand) {
			path = (ELevelPath)Random.Range(0, 3);
		} else {
			path = m_Path;
		}
		
		crate.SetPathAndDepth(path, depth);
		crate.SetAsTarget(false);
		crate.Content = content;
		crate.SetNextValue();
		crate.transform.position = Vector3.zero;
		crate.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
		crate.Activate();
		m_ActiveCrates.Add(crate);
	}
}
