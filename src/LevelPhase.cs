/*
 * Sequences the gameplay zones of a level. A phase is either a hazard zone, which pulls encounters
 * one by one from the PocketData singleton and hands them to EnemyManager or OrbManager, or an orb
 * field run by OrbManager. Update gates the logic, drains the hazard-zone timer and lets
 * UpdateSubPhase choose between starting the next encounter and switching phase once the current
 * one has ended. SwitchPhase always pre-picks the following phase, so m_Phase and m_NextPhase
 * advance together. CanChangeLevel reports when no encounter or hostile is still running.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPhase : LevelDust
{
	//////////////////////////////////////////////////////
	// VARIABLES
	//////////////////////////////////////////////////////	
	private bool m_Init = true;
	private EZonePhase m_Phase;
	private EZonePhase m_NextPhase;
	private EHazardZonePhase m_SubPhaseHazardZone;
	/// <summary>
	/// Scratch list rebuilt on every GetRandomPhase call; duplicate entries weight the random pick.
	/// </summary>
	private List<EZonePhase> m_PhaseRandomList;
	/// <summary>
	/// Only set for hazard zones; counts down in speed-scaled seconds.
	/// </summary>
	private float m_PhaseTimer;
	//////////////////////////////////////////////////////
	// CONSTRUCTION
	//////////////////////////////////////////////////////
	public LevelPhase() { }
	//////////////////////////////////////////////////////
	// PROPERTIES
	//////////////////////////////////////////////////////
	//////////////////////////////////////////////////////
	// Class Properties
	//////////////////////////////////////////////////////
	public EZonePhase Phase
	{
		get { return m_Phase; }
	}
	public override void Activate() 
	{
		// The list is created on the first activation only and then reused; resetting m_Phase to
		// None makes the next Update start a fresh phase sequence.
		Initialize();
		m_PhaseRandomList.Clear();
		m_Phase = EZonePhase.None;
		m_NextPhase = EZonePhase.None;
		m_SubPhaseHazardZone = EHazardZonePhase.Invalid;
		base.Activate();
	}
	private void Initialize()
	{
		if ( m_Init == true )
		{
			m_PhaseRandomList = new List<EZonePhase>();
			m_Init = false;
		}
	}
	protected override bool Update()
	{
		// In promo mode Level.Update runs from the start; before Activate there is no list to choose from.
		if ( ! base.Update() || m_PhaseRandomList == null )
		{
			return false;
		}
		// Outside promo mode the phase logic waits until the intro, level change, travel boost and
		// tutorial start are all over and the current level is not 0.
		if ( Tuner.PromoMode == false )
		{
			if ( Game.Intro == true )
			{
				return false;
			}
			if ( LevelChange == true )
			{
				return false;
			}
			if ( m_TravelBoost == true )
			{
				return false;
			}
			if ( m_TutorialStart == true )
			{
				return false;
			}
			if ( m_CurrentLevel == 0 )
			{
				return false;
			}
		}
		if ( m_Phase == EZonePhase.None )
		{
			SwitchPhase();
		}
		else 
		{
			// Time drains faster at higher speed: at speed percentage 1.5 each real second removes
			// 1.5 s from the timer.
			if ( m_PhaseTimer > 0.0f )
			{
				float currentSpeed = Game.SpeedManager.SpeedPercentage;
				m_PhaseTimer -= Time.deltaTime * currentSpeed;
			}
			UpdateSubPhase();
		}
		return true;
	}
	protected override void SwitchPhase()
	{		
		// The first switch after activation has no pre-picked phase and draws one; after that the
		// phase drawn on the previous switch is used.
		if ( m_NextPhase == EZonePhase.None )
		{
			m_Phase = GetRandomPhase( EZonePhase.None );
		}
		else
		{
			m_Phase = m_NextPhase;
		}
		m_NextPhase = GetRandomPhase( m_Phase );
		// Only hazard zones get a duration; an orb field ends when OrbManager disables itself.
		switch( m_Phase )
		{
			case EZonePhase.HazardZone:
				m_PhaseTimer = DifficultyData.PhaseTimeHazards;
				break;
		}
		switch( m_Phase )			
		{
			case EZonePhase.HazardZone:
				SetSubPhase( EZonePhase.HazardZone );
				break;
			case EZonePhase.OrbField:
				Game.OrbManager.SetOrbFieldPhase();
				break;					
		}
	}
	private EZonePhase GetRandomPhase( EZonePhase current )
	{
		m_PhaseRandomList.Clear();
		// The choices depend on the m_Phase field at call time, so a call made after m_Phase is
		// updated picks the successor of the new phase.
		switch ( m_Phase )
		{
			case EZonePhase.None:
				m_PhaseRandomList.Add( EZonePhase.HazardZone );
				break;
			case EZonePhase.HazardZone:
				// Three HazardZone entries to one OrbField give a 1 in 4 chance of an orb field
				// when orb zones are allowed; an orb field is always followed by a hazard zone.
				if ( Game.OrbManager.AllowOrbZone == true )
				{
					m_PhaseRandomList.Add( EZonePhase.HazardZone );
					m_PhaseRandomList.Add( EZonePhase.OrbField );
					m_PhaseRandomList.Add( EZonePhase.HazardZone );
					m_PhaseRandomList.Add( EZonePhase.HazardZone );
				}
				else
				{
					m_PhaseRandomList.Add( EZonePhase.HazardZone );
				}
				break;
			case EZonePhase.OrbField:
				m_PhaseRandomList.Add( EZonePhase.HazardZone );
				break;
		}				
		// The int overload of Random.Range excludes its maximum, so index runs from 0 to Count -
		// 1.
		int index = Random.Range( 0, m_PhaseRandomList.Count );
		return m_PhaseRandomList[ index ];
	}
	private void UpdateSubPhase()
	{
		if ( m_Phase == EZonePhase.OrbField )
		{
			if ( Game.OrbManager.IsEnabled == false && m_LevelEndReached == false )
			{
				SwitchPhase();
			}
		}
		else if ( m_Phase == EZonePhase.HazardZone )
		{
			if ( IsEncounter() == false )
			{
				// Once the running encounter has ended, the zone switches only if the timer has
				// expired, the level end is not reached and PocketData has a next pocket;
				// otherwise the next encounter of the current pocket is started.
				if ( m_LevelEndReached == false && m_PhaseTimer <= 0.0f && MonoBehaviourSingletonPersistent<PocketData>.Instance.IsNextPocket() == true )
				{
					SwitchPhase();
				}
				else
				{
					SetSubPhase( EZonePhase.HazardZone );
				}
			}
		}
	}
	private void SetSubPhase( EZonePhase mainPhase )
	{
		if ( mainPhase == EZonePhase.HazardZone )
		{
			if ( Tuner.DebugLevelTime == true )
			{
				return;
			}
			if ( CanChangeEncounter() == false )
			{
				return;
			}
			// Cleared before fetching, so an encounter without a hazard type leaves IsEncounter
			// false and the next Update asks PocketData again.
			m_SubPhaseHazardZone = EHazardZonePhase.Invalid;
			Encounter encounter = MonoBehaviourSingletonPersistent<PocketData>.Instance.GetNextEncounter();
			if ( encounter.GetHazardType() == EHazardZonePhase.Invalid )
			{
				return;
			}
			m_SubPhaseHazardZone = encounter.GetHazardType();			
			ELevelPath hazardPath = encounter.GetPath();			
			ELevelDepth hazardDepth = encounter.GetDepth();
			int hazardLength = encounter.GetHazardLength();
			int hazardCount = encounter.GetHazardCount();
			float hazardSpawnTime = encounter.GetSpawnTime();
			float hazardWaitTime = encounter.GetWaitTime();
			switch ( m_SubPhaseHazardZone )
			{
				case EHazardZonePhase.CarEasy:
				case EHazardZonePhase.CarHard:
				case EHazardZonePhase.CopterEasy:
				case EHazardZonePhase.CopterHard:
				case EHazardZonePhase.Pillar:
				case EHazardZonePhase.RoadBlock:
				case EHazardZonePhase.TrainFront:
				case EHazardZonePhase.TrainBack:
				case EHazardZonePhase.Interceptor1:
				case EHazardZonePhase.Interceptor2:
				case EHazardZonePhase.Interceptor3:
				case EHazardZonePhase.Chaser:
				case EHazardZonePhase.Crate:
					Game.EnemyManager.Enable( m_SubPhaseHazardZone, hazardPath, hazardDepth, hazardLength, hazardCount, hazardSpawnTime, hazardWaitTime );
					break;
				case EHazardZonePhase.Orb:
					// An orb encounter with the Rand path spawns a formation; any other path
					// places a line of orbs on that path, and the spawn time is not passed.
					if ( hazardPath == ELevelPath.Rand  )
					{
						Game.OrbManager.SetHazardFormation( hazardCount, hazardSpawnTime, hazardWaitTime );
					}
					else
					{
						Game.OrbManager.SetHazardOrbLine( hazardPath, hazardCount, hazardWaitTime );
					}					
					break;
			}			
		}
	}
	/// <summary>
	/// True while at least one of the twelve listed enemy types has an active instance; crates and
	/// orbs are not counted.
	/// </summary>
	private bool IsHostiles()
	{
		if ( Game.EnemyManager.ActiveCount( EHazardZonePhase.CarEasy ) == 0 &&
			Game.EnemyManager.ActiveCount( EHazardZonePhase.CarHard ) == 0 &&
			Game.EnemyManager.ActiveCount( EHazardZonePhase.Chaser ) == 0 &&
			Game.EnemyManager.ActiveCount( EHazardZonePhase.CopterEasy ) == 0 &&
			Game.EnemyManager.ActiveCount( EHazardZonePhase.CopterHard ) == 0 &&
			Game.EnemyManager.ActiveCount( EHazardZonePhase.Interceptor1 ) == 0 &&
			Game.EnemyManager.ActiveCount( EHazardZonePhase.Interceptor2 ) == 0 &&
			Game.EnemyManager.ActiveCount( EHazardZonePhase.Interceptor3 ) == 0 &&
			Game.EnemyManager.ActiveCount( EHazardZonePhase.Pillar ) == 0 &&
			Game.EnemyManager.ActiveCount( EHazardZonePhase.RoadBlock ) == 0 &&
			Game.EnemyManager.ActiveCount( EHazardZonePhase.TrainFront ) == 0 &&
			Game.EnemyManager.ActiveCount( EHazardZonePhase.TrainBack ) == 0 )
		{
			return false;
		}		
		return true;
	}

	/// <summary>
	/// Reports whether the manager that received the current sub-phase is still running it; Invalid
	/// and unlisted values give false.
	/// </summary>
	private bool IsEncounter()
	{
		bool result = false;
		switch ( m_SubPhaseHazardZone )
		{
			case EHazardZonePhase.CarEasy:
			case EHazardZonePhase.CarHard:
			case EHazardZonePhase.CopterEasy:
			case EHazardZonePhase.CopterHard:
			case EHazardZonePhase.Pillar:
			case EHazardZonePhase.RoadBlock:
			case EHazardZonePhase.TrainFront:
			case EHazardZonePhase.TrainBack:
			case EHazardZonePhase.Interceptor1:
			case EHazardZonePhase.Interceptor2:
			case EHazardZonePhase.Interceptor3:
			case EHazardZonePhase.Chaser:
			case EHazardZonePhase.Crate:
				result = Game.EnemyManager.IsEnabled( m_SubPhaseHazardZone );
				break;
			case EHazardZonePhase.Orb:
				result = Game.OrbManager.IsEnabled;
				break;
		}
		return result;
	}

	protected override void StopEncounter()
	{
		switch ( m_SubPhaseHazardZone )
		{
			case EHazardZonePhase.CarEasy:
			case EHazardZonePhase.CarHard:
			case EHazardZonePhase.CopterEasy:
			case EHazardZonePhase.CopterHard:
			case EHazardZonePhase.Pillar:
			case EHazardZonePhase.RoadBlock:
			case EHazardZonePhase.TrainFront:
			case EHazardZonePhase.TrainBack:
			case EHazardZonePhase.Interceptor1:
			case EHazardZonePhase.Interceptor2:
			case EHazardZonePhase.Interceptor3:
			case EHazardZonePhase.Chaser:
				Game.EnemyManager.SetActive( m_SubPhaseHazardZone, false );
				break;
			case EHazardZonePhase.Orb:
				Game.OrbManager.IsEnabled = false;
				break;
		}
	}


	/// <summary>
	/// In promo mode encounters may always change; otherwise not while close to a level mark or
	/// after the level end.
	/// </summary>
	private bool CanChangeEncounter()
	{
		if ( Tuner.PromoMode == false )
		{
			if ( CloseToLevelMark() == true )
			{
				return false;
			}
			if ( m_LevelEndReached == true )
			{
				return false;
			}
		}
		return true;
	}
	protected override bool CanChangeLevel()
	{
		if ( Tuner.PromoMode == false )
		{
			// Outside promo mode the debug level timer allows a change at once, while a travel
			// boost or any active hostile blocks it.
			if ( Tuner.DebugLevelTime == true )
			{
				return true;
			}
			if ( m_TravelBoost == true )
			{
				return false;
			}
			if ( IsHostiles() == true )
			{
				return false;
			}
		}
		
		// Because && binds tighter than ||, a change is allowed when the orb field has finished or
		// when the hazard zone has no running encounter.
		if ( m_Phase == EZonePhase.OrbField && Game.OrbManager.IsEnabled == false ||
			m_Phase == EZonePhase.HazardZone && IsEncounter() == false )
		{
			return true;						
		}
		return false;		
	}
		
}
