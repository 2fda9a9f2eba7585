/*
 * Spawns orbs in two level phases and tracks every orb it activates. Callers configure a run with
 * SetOrbFieldPhase, SetHazardFormation or SetHazardOrbLine. Update counts the spawn timer down,
 * scaled by game speed, and calls GenerateFormation, which places one orb per occupied lane of
 * each formation line. Orbs leave through RemoveActiveOrb, which disables the manager once nothing
 * is active or pending. ReturnAll resets all state and returns every active orb.
 */
using UnityEngine;

using System.Collections.Generic;

public class OrbManager : MonoBehaviour
{
	#region Public Properties and Methods

	public int ActiveCount
	{
		get { return m_ActiveOrbs.Count; }
	}

	public List<Orb> ActiveOrbs
	{
		get { return m_ActiveOrbs; }
	}

	public bool IsEnabled
	{
		get { return m_Enabled; }

		set { m_Enabled = value; }
	}

	public bool AllowOrbZone
	{
		get { return m_AllowOrbZone; }

		set { m_AllowOrbZone = value; }
	}

	#endregion

	//---------------------------------------------------------------------

	#region MonoBehaviour Methods

	private void Start()
	{
		m_ActiveOrbs = new List<Orb>();
		m_TempColors = new List<EOrbColor>();
		Reset();
	}

	private void Update()
	{
		// Promo mode skips the game checks and the player check, but still requires m_Enabled.
		if (!Tuner.PromoMode)
		{
			if (!CanUpdate())
				return;

			if (!Game.PlayerManager.Player)
				return;
		}

		if (!m_Enabled)
			return;

		// Countdowns are scaled by speed. If speedMult is 0.5, a 2.5 s formation gap takes 5 s of
		// real time.
		float speedMult = Game.SpeedManager.SpeedPercentage;

		if (Game.Level.Phase == EZonePhase.HazardZone)
		{
			// In the hazard zone, formations spawn while any remain. The wait timer only runs
			// after the last one, and then disables the manager. A wait of 0 disables on the next
			// frame that gets here.
			if (m_WaitToGenerate)
			{
				m_SpawnTimer -= Time.deltaTime * speedMult;

				if (m_SpawnTimer <= 0f)
				{
					GenerateFormation();

					if (m_FormationCount > 0)
					{
						SetTimer();
					}
					else
					{
						m_WaitToGenerate = false;
					}
				}
			}
			else if (m_HazardOrbsWaitTime >= 0f)
			{
				m_HazardOrbsWaitTime -= Time.deltaTime * speedMult;

				if (m_HazardOrbsWaitTime <= 0f)
				{
					m_Enabled = false;
				}
			}
		}
		else if (Game.Level.Phase == EZonePhase.OrbField)
		{
			// The orb field uses the timer, not m_WaitToGenerate, as its gate. After the last
			// formation the timer is not reset, so it stays at or below zero and spawning stops.
			if (m_SpawnTimer > 0f)
			{
				m_SpawnTimer -= Time.deltaTime * speedMult;

				if (m_SpawnTimer <= 0f)
				{
					GenerateFormation();

					if (m_FormationCount > 0)
					{
						SetTimer();
					}
					else
					{
						m_WaitToGenerate = false;
					}
				}
			}
		}
	}

	#endregion

	//---------------------------------------------------------------------

	#region Public Properties and Methods

	public void RemoveActiveOrb(Orb orb)
	{
		for (int i = 0; i < m_ActiveOrbs.Count; i++)
		{
			if (m_ActiveOrbs[i] == orb)
			{
				m_ActiveOrbs.RemoveAt(i);
				break;
			}
		}

		// Disables once the last orb is gone and no formation is pending or counted.
		if (ActiveCount == 0 && !m_WaitToGenerate && m_FormationCount <= 0)
		{
			m_Enabled = false;
		}
	}

	public void ReturnAll()
	{
		Reset();

		// The null check covers a call before Start has run. The loop ends only once each
		// ReturnObject removes m_ActiveOrbs[0] from the list.
		if (m_ActiveOrbs != null)
		{
			while (m_ActiveOrbs.Count > 0)
			{
				m_ActiveOrbs[0].ReturnObject();
			}
		}
	}

	public void SetOrbFieldPhase()
	{
		m_Enabled = true;
		m_FormationCount = DifficultyData.OrbFieldFormationCount;
		// The first formation appears after 1 s, and the orb zone is turned off.
		m_SpawnTimer = ORBS_SPAWN_TIME;
		m_WaitToGenerate = true;
		m_AllowOrbZone = false;
	}

	public void SetHazardFormation(int count, float spawnTime, float waitTime)
	{
		m_Enabled = true;
		m_FormationCount = count;
		m_SpawnTimer = spawnTime;
		m_HazardOrbsWaitTime = waitTime;
		m_WaitToGenerate = true;
	}

	public void SetHazardOrbLine(ELevelPath path, int count, float waitTime)
	{
		m_Enabled = true;
		// Places a single line at once with no further formations. The wait time then disables the
		// manager.
		m_WaitToGenerate = false;
		m_FormationCount = 0;
		m_HazardOrbsWaitTime = waitTime;
		GenerateOrbLine(path, count);
	}

	public void GenerateOrbLine(ELevelPath path, int count)
	{
		for (int j = 0; j < count; j++)
		{
			// All orbs are blue and on one path, with j as each orb's line index.
			GenerateOrb(EOrbColor.Blue, path, j);
		}
	}

	#endregion

	//---------------------------------------------------------------------

	#region Private Properties and Methods

	private void SetTimer()
	{
		m_SpawnTimer = FORMATION_TIME;
	}

	private void Reset()
	{
		m_SpawnTimer = 0f;
		m_HazardOrbsWaitTime = 0f;
		m_FormationCount = 0;
		m_Enabled = false;
		m_WaitToGenerate = false;
		m_AllowOrbZone = false;
	}

	private void GenerateFormation()
	{
		m_TempColors.Clear();

		int distance = Game.Level.TraveledDistance;
		OrbFormation formation = MonoBehaviourSingletonPersistent<OrbFormationData>.Instance.GetNextSingleColorFormation();

		// Blue is always possible. Green and red join once traveled distance reaches their
		// first-encounter thresholds, and the color is then picked uniformly: with all three
		// available, each has a 1/3 chance.
		m_TempColors.Add(EOrbColor.Blue);

		if (distance >= DifficultyData.FirstEncounterOrb(EOrbColor.Green))
			m_TempColors.Add(EOrbColor.Green);

		if (distance >= DifficultyData.FirstEncounterOrb(EOrbColor.Red))
			m_TempColors.Add(EOrbColor.Red);

		EOrbColor color = m_TempColors[Random.Range(0, m_TempColors.Count)];

		var lineCnt = 0;
		while (formation.IsLinesAvailable())
		{
			OrbLine line = formation.GetNextLine();

			if (line.LeftOccupied)
			{
				GenerateOrb(color, ELevelPath.Left, lineCnt);
			}

			if (line.CenterOccupied)
			{
				GenerateOrb(color, ELevelPath.Middle, lineCnt);
			}

			if (line.RightOccupied)
			{
				GenerateOrb(color, ELevelPath.Right, lineCnt);
			}

			// The counter advances even for empty lines, so line indices keep the formation's
			// spacing.
			lineCnt++;
		}

		m_FormationCount--;
	}

	private void GenerateOrb(EOrbColor color, ELevelPath path, int lineIndex)
	{
		Orb orb = Game.PrefabPickups.GetOrb(color);

		// A null orb from the pool is skipped and not tracked.
		if (orb)
		{
			orb.SetPathAndDepth(path, ELevelDepth.MiddleLayer);
			orb.SetLineIndex(lineIndex);
			orb.SetAsTarget(false);
			// Only z is set, to the camera's z; the lane comes from the path set above.
			orb.transform.position = Vector3.zero;
			orb.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
			orb.Activate();
			PlayerScript player = Game.PlayerManager.Player;

			// New orbs match the player's current magnet state.
			if (player != null && player.MagnetActive)
				orb.SetMagnetized(Game.PlayerManager.Player.gameObject);
			else
				orb.RemoveMagnetized();

			m_ActiveOrbs.Add(orb);
		}
	}

	/// <summary>
	/// Blocks spawning while entering or exiting, when paused, on game over, during intro, during a
	/// level change and during a travel boost.
	/// </summary>
	private bool CanUpdate()
	{
		if (Game.Entering || Game.Exiting)
			return false;

		if (Game.Paused || Game.IsGameOver() || Game.Intro)
			return false;

		var level = Game.Level;
		if (level.LevelChange || level.TravelBoost)
			return false;

		return true;
	}

	private List<Orb> m_ActiveOrbs;

	private List<EOrbColor> m_TempColors;

	/// <summary>
	/// Counts down to the next formation; set to FORMATION_TIME after each one while more remain.
	/// </summary>
	private float m_SpawnTimer;

	private float m_HazardOrbsWaitTime;

	/// <summary>
	/// Formations still to spawn; GenerateFormation decrements it once per formation.
	/// </summary>
	private int m_FormationCount;

	private bool m_Enabled;

	private bool m_WaitToGenerate;

	private bool m_AllowOrbZone;

	private const float ORBS_SPAWN_TIME = 1f;

	private const float FORMATION_TIME = 2.5f;

	#endregion
}
