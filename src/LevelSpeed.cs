/*
 * Ramps the level speed between two values over a set time for intro and tutorial breaks, level
 * changes, promo speed changes and warps. Each Set... method fills in the start and goal speeds,
 * the duration and the ramp type, then raises m_LevelSpeedChanging. Update then interpolates the
 * speed each frame, adds a curve-based modifier, passes the sum to SpeedManager and runs the
 * type's end actions once the timer reaches the duration. The normal, cheat and travel-boost
 * setters also switch the dust mode, camera panning and hazards.
 */
using UnityEngine;

public class LevelSpeed : Level
{
	//////////////////////////////////////////////////////
	// VARIABLES
	//////////////////////////////////////////////////////	
	private const float WARP_STOP_EFFECT_TIME_MARGIN = 0.5f;
	/// <summary>
	/// Seconds of extra wait after a warp ramp finishes before the level start is marked as
	/// reached.
	/// </summary>
	private const float AFTER_WARP_PAUSE_TIME = 1.0f;
	private Vector3 m_LevelChangeSpeedStart;
	private Vector3 m_LevelChangeSpeedGoal;
	private Vector3 m_LevelSpeedChangeVector;
	private Vector3 m_WarpDistanceStart;
	private Vector3 m_WarpDistanceGoal;
	private Vector3 m_WarpDistanceVector;
	private float m_WarpPauseTime;
	/// <summary>
	/// Lets the warp stop particle effect fire only once per warp.
	/// </summary>
	private bool m_ShowWarpStopEffect;
	//////////////////////////////////////////////////////
	// CONSTRUCTION
	//////////////////////////////////////////////////////
	public LevelSpeed() { }
	//////////////////////////////////////////////////////
	// INIT
	//////////////////////////////////////////////////////
	protected override void Start()
	{		
		m_LevelSpeedChanging = false;
		base.Start();
	}
	//////////////////////////////////////////////////////
	// LOGIC
	//////////////////////////////////////////////////////
	protected override bool Update()
	{
		if ( ! base.Update() )
		{
			return false;
		}
		// level speed change
		if ( m_Active == true && m_LevelSpeedChanging == true )
		{
			if ( m_LevelSpeedTimer < m_LevelSpeedTime )
			{
				m_LevelSpeedTimer += Time.deltaTime;
				// Clamping makes the timer equal the duration exactly, so the end-of-ramp block
				// below runs in exactly one frame; the next frame falls into the else branch.
				if ( m_LevelSpeedTimer > m_LevelSpeedTime )
				{
					m_LevelSpeedTimer = m_LevelSpeedTime;
				}
				float changeValue = m_LevelSpeedTimer / m_LevelSpeedTime;				
				float newSpeed = 0.0f;
				// Only z carries the speed; the vectors exist to reuse Vector3.Lerp, with
				// changeValue running from 0 to 1.
				m_LevelSpeedChangeVector = Vector3.Lerp( m_LevelChangeSpeedStart, m_LevelChangeSpeedGoal, changeValue );
				newSpeed = m_LevelSpeedChangeVector.z;
				float speedModifier = 0.0f;
				switch ( m_LevelSpeedType )
				{
					case ELevelSpeedType.NextLevel:						
						// The curves are evaluated in seconds since the ramp began, not in the 0
						// to 1 fraction.
						speedModifier = Game.LevelEndSpeedCurve.Evaluate( m_LevelSpeedTimer );
						break;
					case ELevelSpeedType.Warp:
						speedModifier = Game.LevelWarpSpeedCurve.Evaluate( m_LevelSpeedTimer );
						UpdateWarpColors();
						if ( m_ShowWarpStopEffect == true )
						{
							// With the 0.5 s margin and a 5 s warp, the stop effect starts once
							// the timer reaches 4.5 s.
							if ( m_LevelSpeedTimer >= m_LevelSpeedTime - WARP_STOP_EFFECT_TIME_MARGIN )
							{
								Game.ParticleManager.PlayWarpStop();
								m_ShowWarpStopEffect = false;
							}
						}
						break;
				}
				if ( m_LevelSpeedType == ELevelSpeedType.Warp )
				{
					// During a warp the travelled distance is interpolated in step with time, so
					// it reaches m_DistanceTarget as the ramp ends.
					m_WarpDistanceVector = Vector3.Lerp( m_WarpDistanceStart, m_WarpDistanceGoal, changeValue );	
					m_DistanceValue = m_WarpDistanceVector.z;
					m_DistanceRounded = Mathf.RoundToInt( m_DistanceValue );
				}
				newSpeed += speedModifier;				
				Game.SpeedManager.SetLevelSpeed( newSpeed );
				if ( m_LevelSpeedTimer == m_LevelSpeedTime )
				{
					switch ( m_LevelSpeedType )
					{
						case ELevelSpeedType.Warp:
							SetAfterWarpSpeed();
							SetAfterWarpColors();
							Game.CameraShake.SetWarpStopShake();
							Game.SoundManager.PlayWarpStop();
							break;
						case ELevelSpeedType.PromoSpeed:
							CalculateSpeed( false );
							break;
					}
				}
			}
			else
			{
				// Runs once the ramp is complete; every type except Warp ends the change on its
				// first frame here, while Warp first waits out m_WarpPauseTime.
				switch ( m_LevelSpeedType )
				{
					case ELevelSpeedType.IntroBreak:						
						m_LevelSpeedChanging = false;
						if ( SaveManager.IsTutorial() == false )
						{
							SetLevelStartReached();
						}
						break;
					case ELevelSpeedType.TutorialBreak:
						m_LevelSpeedChanging = false;						
						SetLevelStartReached();
						break;
					case ELevelSpeedType.NextLevel:						
						m_LevelSpeedChanging = false;
						m_LevelReward = false;
						// With false, only the base class handling runs and no new ramp is set.
						SetLevelChangeBoost( false );
					    break;
					case ELevelSpeedType.Warp:						
						m_WarpPauseTime -= Time.deltaTime;
						if ( m_WarpPauseTime <= 0.0f )
						{
							m_LevelSpeedChanging = false;
							SetLevelStartReached();
						}
						break;
					case ELevelSpeedType.PromoSpeed:
						m_LevelSpeedChanging = false;												
						break;
				}
			}
		}
		return true;
	}
	//////////////////////////////////////////////////////
	// Level speed
	//////////////////////////////////////////////////////
	protected override void SetIntroBreakSpeed()
	{
		m_LevelChangeSpeedStart = Vector3.zero;
		m_LevelChangeSpeedStart.z = Game.SpeedManager.CurrentLevelSpeed;
		m_LevelChangeSpeedGoal = Vector3.zero;
		m_LevelChangeSpeedGoal.z = DifficultyData.LevelSpeedDefault;
		if ( SaveManager.IsTutorial() == true )
		{
			m_LevelChangeSpeedGoal.z = Game.SpeedManager.GetTutorialSpeed();
		}
		m_LevelSpeedTime = LEVEL_INTRO_TIME_BACK_PAUSE;
		m_LevelSpeedTimer = 0.0f;
		m_LevelSpeedChanging = true;
		m_LevelSpeedType = ELevelSpeedType.IntroBreak;
	}
	public override void SetTutorialBreakSpeed()
	{
		m_LevelChangeSpeedStart = Vector3.zero;
		m_LevelChangeSpeedStart.z = Game.SpeedManager.CurrentLevelSpeed;
		m_LevelChangeSpeedGoal = Vector3.zero;
		m_LevelChangeSpeedGoal.z = DifficultyData.LevelSpeedDefault;
		m_LevelSpeedTime = LEVEL_TUTORIAL_BREAK_TIME;
		m_LevelSpeedTimer = 0.0f;
		m_LevelSpeedChanging = true;
		m_LevelSpeedType = ELevelSpeedType.TutorialBreak;
	}
	protected override void SetLevelChangeBoost( bool enable )
	{
		base.SetLevelChangeBoost( enable );
		if ( enable == true )
		{
			// The target is the speed SpeedManager computes for the following level, reached over
			// LEVEL_SPEED_CHANGE_TIME.
			int nextLevel = m_CurrentLevel + 1;
			float newSpeed = Game.SpeedManager.CalculateLevelSpeed( nextLevel );
			m_LevelChangeSpeedStart = Vector3.zero;
			m_LevelChangeSpeedStart.z = Game.SpeedManager.CurrentLevelSpeed;
			m_LevelChangeSpeedGoal = Vector3.zero;
			m_LevelChangeSpeedGoal.z = newSpeed;
			m_LevelSpeedTime = LEVEL_SPEED_CHANGE_TIME;
			m_LevelSpeedTimer = 0.0f;
			m_LevelSpeedChanging = true;
			m_LevelSpeedType = ELevelSpeedType.NextLevel;
			Game.BackgroundEffect.Hide = true;
		}
	}
	protected override void SetPromoSpeedChange()
	{
		// Promo mode ramps toward the speed of the current level, not the next one.
		int nextLevel = m_CurrentLevel;
		float newSpeed = Game.SpeedManager.CalculateLevelSpeed( nextLevel );
		m_LevelChangeSpeedStart = Vector3.zero;
		m_LevelChangeSpeedStart.z = Game.SpeedManager.CurrentLevelSpeed;
		m_LevelChangeSpeedGoal = Vector3.zero;
		m_LevelChangeSpeedGoal.z = newSpeed;
		m_LevelSpeedTime = PROMO_SPEED_CHANGE_TIME;
		m_LevelSpeedTimer = 0.0f;
		m_LevelSpeedChanging = true;
		m_LevelSpeedType = ELevelSpeedType.PromoSpeed;
	}
	public override bool SetWarp( int nextLevel )
	{
		if ( base.SetWarp( nextLevel ) == true )
		{
			m_LevelChangeSpeedStart = Vector3.zero;
			m_LevelChangeSpeedStart.z = Game.SpeedManager.CurrentLevelSpeed;
			m_LevelChangeSpeedGoal = Vector3.zero;
			// Start and goal are equal, so the base speed stays flat and the warp's change of
			// speed comes only from LevelWarpSpeedCurve.
			m_LevelChangeSpeedGoal.z = Game.SpeedManager.CurrentLevelSpeed;
			// The ramp lasts one second per level skipped, capped at 5: a warp from level 3 to 10
			// takes 5 s. A skip of zero or fewer levels gives a duration of 0 or less, so Update
			// goes straight to the after-warp pause.
			int levels = ( m_WarpLevel - m_PreviousLevel );
			if ( levels > 5 ) // limit warp effect to max 5 levels
			{
				levels = 5;
			}
			m_LevelSpeedTimer = 0.0f;
			m_LevelSpeedTime = levels;
			m_WarpPauseTime = AFTER_WARP_PAUSE_TIME;
			m_LevelSpeedChanging = true;
			m_ShowWarpStopEffect = true;
			m_LevelSpeedType = ELevelSpeedType.Warp;
			m_WarpDistanceStart = Vector3.zero;
			m_WarpDistanceStart.z = m_DistanceValue;
			m_WarpDistanceGoal = Vector3.zero;
			m_WarpDistanceGoal.z = m_DistanceTarget;
			return true;
		}
		return false;
	}	
	public override void SetLevelSpeed( bool gameOver )
	{
		if ( gameOver == true )
		{
			m_TravelBoost = false;
			Game.SpeedManager.SetGameOverSpeed();
		}
		else
		{
			SetNormalSpeed();
		}
	}

	public override void SetNormalSpeed()
	{
		// Dust follows m_ExtremeSpeed, black warp when extreme and normal otherwise;
		// SwitchDustMode may still refuse the change.
		CalculateSpeed( false );
		m_TravelBoost = false;
		m_CheatBoost = false;
		if ( m_ExtremeSpeed == true )
		{
			SwitchDustMode( ELevelDustMode.BlackWarp );
		}
		else
		{
			SwitchDustMode( ELevelDustMode.Normal );
		}
		Game.SceneCameraScript.ResetPanning();
		Game.PlayerManager.Player.DisableInvulnerability();
	}
	public override void SetCheatBoost()
	{
		// Resets to normal speed first, then layers the boost on top: hyperdrive, boost speed,
		// black warp dust, camera pan-out, hazards off and a move to the next PocketData pocket.
		SetNormalSpeed();
		Game.PlayerManager.Player.SetHyperDrive();
		Game.SpeedManager.SetBoostSpeed();
		m_TravelBoost = true;
		m_CheatBoost = true;
		SwitchDustMode( ELevelDustMode.BlackWarp );					
		Game.SceneCameraScript.PanOutLevelChange();
		DisableHazards();
		MonoBehaviourSingletonPersistent<PocketData>.Instance.MoveToNextPocket();
	}
	public override void SetSpeedBoost( int distance )
	{
		SetNormalSpeed();
		Game.PlayerManager.Player.SetHyperDrive();
		Game.SpeedManager.SetBoostSpeed();
		// The target distance is the rounded current distance plus distance, e.g. 120 + 50 = 170.
		m_TravelBoostDistance = m_DistanceRounded + distance;
		m_TravelBoost = true;
		// Unlike SetCheatBoost, this clears m_CheatBoost and plays the afterburn sound.
		m_CheatBoost = false;
		SwitchDustMode( ELevelDustMode.BlackWarp );						
		Game.SceneCameraScript.PanOutLevelChange();
		DisableHazards();
		MonoBehaviourSingletonPersistent<PocketData>.Instance.MoveToNextPocket();
		Game.SoundManager.PlayAfterburnPlayer( true );
	}
}
