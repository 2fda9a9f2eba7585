/*
 * Drives the scene's "SpaceDust" particle system as a speed cue. SwitchDustMode picks a mode,
 * UpdateStartColor sets the start color for it, and UpdateParticles scales size, speed, lifetime,
 * emission and stretch from the mode and the current speed percentage, then recolors the live
 * particles. The baseline speed and lifetime are read once in Start, so every mode is derived from
 * those values and not from the previous mode's. Update keeps the particle system's play state in
 * step with Game.Paused.
 */
using UnityEngine;

public class LevelDust : LevelSpeed
{
	//////////////////////////////////////////////////////
	// VARIABLES
	//////////////////////////////////////////////////////	
	private ParticleSystem m_SceneDustSystem;
	private ParticleSystemRenderer m_SceneDustRenderer;
	/// <summary>
	/// Reusable buffer for GetParticles; at most 1000 live particles are read back and recolored
	/// per mode switch.
	/// </summary>
	private ParticleSystem.Particle[] m_SceneDustParticles = null;
	private float m_DefaultSpeed;
	private float m_DefaultLifeTime;
	/// <summary>
	/// These sizes and multipliers stay 0 until SetParticleAttributes is called, so a mode applied
	/// before then gives zero-sized or motionless warp dust.
	/// </summary>
	private float m_NormalDustSize;
	private float m_WarpDustSize;
	private float m_WarpSpeedMultiplier;
	private float m_OverdriveSpeedMultiplier;
	//////////////////////////////////////////////////////
	// CONSTRUCTION
	//////////////////////////////////////////////////////
	public LevelDust() { }
	//////////////////////////////////////////////////////
	// PROPERTIES
	//////////////////////////////////////////////////////
	//////////////////////////////////////////////////////
	// Class Properties
	//////////////////////////////////////////////////////
	public ELevelDustMode DustMode
	{
		get { return m_DustMode; }
	}

	protected override void Start()
	{		
		GameObject go = GameObject.Find( "SpaceDust" );		
		m_SceneDustSystem = go.GetComponent<ParticleSystem>();
		m_SceneDustRenderer = (ParticleSystemRenderer)m_SceneDustSystem.renderer;
		m_SceneDustParticles = new ParticleSystem.Particle[ 1000 ];
		// Captured before the first SwitchDustMode, which overwrites startSpeed and startLifetime
		// on the system.
		m_DefaultSpeed = m_SceneDustSystem.startSpeed;
		m_DefaultLifeTime = m_SceneDustSystem.startLifetime;
		if ( Game.Intro )
		{
			SwitchDustMode( ELevelDustMode.BlackWarp );
		}
		else
		{
			SwitchDustMode( ELevelDustMode.Normal );
		}		
		base.Start ();
	}

	protected override bool Update()
	{
		if ( Game.Paused )
		{
			if ( m_SceneDustSystem.isPlaying )
				m_SceneDustSystem.Pause();
		}
		else
		{
			if ( m_SceneDustSystem.isPaused )
				m_SceneDustSystem.Play();
		}
				
		return base.Update();
	}
	public void SetParticleAttributes( float normalSize, float warpSize, float warpSpeedMultiplier, float overdriveSpeedMultiplier )
	{
		m_NormalDustSize = normalSize;
		m_WarpDustSize = warpSize;
		m_WarpSpeedMultiplier = warpSpeedMultiplier;
		m_OverdriveSpeedMultiplier = overdriveSpeedMultiplier;
	}

	public void FreezeDustParticles()
	{
		m_SceneDustSystem.Pause();
	}

	protected override void UnfreezeDustParticles()
	{
		m_SceneDustSystem.Play();
	}

	public override void SwitchDustMode( ELevelDustMode mode )
	{
		// While the player is overcharged only Overdrive is accepted; a request for Normal while
		// in BlackWarp at extreme speed is also ignored, so the warp look persists.
		if ( Game.PlayerManager.OverCharge == true && mode != ELevelDustMode.Overdrive )
		{
			return;
		}
		if ( mode == ELevelDustMode.Normal && m_DustMode == ELevelDustMode.BlackWarp && m_ExtremeSpeed == true )
		{
			return;
		}
		m_DustMode = mode;
		UpdateStartColor();
		UpdateParticles();
	}
	private void UpdateStartColor()
	{	
		// Only RGB is replaced; the alpha of the system's current start color is kept.
		Color newColor = m_SceneDustSystem.startColor;
		if ( m_DustMode == ELevelDustMode.Normal || m_DustMode == ELevelDustMode.GameOver )
		{
			newColor.r = 0.0f;
			newColor.g = 0.0f;
			newColor.b = 0.0f;
		}
		else if ( m_DustMode == ELevelDustMode.BlackWarp )
		{
			newColor.r = 0.0f;
			newColor.g = 0.0f;
			newColor.b = 0.0f;
		}
		else if ( m_DustMode == ELevelDustMode.WhiteWarp || m_DustMode == ELevelDustMode.Overdrive )
		{
			newColor.r = 1.0f;
			newColor.g = 1.0f;
			newColor.b = 1.0f;
		}
		m_SceneDustSystem.startColor = newColor;
	}
	private void UpdateParticles()
	{
		float newSize = 0.0f;
		float newSpeed = 0.0f;
		float newLifeTime = 0.0f;
		float newLengthScale = 0.0f;
		float speedMultiplier = 1.0f;
		if ( Game.Intro == false )
		{
			speedMultiplier = Game.SpeedManager.SpeedPercentage;
		}
		int nrParticles = m_SceneDustSystem.GetParticles( m_SceneDustParticles );
		switch ( m_DustMode )
		{
			case ELevelDustMode.Normal:
				newSize = m_NormalDustSize;
				// Speed and lifetime scale inversely, so the distance a particle travels stays
				// fixed: with default speed 10, lifetime 5 and speed percentage 2, particles move
				// at 20 for 2.5 s and still cover 50 units.
				newSpeed = speedMultiplier * m_DefaultSpeed;
				newLifeTime = m_DefaultLifeTime / speedMultiplier;
				newLengthScale = 1.0f;
				m_SceneDustRenderer.renderMode = ParticleSystemRenderMode.Billboard;
				break;
			case ELevelDustMode.BlackWarp:
			case ELevelDustMode.WhiteWarp:
				if ( Game.Intro == true )
				{
					// During the intro the warp lifetime is a fixed 4 s, whatever the multipliers.
					newLifeTime = 4.0f;
				}
				else
				{
					newLifeTime = m_DefaultLifeTime / ( m_WarpSpeedMultiplier * speedMultiplier );
				}
				newSize = m_WarpDustSize;
				newSpeed = m_WarpSpeedMultiplier * speedMultiplier * m_DefaultSpeed;
				newLengthScale = 100.0f;
				m_SceneDustRenderer.renderMode = ParticleSystemRenderMode.Stretch;
				if ( m_DustMode == ELevelDustMode.WhiteWarp )
				{
					// White warp makes dust 1.5 times larger and 10% slower without changing
					// lifetime, so it covers 90% of the black-warp distance.
					newSize *= 1.5f;
					newSpeed *= 0.9f;
				}
				break;	
			case ELevelDustMode.Overdrive:
				newLifeTime = m_DefaultLifeTime / ( m_OverdriveSpeedMultiplier * speedMultiplier );
				newSize = m_WarpDustSize * 1.5f;
				newSpeed = m_OverdriveSpeedMultiplier * speedMultiplier * m_DefaultSpeed;
				newLengthScale = 100.0f;
				m_SceneDustRenderer.renderMode = ParticleSystemRenderMode.Stretch;
				break;
			case ELevelDustMode.GameOver:
				newSize = m_NormalDustSize;
				// Game over slows dust to a fifth of the default speed and ignores the speed
				// percentage.
				newSpeed = m_DefaultSpeed / 5.0f;
				newLifeTime = m_DefaultLifeTime / speedMultiplier;
				newLengthScale = 1.0f;
				m_SceneDustRenderer.renderMode = ParticleSystemRenderMode.Billboard;
				break;
		}
		// These start values only affect particles emitted from now on; particles already alive
		// keep their size and speed and only get the new color below.
		m_SceneDustSystem.startSize = newSize;
		m_SceneDustSystem.startSpeed = newSpeed;
		m_SceneDustSystem.startLifetime = newLifeTime;
		float speedPercent = 1.0f;
		if ( Game.Intro == false )
		{
			speedPercent = Game.SpeedManager.SpeedPercentage;
		}
		// Emission rises with speed, e.g. 45 particles per second at speed percentage 1.5; during
		// the intro the rate stays at 30.
		m_SceneDustSystem.emissionRate = 30.0f * speedPercent; 
		m_SceneDustRenderer.lengthScale = newLengthScale;
		if ( nrParticles > 0 )
		{
			for ( int i = 0 ; i < nrParticles ; ++i )
			{
				m_SceneDustParticles[ i ].color = m_SceneDustSystem.startColor;
			}
			m_SceneDustSystem.SetParticles( m_SceneDustParticles, nrParticles );
		}
	}
}
