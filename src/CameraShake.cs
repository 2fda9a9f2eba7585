/*
 * Shakes the scene object through iTween, and also the background for the two Kaiku kinds, then
 * returns both to the origin once the shake time runs out. The public Set methods call
 * SetShakeType, which checks the active m_ShakeType to decide whether the new kind may replace it.
 * ActivateShake then picks the magnitude and duration, starts the tween and records the kind.
 * Update counts m_ShakeTimer down. LateUpdate resets positions and clears the kind when the timer
 * reaches zero, then lets UpdateAutoShake start short random shakes while the level changes speed
 * or runs at extreme speed.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	[SerializeField]
	private GameObject parentBackground;
	[SerializeField]
	private GameObject parentScene;

	//Transforms
	private Transform m_TransformBackground;
	private Transform m_TransformScene;

	/// <summary>
	/// Seconds left in the current shake, set to the tween length when a shake starts; zero or
	/// below means idle and lets LateUpdate reset positions.
	/// </summary>
	private float m_ShakeTimer;
	private Vector3 m_ShakeVector;
	/// <summary>
	/// Train amount from SetTrainShake, kept until ActivateShake multiplies it by
	/// TRAIN_SHAKE_MAGNITUDE.
	/// </summary>
	private float m_TrainShakePercentage;
	/// <summary>
	/// Ratio of volume to maxVolume from SetKaikuDefaultShake, scaling the Kaiku noise magnitude;
	/// for example, 5 of 10 gives 0.5 and a 0.125 shake.
	/// </summary>
	private float m_ShakeMultiplier;
	/// <summary>
	/// Shoot magnitude, fixed once in Start from the ship's weapon level.
	/// </summary>
	private float m_PlayerShootShakeMagnitude;

	private bool m_ActivateShake;
	/// <summary>
	/// Kind of public shake in progress, or Invalid when there is none; auto shakes leave it
	/// Invalid, so any public shake can replace them.
	/// </summary>
	private EShakeType m_ShakeType;


	private static float INTRO_KAIKU_YELL_SHAKE_TIME = 4.0f;
	private static float INTRO_KAIKU_NOISE_SHAKE_TIME = 2.5f;
	private static float EXTREME_SPEED_SHAKE_TIME_MIN = 0.1f;
	private static float EXTREME_SPEED_SHAKE_TIME_MAX = 0.5f;
	private static float TRAIN_SHAKE_TIME = 0.15f;
	private static float LEVEL_CHANGE_SHAKE_TIME_MIN = 0.05f;
	private static float LEVEL_CHANGE_SHAKE_TIME_MAX = 0.15f;
	private static float LEVEL_WARP_SHAKE_TIME_MIN = 0.05f;
	private static float LEVEL_WARP_SHAKE_TIME_MAX = 0.1f;
	private static float LEVEL_WARP_STOP_SHAKE_TIME = 2.0f;
	private static float PLAYER_BOMB_SHAKE_TIME = 2.0f;
	private static float PLAYER_SHOOT_SHAKE_TIME = 0.1f;
	private static float PLAYER_EXPLOSION_SHAKE_TIME = 2.0f;
	private static float EXPLOSION_SHAKE_TIME = 0.5f;

	private static float EXTREME_SPEED_SHAKE_MAGNITUDE_MIN = 0.05f;
	private static float EXTREME_SPEED_SHAKE_MAGNITUDE_MAX = 0.15f;
	private static float INTRO_KAIKU_YELL_SHAKE_MAGNITUDE = 0.5f;
	private static float KAIKU_NOISE_SHAKE_MAGNITUDE = 0.25f;
	private static float TRAIN_SHAKE_MAGNITUDE = 0.25f;
	private static float LEVEL_CHANGE_SHAKE_MAGNITUDE_MIN = 0.1f;
	private static float LEVEL_CHANGE_SHAKE_MAGNITUDE_MAX = 0.3f;
	private static float LEVEL_WARP_SHAKE_MAGNITUDE_MIN = 0.5f;
	private static float LEVEL_WARP_SHAKE_MAGNITUDE_MAX = 1.5f;
	private static float LEVEL_WARP_STOP_SHAKE_MAGNITUDE = 0.8f;
	private static float PLAYER_SHOOT_SHAKE_MAGNITUDE = 0.4f;
	private static float PLAYER_EXPLOSION_SHAKE_MAGNITUDE = 1.5f;
	private static float PLAYER_BOMB_SHAKE_MAGNITUDE = 1.6f;
	private static float EXPLOSION_SHAKE_MAGNITUDE = 0.6f;

	/// <summary>
	/// Only Kaiku shakes use this; it scales the scene shake vector before it is applied to the
	/// background, so a 0.5 Kaiku intro shake becomes 2.5 there, for the same duration.
	/// </summary>
	private static float BACKGROUND_SHAKE_MULTIPLIER = 5.0f;

	void Start ()
	{
		//Get transforms.
		m_TransformBackground = parentBackground.transform;
		m_TransformScene = parentScene.transform;

		//Init.
		m_ShakeTimer = 0.0f;
		m_ShakeVector = new Vector3();

		// Promo mode loads no ships (SaveManager.Start) and flies none.
		ShipHull playerShip = Tuner.PromoMode ? null : SaveManager.PlayerShip;
		int weaponLevel = playerShip == null ? 0 : playerShip.GetWeaponLevel ( playerShip.WeaponType );
		// Each weapon level adds half the base: level 0 gives 0.4, and level 2 gives 0.4 + 2 × 0.2
		// = 0.8.
		m_PlayerShootShakeMagnitude = PLAYER_SHOOT_SHAKE_MAGNITUDE + ( weaponLevel * ( PLAYER_SHOOT_SHAKE_MAGNITUDE / 2f ) );

		// Starts with no shake, so the first request that reaches SetShakeType is accepted.
		m_ShakeType = EShakeType.Invalid;
	}

	void Update ()
	{
		// Keeps counting down while idle, so the timer goes negative; only whether it is above
		// zero matters, and every new shake overwrites it.
		m_ShakeTimer -= Time.deltaTime;
	}

	void LateUpdate ()
	{
		// Runs after Update has lowered the timer, so an ended shake is undone in the same frame.
		if ( m_ShakeTimer <= 0.0f )
		{
			//Reset background position...
			m_TransformBackground.position = Vector3.zero;
			// Both world and local position are zeroed, clearing any offset the shake left behind.
			m_TransformBackground.localPosition = Vector3.zero;

			//Reset scene position...
			m_TransformScene.position = Vector3.zero;
			m_TransformScene.localPosition = Vector3.zero;

			// Clearing the kind here lets any later request and the auto shake below start again.
			m_ShakeType = EShakeType.Invalid;
		}

		// Called after the reset, so an auto shake can begin in the same frame a previous shake
		// ends.
		UpdateAutoShake ();
	}

	#region Auto Shakes

	/// <summary>
	/// Starts a short, scene-only random shake while the level moves to the next level, while it
	/// warps with its speed timer active, or while it runs at extreme speed, and leaves m_ShakeType
	/// Invalid. Because min and max differ here, each axis and the duration are drawn separately;
	/// for example, a warp shake is 0.5 to 1.5 per axis for 0.05 to 0.1 seconds.
	/// </summary>
	private void UpdateAutoShake ()
	{
		//Exit if powered up in any way.
		if ( m_ShakeType != EShakeType.Invalid || m_ShakeTimer > 0.0f )
			return;

		bool activate = false;
		float magnitudeMin = 0.0f;
		float magnitudeMax = 0.0f;
		float timeMin = 0.0f;
		float timeMax = 0.0f;

		// A speed change that is neither next level nor an active warp starts nothing, even at
		// extreme speed, because this branch is tested first.
		if ( Game.Level.LevelSpeedChanging )
		{
			if ( Game.Level.LevelSpeedType == ELevelSpeedType.NextLevel )
			{
				activate = true;
				magnitudeMin = LEVEL_CHANGE_SHAKE_MAGNITUDE_MIN;
				magnitudeMax = LEVEL_CHANGE_SHAKE_MAGNITUDE_MAX;
				timeMin = LEVEL_CHANGE_SHAKE_TIME_MIN;
				timeMax = LEVEL_CHANGE_SHAKE_TIME_MAX;
			}
			else if ( Game.Level.LevelSpeedType == ELevelSpeedType.Warp &&
					  Game.Level.LevelSpeedTimerActive )
			{
				activate = true;
				magnitudeMin = LEVEL_WARP_SHAKE_MAGNITUDE_MIN;
				magnitudeMax = LEVEL_WARP_SHAKE_MAGNITUDE_MAX;
				timeMin = LEVEL_WARP_SHAKE_TIME_MIN;
				timeMax = LEVEL_WARP_SHAKE_TIME_MAX;
			}
		}
		else if ( Game.Level.ExtremeSpeed )
		{
			activate = true;
			magnitudeMin = EXTREME_SPEED_SHAKE_MAGNITUDE_MIN;
			magnitudeMax = EXTREME_SPEED_SHAKE_MAGNITUDE_MAX;
			timeMin = EXTREME_SPEED_SHAKE_TIME_MIN;
			timeMax = EXTREME_SPEED_SHAKE_TIME_MAX;
		}

		if ( activate )
		{
			m_ShakeVector.x = Random.Range ( magnitudeMin, magnitudeMax );
			m_ShakeVector.y = Random.Range ( magnitudeMin, magnitudeMax );
			m_ShakeVector.z = Random.Range ( magnitudeMin, magnitudeMax );
			// The timer matches the tween length, so LateUpdate resets positions right as the
			// shake ends.
			m_ShakeTimer = Random.Range ( timeMin, timeMax );
			iTween.ShakePosition ( parentScene, m_ShakeVector, m_ShakeTimer );
		}
	}

	#endregion

	#region Public Shakes

	public void SetIntroKaikuEnterShake ()
	{
		SetShakeType ( EShakeType.KaikuIntroEnter );
	}

	/// <summary>
	/// The multiplier is set before SetShakeType because ActivateShake reads it when the shake
	/// starts.
	/// </summary>
	public void SetKaikuDefaultShake ( float volume, float maxVolume )
	{
		//Set specifically as this type always overrides itself.
		SetShakeMultiplier ( volume, maxVolume );
		SetShakeType ( EShakeType.KaikuDefault );
	}

	/// <summary>
	/// The percentage scales TRAIN_SHAKE_MAGNITUDE, so 0.5 gives 0.125 per axis for 0.15 seconds.
	/// Train, shoot and explosion shakes are all ignored while a bomb is active.
	/// </summary>
	public void SetTrainShake ( float percentage )
	{
		if ( Game.BombManager.Active == true )
			return;

		m_TrainShakePercentage = percentage;
		SetShakeType ( EShakeType.TrainPassing );
	}

	public void SetPlayerShootShake ()
	{
		if ( Game.BombManager.Active == true )
			return;

		SetShakeType ( EShakeType.PlayerShoot );
	}

	public void SetPlayerExplosionShake ()
	{
		SetShakeType ( EShakeType.PlayerExplosion );
	}

	public void SetPlayerBombShake ()
	{
		SetShakeType ( EShakeType.PlayerBomb );
	}

	public void SetExplosionShake ()
	{
		if ( Game.BombManager.Active == true )
			return;

		SetShakeType ( EShakeType.Explosion );
	}

	public void SetWarpStopShake ()
	{
		SetShakeType ( EShakeType.WarpStop );
	}

	#endregion

	#region Private Shake

	/// <summary>
	/// Starts the shake and returns true when nothing is active or the rules below allow a
	/// replacement. Kaiku default, warp stop and player explosion replace anything. Shooting
	/// replaces only shooting. Explosions and trains replace shooting or their own kind. Kaiku
	/// intro and bomb start only when idle.
	/// </summary>
	private bool SetShakeType ( EShakeType type )
	{
		bool powerUpOverride = false;

		//Do not override if different type of maximum power...
		if ( type == EShakeType.KaikuDefault ||
			 type == EShakeType.WarpStop )
		{
			//Always.
			powerUpOverride = true;
		}
		else if ( type == EShakeType.PlayerShoot )
		{
			//Same kind.
			if ( m_ShakeType == EShakeType.PlayerShoot )
				powerUpOverride = true;
		}
		else if ( type == EShakeType.Explosion )
		{
			//Same kind or shooting.
			if ( m_ShakeType == EShakeType.PlayerShoot ||
				 m_ShakeType == EShakeType.Explosion )
				powerUpOverride = true;
		}
		else if ( type == EShakeType.TrainPassing )
		{
			//Same kind or shooting.
			if ( m_ShakeType == EShakeType.PlayerShoot ||
				 m_ShakeType == EShakeType.TrainPassing )
				powerUpOverride = true;
		}
		else if ( type == EShakeType.PlayerExplosion ||
				  type == EShakeType.WarpStop )
		{
			//Always.
			powerUpOverride = true;
		}

		if ( ( m_ShakeType == EShakeType.Invalid || powerUpOverride ) == true )
		{
			ActivateShake ( type );
			return true;
		}

		//Denied, a power up is active...
		return false;
	}

	private void SetShakeMultiplier ( float volume, float maxVolume )
	{
		// The ratio is not clamped, so a volume above maxVolume makes the shake larger than
		// KAIKU_NOISE_SHAKE_MAGNITUDE.
		m_ShakeMultiplier = volume / maxVolume;
	}

	private void ActivateShake ( EShakeType type )
	{
		float magnitudeMin = 0.0f;
		float magnitudeMax = 0.0f;
		float timeMin = 0.0f;
		float timeMax = 0.0f;

		// Every listed kind has equal min and max, so the random draws below return fixed values.
		// Any other kind keeps zeros, which gives a zero-length shake that LateUpdate clears on
		// the next pass.
		switch ( type )
		{
		case EShakeType.KaikuIntroEnter:
			magnitudeMin = INTRO_KAIKU_YELL_SHAKE_MAGNITUDE;
			magnitudeMax = INTRO_KAIKU_YELL_SHAKE_MAGNITUDE;
			timeMin = INTRO_KAIKU_YELL_SHAKE_TIME;
			timeMax = INTRO_KAIKU_YELL_SHAKE_TIME;
			break;
		case EShakeType.KaikuDefault:
			magnitudeMin = KAIKU_NOISE_SHAKE_MAGNITUDE * m_ShakeMultiplier;
			magnitudeMax = KAIKU_NOISE_SHAKE_MAGNITUDE * m_ShakeMultiplier;
			timeMin = INTRO_KAIKU_NOISE_SHAKE_TIME;
			timeMax = INTRO_KAIKU_NOISE_SHAKE_TIME;
			break;
		case EShakeType.TrainPassing:
			magnitudeMin = m_TrainShakePercentage * TRAIN_SHAKE_MAGNITUDE;
			magnitudeMax = m_TrainShakePercentage * TRAIN_SHAKE_MAGNITUDE;
			timeMin = TRAIN_SHAKE_TIME;
			timeMax = TRAIN_SHAKE_TIME;
			break;
		case EShakeType.PlayerShoot:
			magnitudeMin = m_PlayerShootShakeMagnitude;
			magnitudeMax = m_PlayerShootShakeMagnitude;
			timeMin = PLAYER_SHOOT_SHAKE_TIME;
			timeMax = PLAYER_SHOOT_SHAKE_TIME;
			break;
		case EShakeType.PlayerExplosion:
			magnitudeMin = PLAYER_EXPLOSION_SHAKE_MAGNITUDE;
			magnitudeMax = PLAYER_EXPLOSION_SHAKE_MAGNITUDE;
			timeMin = PLAYER_EXPLOSION_SHAKE_TIME;
			timeMax = PLAYER_EXPLOSION_SHAKE_TIME;
			break;
		case EShakeType.PlayerBomb:
			magnitudeMin = PLAYER_BOMB_SHAKE_MAGNITUDE;
			magnitudeMax = PLAYER_BOMB_SHAKE_MAGNITUDE;
			timeMin = PLAYER_BOMB_SHAKE_TIME;
			timeMax = PLAYER_BOMB_SHAKE_TIME;
			break;
		case EShakeType.Explosion:
			magnitudeMin = EXPLOSION_SHAKE_MAGNITUDE;
			magnitudeMax = EXPLOSION_SHAKE_MAGNITUDE;
			timeMin = EXPLOSION_SHAKE_TIME;
			timeMax = EXPLOSION_SHAKE_TIME;
			break;
		case EShakeType.WarpStop:
			magnitudeMin = LEVEL_WARP_STOP_SHAKE_MAGNITUDE;
			magnitudeMax = LEVEL_WARP_STOP_SHAKE_MAGNITUDE;
			timeMin = LEVEL_WARP_STOP_SHAKE_TIME;
			timeMax = LEVEL_WARP_STOP_SHAKE_TIME;
			break;
		default:
			break;
		}
		
		m_ShakeVector.x = Random.Range ( magnitudeMin, magnitudeMax );
		m_ShakeVector.y = Random.Range ( magnitudeMin, magnitudeMax );
		m_ShakeVector.z = Random.Range ( magnitudeMin, magnitudeMax );
		m_ShakeTimer = Random.Range ( timeMin, timeMax );
				
		//Foreground...
		iTween.ShakePosition ( parentScene, m_ShakeVector, m_ShakeTimer );

		//Parallel-shake background as well...
		if ( type == EShakeType.KaikuIntroEnter ||
		     type == EShakeType.KaikuDefault )
		{
			//Multiply for background shake...
			m_ShakeVector.x *= BACKGROUND_SHAKE_MULTIPLIER;
			m_ShakeVector.y *= BACKGROUND_SHAKE_MULTIPLIER;
			m_ShakeVector.z *= BACKGROUND_SHAKE_MULTIPLIER;
			
			//Background...
			iTween.ShakePosition ( parentBackground, m_ShakeVector, m_ShakeTimer );
		}

		//OK.
		m_ShakeType = type;
	}

	#endregion
}
