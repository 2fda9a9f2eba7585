/*
 * Spawns chaser enemies into one of six places: the left or right side, at top, middle or bottom
 * height. The player is warned which side each chaser will come from. About WARNING_TIME before
 * each spawn, Update picks an allowed free height and side, shows a side warning for the time left
 * and marks that place taken; Generate then spawns the chaser there. A place stays taken until
 * FreePlace is called or Enable resets all places. When no allowed height is free, the spawn is
 * skipped.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Runner-Core/Managers/Chaser Manager")]
public class ChaserManager : ManagerCoreScript
{	
	//each spawn is held in place EnemyChaserCollector until warning is shown
	//once player lane change while warning still happening keep it at that place
	
	private const float WARNING_TIME = 1f;	// seconds
	
	// ------------------------------------------
	// Chasers
	// ------------------------------------------
	
	/// <summary>
	/// The current active Chasers.
	/// </summary>
	private List<EnemyChaser> m_ActiveChasers;
	
	// ------------------------------------------
	// Generate
	// ------------------------------------------
	
	/// <summary>
	/// The next path.
	/// </summary>
	private ELevelPath m_NextPath;
	
	/// <summary>
	/// The next chaser height.
	/// </summary>
	private EChaserHeight m_NextChaserHeight;
	
	/// <summary>
	/// Bool for setting new level path.
	/// </summary>
	private bool m_SetLevelPath;
	
	/// <summary>
	/// Bool for skipping a spawn.
	/// </summary>
	private bool m_SkipNextSpawn;
	
	// ------------------------------------------
	// Places
	// ------------------------------------------
	
	// left, right
	// top, middle, bottom
	
	/// <summary>
	/// Top left place is free.
	/// </summary>
	private bool m_PlaceFreeTopLeft;
	/// <summary>
	/// Top right place is free.
	/// </summary>
	private bool m_PlaceFreeTopRight;
	
	/// <summary>
	/// Middle left place is free.
	/// </summary>
	private bool m_PlaceFreeMiddleLeft;
	/// <summary>
	/// Middle right place is free.
	/// </summary>
	private bool m_PlaceFreeMiddleRight;
	
	/// <summary>
	/// Bottom left place is free.
	/// </summary>
	private bool m_PlaceFreeBottomLeft;
	/// <summary>
	/// Bottom right place is free.
	/// </summary>
	private bool m_PlaceFreeBottomRight;
	
	// ------------------------------------------
	// Setters / Getters
	// ------------------------------------------
	
	public List<EnemyChaser> ActiveChasers {
		get {return m_ActiveChasers;}
	}
	
	// ------------------------------------------
	// ManagerCoreScript Functions
	// ------------------------------------------
	
	protected override void Start() {
		m_ActiveChasers = new List<EnemyChaser>();
	}
	
	protected override bool Update() {
		// base.Update returns true only while spawns remain and the manager is active, including
		// the frame that spawns the last one. In every other case the place choice below is
		// skipped.
		if (!base.Update()) {
			return false;
		}
		
		// set path for next few enemies, once all get occupied we skip spawn
		if (m_Count > 0 && m_SetLevelPath && m_SpawnTimer <= WARNING_TIME) {
			// m_Count has already been decremented for the spawn just made, so no place is
			// reserved after the last spawn. m_SetLevelPath limits the choice to once per
			// interval: Enable and SetTimer set it, and this line clears it. Example: with a spawn
			// time of 3, the choice is made once the scaled timer drops to 1.
			m_SetLevelPath = false;
			// SetNextHeight runs first because it decides m_SkipNextSpawn and the height that
			// SetNextLevelPath then uses to pick a side.
			SetNextHeight();
			if (!m_SkipNextSpawn) {
				// default is right
				SetNextLevelPath();
				// ShowWarning reads m_NextPath, so it must follow SetNextLevelPath. It passes the
				// timer left before the spawn.
				ShowWarning();
				// Reserving the place now keeps later choices from picking it before this chaser
				// spawns.
				TakePlace(m_NextPath, m_NextChaserHeight);
			}
		}
		
		return true;
	}
	
	public override void Enable(EHazardZonePhase type, ELevelPath path, ELevelDepth depth, int length, int count, float spawnTime, float waitTime) {
		// All six places are freed before base.Enable. base.Enable calls the SetTimer override,
		// which sets m_SetLevelPath again.
		m_SetLevelPath = true;
		ResetTakenPlaces();
		base.Enable(type, path, depth, length, count, spawnTime, waitTime);
	}
	
	public override int ActiveCount() {
		return m_ActiveChasers.Count;
	}
	
	protected override void SetTimer() {
		base.SetTimer();
		// Each new spawn interval allows one new place choice in Update.
		m_SetLevelPath = true;
	}
	
	/// <summary>
	/// Removes only the first match. This does not free the chaser's place; only FreePlace does
	/// that.
	/// </summary>
	public void RemoveActiveChaser(EnemyChaser chaser) {
		for (int i = 0; i < m_ActiveChasers.Count; i++) {
			if (m_ActiveChasers[i] == chaser) {
				m_ActiveChasers.RemoveAt(i);
				break;
			}
		}
	}
	
	// ------------------------------------------
	// Destroy Functions
	// ------------------------------------------
	
	public void ReturnAll() {
		if (m_ActiveChasers != null) {
			// The loop ends only if each ReturnObject call removes the chaser from
			// m_ActiveChasers.
			while (m_ActiveChasers.Count > 0) {
				m_ActiveChasers[0].ReturnObject();
			}
		}
	}
	
	// ------------------------------------------
	// Generate Enemy Functions
	// ------------------------------------------
	
	protected override void Generate() {
		// This flag is set when no height was free. The base class has already counted this spawn,
		// so it is dropped rather than delayed.
		if (m_SkipNextSpawn) {
			return;
		}
		EnemyChaser chaser = Game.PrefabChasers.GetChaser();
		// Path and height come from the choice Update made about WARNING_TIME earlier.
		chaser.SetPath(m_NextPath);
		chaser.SetHeight(m_NextChaserHeight);
		chaser.SetAsTarget(false);
		chaser.transform.position = Vector3.zero;
		chaser.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
		chaser.Activate();
		m_ActiveChasers.Add(chaser);
	}
	
	private void SetNextHeight() {
		// Cleared first so that an earlier skip does not carry over.
		m_SkipNextSpawn = false;
		// Picks with even odds among the free heights: Random.Range(1,4) gives 1, 2 or 3, and
		// Random.Range(1,3) gives 1 or 2. Whether a height counts as free depends on m_Path, as in
		// IsTopFree. Example: with top taken and middle and bottom free, the result is Middle or
		// Bottom at even odds.
		if (IsTopFree() && IsMiddleFree() && IsBottomFree()) {
			switch (Random.Range(1,4)) {
			case 1:
				m_NextChaserHeight = EChaserHeight.Top;
				break;
			case 2:
				m_NextChaserHeight = EChaserHeight.Middle;
				break;
			case 3:
				m_NextChaserHeight = EChaserHeight.Bottom;
				break;
			}
		} else if (IsTopFree() && IsMiddleFree()) {
			switch (Random.Range(1,3)) {
			case 1:
				m_NextChaserHeight = EChaserHeight.Top;
				break;
			case 2:
				m_NextChaserHeight = EChaserHeight.Middle;
				break;
			}
		} else if (IsTopFree() && IsBottomFree()) {
			switch (Random.Range(1,3)) {
			case 1:
				m_NextChaserHeight = EChaserHeight.Top;
				break;
			case 2:
				m_NextChaserHeight = EChaserHeight.Bottom;
				break;
			}
		} else if (IsMiddleFree() && IsBottomFree()) {
			switch (Random.Range(1,3)) {
			case 1:
				m_NextChaserHeight = EChaserHeight.Middle;
				break;
			case 2:
				m_NextChaserHeight = EChaserHeight.Bottom;
				break;
			}
		} else if (IsTopFree()) {
			m_NextChaserHeight = EChaserHeight.Top;
		} else if (IsMiddleFree()) {
			m_NextChaserHeight = EChaserHeight.Middle;
		} else if (IsBottomFree()) {
			m_NextChaserHeight = EChaserHeight.Bottom;
		} else {
			// no height free so skip spawn
			m_SkipNextSpawn = true;
		}
	}
	
	private void SetNextLevelPath() {
		// The height was chosen as free for the allowed sides, so the side picked here always has
		// that place free. If both sides are free, a Left or Right m_Path is kept and any other
		// path tosses a coin. If only one side is free, that side is used. With m_Path Left the
		// chosen height always has its left place free, so the result is Left.
		switch (m_NextChaserHeight) {
		case EChaserHeight.Top:
			if (m_PlaceFreeTopLeft && m_PlaceFreeTopRight) {
				if (m_Path == ELevelPath.Left || m_Path == ELevelPath.Right) {
					m_NextPath = m_Path;
				} else {
					if (Random.Range(1,3) == 1) {
						m_NextPath = ELevelPath.Left;
					} else {
						m_NextPath = ELevelPath.Right;
					}
				}
			} else if (m_PlaceFreeTopLeft) {
				m_NextPath = ELevelPath.Left;
			} else {
				m_NextPath = ELevelPath.Right;
			}
			break;
		case EChaserHeight.Middle:
			if (m_PlaceFreeMiddleLeft && m_PlaceFreeMiddleRight) {
				if (m_Path == ELevelPath.Left || m_Path == ELevelPath.Right) {
					m_NextPath = m_Path;
				} else {
					if (Random.Range(1,3) == 1) {
						m_NextPath = ELevelPath.Left;
					} else {
						m_NextPath = ELevelPath.Right;
					}
				}
			} else if (m_PlaceFreeMiddleLeft) {
				m_NextPath = ELevelPath.Left;
			} else {
				m_NextPath = ELevelPath.Right;
			}
			break;
		case EChaserHeight.Bottom:
			if (m_PlaceFreeBottomLeft && m_PlaceFreeBottomRight) {
				if (m_Path == ELevelPath.Left || m_Path == ELevelPath.Right) {
					m_NextPath = m_Path;
				} else {
					if (Random.Range(1,3) == 1) {
						m_NextPath = ELevelPath.Left;
					} else {
						m_NextPath = ELevelPath.Right;
					}
				}
			} else if (m_PlaceFreeBottomLeft) {
				m_NextPath = ELevelPath.Left;
			} else {
				m_NextPath = ELevelPath.Right;
			}
			break;
		}
	}
	
	private void ShowWarning() {
		// A path other than Left or Right shows no warning.
		switch (m_NextPath) {
		case ELevelPath.Left:
			Game.SideWarningManager.ShowWarning(ESideWarningPosition.Left, m_SpawnTimer);
			break;
		case ELevelPath.Right:
			Game.SideWarningManager.ShowWarning(ESideWarningPosition.Right, m_SpawnTimer);
			break;
		}
	}
	
	// ------------------------------------------
	// Places
	// ------------------------------------------
	
	#region Places
	
	private void ResetTakenPlaces() {
		// All six places start free. Enable calls this, so each phase starts clear.
		m_PlaceFreeTopLeft = true;
		m_PlaceFreeTopRight = true;
		m_PlaceFreeMiddleLeft = true;
		m_PlaceFreeMiddleRight = true;
		m_PlaceFreeBottomLeft = true;
		m_PlaceFreeBottomRight = true;
	}
	
	/// <summary>
	/// Marks one place free again; between Enable calls this is the only way a place is released.
	/// Paths other than Left and Right, and unknown heights, are ignored.
	/// </summary>
	public void FreePlace(ELevelPath path, EChaserHeight height) {
		switch (path) {
		case ELevelPath.Left:
			switch (height) {
			case EChaserHeight.Bottom:
				m_PlaceFreeBottomLeft = true;
				break;
			case EChaserHeight.Middle:
				m_PlaceFreeMiddleLeft = true;
				break;
			case EChaserHeight.Top:
				m_PlaceFreeTopLeft = true;
				break;
			}
			break;
		case ELevelPath.Right:
			switch (height) {
			case EChaserHeight.Bottom:
				m_PlaceFreeBottomRight = true;
				break;
			case EChaserHeight.Middle:
				m_PlaceFreeMiddleRight = true;
				break;
			case EChaserHeight.Top:
				m_PlaceFreeTopRight = true;
				break;
			}
			break;
		}
	}
	
	/// <summary>
	/// Mirror of FreePlace that sets the matching flag to false.
	/// </summary>
	private void TakePlace(ELevelPath path, EChaserHeight height) {
		switch (path) {
		case ELevelPath.Left:
			switch (height) {
			case EChaserHeight.Bottom:
				m_PlaceFreeBottomLeft = false;
				break;
			case EChaserHeight.Middle:
				m_PlaceFreeMiddleLeft = false;
				break;
			case EChaserHeight.Top:
				m_PlaceFreeTopLeft = false;
				break;
			}
			break;
		case ELevelPath.Right:
			switch (height) {
			case EChaserHeight.Bottom:
				m_PlaceFreeBottomRight = false;
				break;
			case EChaserHeight.Middle:
				m_PlaceFreeMiddleRight = false;
				break;
			case EChaserHeight.Top:
				m_PlaceFreeTopRight = false;
				break;
			}
			break;
		}
	}
	
	private bool IsLeftSideFree() {
		if (m_PlaceFreeTopLeft || m_PlaceFreeMiddleLeft || m_PlaceFreeBottomLeft) {
			return true;
		}
		return false;
	}
	
	private bool IsRightSideFree() {
		if (m_PlaceFreeTopRight || m_PlaceFreeMiddleRight || m_PlaceFreeBottomRight) {
			return true;
		}
		return false;
	}
	
	private bool IsTopFree() {
		// With Rand, either side's top place counts. With Left or Right, only that side's place
		// counts. Any other m_Path returns false, and if all three height checks return false
		// every chaser spawn is skipped.
		if (m_Path == ELevelPath.Rand) {
			if (m_PlaceFreeTopLeft || m_PlaceFreeTopRight) {
				return true;
			}
		} else if (m_Path == ELevelPath.Left && m_PlaceFreeTopLeft || m_Path == ELevelPath.Right && m_PlaceFreeTopRight) {
			return true;
		}
		return false;
	}
	
	private bool IsMiddleFree() {
		// Same rule as IsTopFree, applied to the middle places.
		if (m_Path == ELevelPath.Rand) {
			if (m_PlaceFreeMiddleLeft || m_PlaceFreeMiddleRight) {
				return true;
			}
		} else if (m_Path == ELevelPath.Left && m_PlaceFreeMiddleLeft || m_Path == ELevelPath.Right && m_PlaceFreeMiddleRight) {
			return true;
		}
		return false;
	}
	
	private bool IsBottomFree() {
		// Same rule as IsTopFree, applied to the bottom places.
		if (m_Path == ELevelPath.Rand) {
			if (m_PlaceFreeBottomLeft || m_PlaceFreeBottomRight) {
				return true;
			}
		} else if (m_Path == ELevelPath.Left && m_PlaceFreeBottomLeft || m_Path == ELevelPath.Right && m_PlaceFreeBottomRight) {
			return true;
		}
		return false;
	}
	
	#endregion
}
