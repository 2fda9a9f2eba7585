/*
 * Spawns horizontal pillar obstacles whose weak point is in a given lane, and tracks active and
 * sliced pillars in separate lists. Timed spawns put the weak point on the phase's path.
 * GenerateTutorialPillar puts it on the player's current lane and bypasses the spawn timer. Every
 * pillar is placed on the middle lane and middle layer at the camera's depth. Only the oldest
 * active pillar may be sliced.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Runner-Core/Managers/Pillar Manager")]
public class PillarManager : ManagerCoreScript
{	
	// ------------------------------------------
	// Pillars
	// ------------------------------------------
	
	/// <summary>
	/// The current active pillars.
	/// </summary>
	private List<Pillar> m_ActivePillars;
	
	/// <summary>
	/// The current sliced pillars.
	/// </summary>
	private List<Pillar> m_SlicedPillars;
	
	// ------------------------------------------
	// Setters / Getters
	// ------------------------------------------
	
	public List<Pillar> ActivePillars {
		get {return m_ActivePillars;}
	}
	
	// ------------------------------------------
	// MonoBehaviour Functions
	// ------------------------------------------
	
	protected override void Start() {
		base.Start ();
		
		m_ActivePillars = new List<Pillar>();
		m_SlicedPillars = new List<Pillar>();
	}
	
	// ------------------------------------------
	// ManagerCoreScript Functions
	// ------------------------------------------
	
	public override int ActiveCount() {
		return m_ActivePillars.Count;
	}
	
	public bool IsValidPillarToSlice(ObstacleScript script) {
		Pillar pillar = script as Pillar;
		// The as cast gives null for other obstacle types, and Unity's bool check also rejects
		// destroyed objects. Only index 0 qualifies, the earliest added pillar still active, and
		// not if it is set to AutoDestroy.
		if (pillar && m_ActivePillars.Count > 0 && m_ActivePillars[0] == pillar && !pillar.AutoDestroy) {
			return true;
		}
		return false;
	}
	
	// ------------------------------------------
	// Destroy Functions
	// ------------------------------------------
	
	public void ReturnAll() {
		if (m_ActivePillars != null) {
			while (m_ActivePillars.Count > 0) {
				m_ActivePillars[0].ReturnObject();
			}
		}

		// Sliced pillars are returned too. Each ReturnObject call must remove the pillar from its
		// list, or the loop never ends.
		if (m_SlicedPillars != null) {
			while (m_SlicedPillars.Count > 0) {
				m_SlicedPillars[0].ReturnObject();
			}
		}
	}
	
	public void RemoveActivePillar(Pillar pillar) {
		for (int i = 0; i < m_ActivePillars.Count; i++) {
			if (m_ActivePillars[i] == pillar) {
				m_ActivePillars.RemoveAt(i);
				break;
			}
		}
	}
	
	public void RemoveSlicedPillar(Pillar pillar) {
		for (int i = 0; i < m_SlicedPillars.Count; i++) {
			if (m_SlicedPillars[i] == pillar) {
				m_SlicedPillars.RemoveAt(i);
				break;
			}
		}
	}
	
	public void AddSlicedPillar(Pillar pillar) {
		// Does not take the pillar out of m_ActivePillars; RemoveActivePillar does that.
		m_SlicedPillars.Add(pillar);
	}
	
	public void GenerateTutorialPillar() {
		// Needs a player, since the base class update checks are not applied on this path.
		ELevelPath weakpointPos = Game.PlayerManager.Player.CurrentPath;
		Generate(weakpointPos);
	}
	
	// ------------------------------------------
	// Generate Enemy Functions
	// ------------------------------------------
	
	protected override void Generate() {
		Generate(m_Path);
	}
	
	private void Generate(ELevelPath weakpointPos) {
		
		Pillar pillar = Game.PrefabPillars.GetHorizontalPillar(weakpointPos);
		// The lane argument only selects the prefab's weak point. Placement is always the middle
		// lane.
		ELevelPath path = ELevelPath.Middle;
		ELevelDepth depth = ELevelDepth.MiddleLayer;
		pillar.SetPathAndDepth(path, depth);
		pillar.SetAsTarget(false);
		pillar.transform.position = Vector3.zero;
		pillar.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
		pillar.Activate();
		
		m_ActivePillars.Add(pillar);
	}
}
