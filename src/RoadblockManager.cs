/*
 * Spawns roadblocks on the base spawn timer, choosing each block's lane ahead of time in
 * m_NextPath. In random mode the next lane depends on the previous one, so consecutive blocks
 * never jump straight between Left and Right. Otherwise every block uses the phase's lane.
 * Generate uses the lane chosen at the last timer reset.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Runner-Core/Managers/Roadblock Manager")]
public class RoadblockManager : ManagerCoreScript
{
	// ------------------------------------------
	// Blocks
	// ------------------------------------------
	
	/// <summary>
	/// The current active blocks.
	/// </summary>
	private List<Roadblock> m_ActiveBlocks;
	
	/// <summary>
	/// The temporary paths.
	/// </summary>
	private List<ELevelPath> m_TempPaths;
	
	/// <summary>
	/// The next path.
	/// </summary>
	private ELevelPath m_NextPath;
	
	// ------------------------------------------
	// MonoBehaviour Functions
	// ------------------------------------------
	
	protected override void Start() {
		base.Start ();
		
		m_ActiveBlocks = new List<Roadblock>();
		m_TempPaths = new List<ELevelPath>();
		// Count marks that no lane has been chosen yet, so the first random pick may use all three
		// lanes. Later Enable calls keep the last lane.
		m_NextPath = ELevelPath.Count;
	}
	
	// ------------------------------------------
	// ManagerCoreScript Functions
	// ------------------------------------------
	
	public override void Enable(EHazardZonePhase type, ELevelPath path, ELevelDepth depth, int length, int count, float spawnTime, float waitTime) {
		
		base.Enable(type, path, depth, length, count, spawnTime, waitTime);
		
		// base.Enable has already run the SetTimer override, which picked a lane. This call draws
		// again, limited by that first pick.
		SetNextPath();
	}
	
	public override int ActiveCount() {
		return m_ActiveBlocks.Count;
	}
	
	protected override void SetTimer() {
		base.SetTimer ();
		// Each new interval picks the lane for the block that is coming next.
		SetNextPath();
	}
	
	// ------------------------------------------
	// Destroy Functions
	// ------------------------------------------
	
	public void ReturnAll() {
		if (m_ActiveBlocks != null) {
			while (m_ActiveBlocks.Count > 0) {
				m_ActiveBlocks[0].ReturnObject();
			}
		}
	}
	
	public void RemoveActiveBlock(Roadblock block) {
		for (int i = 0; i < m_ActiveBlocks.Count; i++) {
			if (m_ActiveBlocks[i] == block) {
				m_ActiveBlocks.RemoveAt(i);
				break;
			}
		}
	}
	
	// ------------------------------------------
	// Generate Enemy Functions
	// ------------------------------------------
	
	protected override void Generate() {
		
		Roadblock block = Game.PrefabPillars.GetRoadBlock(m_NextPath);
		ELevelDepth depth = ELevelDepth.MiddleLayer;
		block.SetPathAndDepth(m_NextPath, depth);
		block.SetAsTarget(false);
		block.transform.position = Vector3.zero;
		block.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
		block.Activate();
		
		m_ActiveBlocks.Add(block);
	}
	
	private void SetNextPath() {
		m_TempPaths.Clear();
		
		// Example: after Left the choice is Left or Middle at even odds. After Middle, any of the
		// three lanes at one in three each. Random.Range excludes the list count as its upper
		// bound.
		if (m_Path == ELevelPath.Rand) {
			switch (m_NextPath) {
			case ELevelPath.Middle:
			case ELevelPath.Count:
				m_TempPaths.Add(ELevelPath.Left);
				m_TempPaths.Add(ELevelPath.Middle);
				m_TempPaths.Add(ELevelPath.Right);
				break;
			case ELevelPath.Left:
				m_TempPaths.Add(ELevelPath.Left);
				m_TempPaths.Add(ELevelPath.Middle);
				break;
			case ELevelPath.Right:
				m_TempPaths.Add(ELevelPath.Right);
				m_TempPaths.Add(ELevelPath.Middle);
				break;
			}
			
			m_NextPath = m_TempPaths[Random.Range(0, m_TempPaths.Count)];
		} else {
			m_NextPath = m_Path;
		}
	}
}
