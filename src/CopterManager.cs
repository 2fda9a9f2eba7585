/*
 * Spawns helicopter hazards on the base spawn timer, picking easy or hard copters by phase type,
 * and tracks the copters currently active. Copters are always placed on the top depth layer,
 * whatever depth the phase asked for. When a copter leaves the list, each remaining copter's
 * passing sound is raised through the sound manager, keyed by its sound index.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Runner-Core/Managers/Copter Manager")]
public class CopterManager : ManagerCoreScript {
	
	//each spawn is individual placement
	
	// ------------------------------------------
	// Copters
	// ------------------------------------------
	
	/// <summary>
	/// The current active copters.
	/// </summary>
	private List<Copter> m_ActiveCopters;
	
	// ------------------------------------------
	// Setters / Getters
	// ------------------------------------------
	
	public List<Copter> ActiveCopters {
		get {return m_ActiveCopters;}
	}
	
	// ------------------------------------------
	// MonoBehaviour Functions
	// ------------------------------------------
	
	protected override void Start() {
		base.Start ();
		
		m_ActiveCopters = new List<Copter>();
	}
	
	// ------------------------------------------
	// ManagerCoreScript Functions
	// ------------------------------------------
	
	public override int ActiveCount() {
		return m_ActiveCopters.Count;
	}
	
	/// <summary>
	/// Sound updates happen only when the copter was found and removed, once for each copter still
	/// in the list.
	/// </summary>
	public void RemoveActiveCopter(Copter copter) {
		for (int i = 0; i < m_ActiveCopters.Count; i++) {
			if (m_ActiveCopters[i] == copter) {
				m_ActiveCopters.RemoveAt(i);
				foreach (Copter aCopter in m_ActiveCopters)
				{
					int copterIdx = aCopter.SoundIndex;
					Game.SoundManager.RaiseVolumeCopterPassing(copterIdx);
				}
				break;
			}
		}
	}
	
	// ------------------------------------------
	// Destroy Functions
	// ------------------------------------------
	
	public void ReturnAll() {
		if (m_ActiveCopters != null) {
			// The loop ends only if each ReturnObject call removes the copter from
			// m_ActiveCopters.
			while (m_ActiveCopters.Count > 0) {
				m_ActiveCopters[0].ReturnObject();
			}
		}
	}
	
	// ------------------------------------------
	// Generate Enemy Functions
	// ------------------------------------------
	
	protected override void Generate() {
		Copter copter = null;
		switch (m_Type) {
		case EHazardZonePhase.CopterEasy:
				copter = Game.PrefabCopters.GetCopter(EEnemyDifficulty.Easy);
				break;
		case EHazardZonePhase.CopterHard:
				copter = Game.PrefabCopters.GetCopter(EEnemyDifficulty.Hard);
				break;
		}
		
		// Other phase types leave copter null, and the spawn the base class already counted is
		// used up.
		if (copter == null) {
			return;
		}
		
		ELevelPath path = ELevelPath.Count;
		if (m_Path == ELevelPath.Rand) {
			// Int Random.Range excludes 3, so this gives the first three ELevelPath values.
			path = (ELevelPath)Random.Range(0, 3);
		} else {
			path = m_Path;
		}
		
		copter.SetPathAndDepth(path, ELevelDepth.TopLayer);
		copter.SetAsTarget(false);
		copter.transform.position = Vector3.zero;
		copter.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
		copter.Activate();
		m_ActiveCopters.Add(copter);
	}
}
