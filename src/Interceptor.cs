/*
 * Runs an interceptor enemy through the states Enter, Charge, Shoot and Exit. SwitchState starts
 * each one, and a countdown in UpdateState ends the first three. On activation, SetTargets picks
 * the lane to fire at from the hazard phase, the interceptor's position and the player's lane. The
 * Enter state then shows a lane warning for that lane. UpdateRotation turns it toward the shot
 * target while it enters and charges, and toward a point far behind while it exits. During Shoot
 * it fires from its own pool of bullets created in Init, and it is removed with an evade score
 * once it flies back past z -100.
 */
using UnityEngine;
using System.Collections.Generic;

public class Interceptor : ObstacleScript
{	
	/// <summary>
	/// Selects the targeting rule in SetTargets and the pool the object returns to.
	/// </summary>
	[SerializeField] private EHazardZonePhase enemyType;

	[SerializeField] private float enterDuration;
	[SerializeField] private float chargeDuration;
	[SerializeField] private float shootDuration;

	// Assets
	[SerializeField] private GameObject bulletPrefab;
	[SerializeField] private Vector3 bulletPosition;

	// Animation curves
	[SerializeField] private AnimationCurve leftSideCurve1;
	[SerializeField] private AnimationCurve leftSideCurve2;
	[SerializeField] private AnimationCurve leftSideCurve3;
	[SerializeField] private AnimationCurve rightSideCurve1;
	[SerializeField] private AnimationCurve rightSideCurve2;
	[SerializeField] private AnimationCurve rightSideCurve3;
	[SerializeField] private AnimationCurve descendCurve1;
	[SerializeField] private AnimationCurve descendCurve2;
	[SerializeField] private AnimationCurve descendCurve3;
	[SerializeField] private AnimationCurve approachCurve1;
	[SerializeField] private AnimationCurve approachCurve2;
	[SerializeField] private AnimationCurve approachCurve3;


	// State
	public enum EState { Enter, Charge, Shoot, Exit };

	// Warning
	private WarningFader m_LaneWarning;

	// Position
	private EState m_State;
	
	private EInterceptorPosition m_InterceptorPosition;
	private EInterceptorCurveSide m_InterceptorCurveSide;
	private ELevelPath m_ShootLane;
	private Vector3 m_ShootTarget;
	private Vector3 m_ExitTarget;

	// Timer
	private float m_StateTimer;
	private float m_RotationTimer;
	private float m_BulletTimer;

	// Components
	private GameObject m_Afterburn;

	// Bullets
	private GameObject m_Charge;
	private GameObject m_Projectile;
	private List<BulletScript> m_BulletScripts;
	private Vector3[] m_BulletVelocities;


	// Rotation & Turning
	private static float ROTATION_START_TIME = 0.25f;
	private static float ROTATION_Y_START = 1.5f;
	private static float ENTER_ROTATION_TURN_RATE = 5.0f;
	private static float EXIT_ROTATION_TURN_RATE = 0.5f;


	// BULLETS
	private static float BULLET_TIME = 0.1f;
	private static int BULLET_COUNT = 15;

	public EHazardZonePhase HazardPhase
	{
		get { return enemyType; }
	}

	public EState State
	{
		get { return m_State; }
	}

	public EInterceptorPosition Position
	{
		get { return m_InterceptorPosition; }
		set
		{
			// Setting the position also sets m_ObjectPath to the matching lane.
			m_InterceptorPosition = value;

			switch (m_InterceptorPosition)
			{
				case EInterceptorPosition.Left:
					m_ObjectPath = ELevelPath.Left;
					break;

				case EInterceptorPosition.Middle:
					m_ObjectPath = ELevelPath.Middle;
					break;

				case EInterceptorPosition.Right:
					m_ObjectPath = ELevelPath.Right;
					break;
			}
		}
	}

	public EInterceptorCurveSide CurveSide
	{
		// Chooses the left or right variant of the X curve in SetCurves.
		set { m_InterceptorCurveSide = value; }
	}

	public bool ValidTargetHit
	{
		get 
		{ 
			// True only when the player stands in the lane being fired at; in promo mode it is
			// always false.
			if (Tuner.PromoMode)
			{
				return false;
			}
			return m_ShootLane == Game.PlayerManager.Player.CurrentPath;
		}
	}


	public override void Init()
	{
		base.Init();

		m_Type = EObstacleType.Interceptor;

		// Child objects are looked up by name, and the layer and SetActive calls in SwitchState
		// work on them.
		m_Afterburn = ObjectUtils.GetChildObject(gameObject, "afterburn");
		m_Charge = ObjectUtils.GetChildObject(gameObject, "charge");
		m_Projectile = ObjectUtils.GetChildObject(gameObject, "projectile");

		m_ShootTarget = new Vector3();
		CreateBulletArray();

	}


	protected override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

		// update rotation & state
		UpdateRotation();
		UpdateState();

		// The enter-time check keeps the position test from removing it before the entry flight
		// has run.
		if (m_RotationTimer > enterDuration)
		{
			if (m_MyTransform.position.z <= -100.0f)
			{
				UpdateEvadeScore();
				SetRemove();
			}
		}

		return true;
	}


	// OBJECTPOOL: Interface
	
	public override void ReturnObject()
	{
		base.ReturnObject();

		Game.EnemyManager.RemoveActiveInterceptor(this);
		Game.PrefabInterceptors.ReturnInterceptor(gameObject, enemyType);
	}



	// OBJECTPOOLY: Implementation

	public override void Activate()
	{
		base.Activate();
		m_ShakeStrength = 0.8f;

		// Targets must be set before entering, because Enter shows the warning for m_ShootLane.
		SetTargets();

		SwitchState(EState.Enter);
	}

	private void OnDestroy()
	{
		// Bullets are instantiated without a parent, so they are destroyed here along with the
		// interceptor.
		if (m_BulletScripts != null)
		{
			for (int i = 0; i < m_BulletScripts.Count; ++i)
			{
				if (m_BulletScripts[i] != null && m_BulletScripts[i].gameObject != null)
				{
					Destroy(m_BulletScripts[i].gameObject);
				}
			}
		}
	}


	// BULLETS
	
	private void CreateBulletArray()
	{
		m_BulletScripts = new List<BulletScript>();
		m_BulletVelocities = new Vector3[BULLET_COUNT];

		for (int i = 0; i < BULLET_COUNT; ++i)
		{
			// Bullets are created once and reused, and each gets this interceptor's object as
			// ParentObject.
			GameObject bullet = (GameObject)Instantiate(bulletPrefab);
			BulletScript bulletScript = bullet.GetComponent<BulletScript>();
			bulletScript.ParentObject = gameObject;
			bulletScript.Init();
			m_BulletScripts.Add(bulletScript);
		}
	}
	
	private void FireBullet()
	{
		// bullet pool
		for (int i = 0; i < m_BulletScripts.Count; ++i)
		{
			// Uses the first inactive bullet; if all 15 are active, this shot is skipped.
			if (m_BulletScripts[i].gameObject.activeSelf == false)
			{
				// position
				m_BulletScripts[i].MyTransform.position = m_MyTransform.position;
				// Offset upward by bulletPosition.y in world space and forward by bulletPosition.z
				// along the interceptor's facing.
				m_BulletScripts[i].MyTransform.position += Vector3.up * bulletPosition.y;
				m_BulletScripts[i].MyTransform.position += m_MyTransform.TransformDirection(Vector3.forward) * bulletPosition.z;
				m_BulletScripts[i].MyTransform.rotation = m_MyTransform.rotation;

				// velocity
				m_BulletScripts[i].MyTransform.rigidbody.angularVelocity = Vector3.zero;
				m_BulletScripts[i].MyTransform.rigidbody.velocity = m_MyTransform.forward * 500.0f;
				// Stored by pool index, matching m_BulletScripts, so the unfreeze step restores
				// the right speed.
				m_BulletVelocities[i] = m_BulletScripts[i].MyTransform.rigidbody.velocity;

				m_BulletScripts[i].Fire();

				m_BulletScripts[i].gameObject.SetActive(true);
				break;
			}
		}
	}

	/// <summary>
	/// Stops active bullets in place; m_BulletVelocities keeps their speed for UnfreezeBullets.
	/// </summary>
	public void FreezeBullets()
	{
		for (int i = 0; i < m_BulletScripts.Count; ++i)
		{
			if (m_BulletScripts[i].gameObject.activeSelf == true)
			{
				m_BulletScripts[i].MyTransform.rigidbody.velocity = Vector3.zero;
			}
		}
	}

	public void UnfreezeBullets()
	{
		for (int i = 0; i < m_BulletScripts.Count; ++i)
		{
			if (m_BulletScripts[i].gameObject.activeSelf == true)
			{
				m_BulletScripts[i].MyTransform.rigidbody.velocity = m_BulletVelocities[i];
			}
		}
	}

	public void StopShooting()
	{
		SwitchState(EState.Exit);
	}
	

	private void SetTargets()
	{
		// target
		if (Tuner.PromoMode || Game.PlayerManager.Player != null)
		{
			m_ShootTarget.y = 0.0f;

			ELevelPath playerPath;
			if (Tuner.PromoMode)
			{
				// Promo mode aims at a random lane, and the +1 makes Right reachable because
				// integer Range excludes its max.
				playerPath = (ELevelPath)Random.Range((int)ELevelPath.Left, (int)ELevelPath.Right + 1);
			}
			else
			{
				playerPath = Game.PlayerManager.Player.CurrentPath;
			}

			switch (enemyType)
			{
				// Phase 1 fires straight down its own lane.
				case EHazardZonePhase.Interceptor1:

					switch (m_InterceptorPosition)
					{
						case EInterceptorPosition.Left:
							m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left);
							m_ShootLane = ELevelPath.Left;
							break;

						case EInterceptorPosition.Middle:
							m_ShootTarget.x = 0.0f;
							m_ShootLane = ELevelPath.Middle;
							break;

						case EInterceptorPosition.Right:
							m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right);
							m_ShootLane = ELevelPath.Right;
							break;
					}

					break;

				// Phase 2: a side interceptor fires its own lane only when the player is there,
				// otherwise the middle lane; the middle interceptor follows the player.
				case EHazardZonePhase.Interceptor2:

					switch (m_InterceptorPosition)
					{
						case EInterceptorPosition.Left:

							if (playerPath == ELevelPath.Left)
							{
								m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left);
								m_ShootLane = ELevelPath.Left;
							}
							else
							{
								m_ShootTarget.x = 0.0f;
								m_ShootLane = ELevelPath.Middle;
							}
							break;

						case EInterceptorPosition.Middle:

							m_ShootLane = playerPath;

							switch (playerPath)
							{
								case ELevelPath.Middle:
									m_ShootTarget.x = 0.0f;
									break;
								
								case ELevelPath.Left:
									m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left);
									break;

								case ELevelPath.Right:
									m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right);
									break;
							}
							break;

						case EInterceptorPosition.Right:

							if (playerPath == ELevelPath.Right)
							{
								m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right);
								m_ShootLane = ELevelPath.Right;
							}
							else
							{
								m_ShootTarget.x = 0.0f;
								m_ShootLane = ELevelPath.Middle;
							}
							break;
					}

					break;

				// Phase 3 always fires at the player's lane.
				case EHazardZonePhase.Interceptor3:

					m_ShootLane = playerPath;

					switch (playerPath)
					{
						case ELevelPath.Middle:
							m_ShootTarget.x = 0.0f;
							break;
								
						case ELevelPath.Left:
							m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left);
							break;

						case ELevelPath.Right:
							m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right);
							break;
					}
					break;
			}
		}

		// exit
		m_ExitTarget = m_MyTransform.position;
		m_ExitTarget.z = -50.0f * 10.0f; // 10 unidades
	}
	
	 

	// @Inherited
	protected override void SetCurves()
	{
		// Middle uses curve set 1, Right uses set 2 and Left uses set 3; CurveSide picks left or
		// right within the set.
		switch (m_InterceptorPosition)
		{
			case EInterceptorPosition.Middle:
				if (m_InterceptorCurveSide == EInterceptorCurveSide.Left)
				{
					m_SelectedCurveX = leftSideCurve1;
				}
				else
				{
					m_SelectedCurveX = rightSideCurve1;
				}
				break;

			case EInterceptorPosition.Right:
				if (m_InterceptorCurveSide == EInterceptorCurveSide.Left)
				{
					m_SelectedCurveX = leftSideCurve2;
				}
				else
				{
					m_SelectedCurveX = rightSideCurve2;
				}
				break;

			case EInterceptorPosition.Left:
				if (m_InterceptorCurveSide == EInterceptorCurveSide.Left)
				{
					m_SelectedCurveX = leftSideCurve3;
				}
				else
				{
					m_SelectedCurveX = rightSideCurve3;
				}
				break;
		}
		
		// Integer Range excludes 4, so each of the three descend curves, and likewise each
		// approach curve below, is equally likely.
		int index = Random.Range(1, 4);
		switch (index)
		{
			case 1:
				m_SelectedCurveY = descendCurve1;
				break;

			case 2:
				m_SelectedCurveY = descendCurve2;
				break;

			case 3:
				m_SelectedCurveY = descendCurve3;
				break;
		}
		
		index = Random.Range(1, 4);
		switch (index)
		{
			case 1:
				m_SelectedCurveZ = approachCurve1;
				break;

			case 2:
				m_SelectedCurveZ = approachCurve2;
				break;

			case 3:
				m_SelectedCurveZ = approachCurve3;
				break;
		}
	}


	// @Partner
	protected override void DestroyWithExplosion()
	{
		base.DestroyWithExplosion();

		// sounds, particles
		Game.ParticleManager.PlayExplosionShip(gameObject);
		Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);

		// lane warning
		if (m_LaneWarning != null && m_LaneWarning.gameObject.activeSelf)
		{
			m_LaneWarning.FadeOut();
		}
		
		SetRemove();
	} 



	protected override void SetStartingPosition()
	{
		// Starts 30 units toward -z, facing straight along +z.
		m_MyTransform.position += Vector3.back * 30.0f;
		m_MyTransform.rotation = Quaternion.Euler(0, 0, 0);
	}
	
	private void UpdateRotation()
	{
		float timeSlow = Game.SpeedManager.SpeedPercentage;
		m_RotationTimer += Time.deltaTime * timeSlow;
		
		// state-based look at rotation
		if (m_RotationTimer >= ROTATION_START_TIME)
		{
			// Shoot has no case, so maxTurn stays 0 and the heading is held while firing.
			float maxTurn = 0.0f;

			switch (m_State)
			{
				case EState.Enter:

				case EState.Charge:

					// Enter and Charge share this case. The open animation starts once, on the
					// first rotating frame of Enter, because it replaces the fly clip that this
					// check looks for.
					if (m_State == EState.Enter && m_Animation.IsPlaying("interceptor_fly"))
					{
						// turn on opening animation in sync with forward target rotation
						m_Animation.CrossFade("interceptor_open", 0.2f);
						m_Animation.wrapMode = WrapMode.Once;
						LayerUtils.SetLayerRecursively(m_Afterburn, LayerUtils.LAYER_NAME_HIDDEN);
					}

					m_TempVector = m_ShootTarget;
					maxTurn = ENTER_ROTATION_TURN_RATE * Time.deltaTime * timeSlow;
					if (m_RotationTimer < ROTATION_Y_START)
					{
						// Until 1.5 s the target is moved to the interceptor's own height, so it
						// turns level first and pitches toward the target later.
						m_TempVector.y = m_MyTransform.position.y;
					}
					break;


				case EState.Exit:

					m_TempVector = m_ExitTarget;
					maxTurn = EXIT_ROTATION_TURN_RATE * Time.deltaTime * timeSlow;
					break;
			}

			// look at target, rotate in local space
			Vector3 desiredDirection = m_TempVector - m_MyTransform.position;
			// RotateTowards limits the turn to maxTurn radians this frame, and a zero magnitude
			// change keeps forward at unit length.
			Vector3 newDirection = Vector3.RotateTowards(m_MyTransform.forward, desiredDirection, maxTurn, 0.0f);
			m_MyTransform.rotation = Quaternion.LookRotation(newDirection);
		}
	}

	private void UpdateState()
	{
		switch (m_State)
		{
			case EState.Shoot:
				// Bullet and state timers use unscaled time, and SwitchState scales the durations
				// instead.
				m_BulletTimer -= Time.deltaTime;
				if (m_BulletTimer <= 0.0f)
				{
					FireBullet();
					m_BulletTimer = BULLET_TIME;
				}
				break;
		}

		m_StateTimer -= Time.deltaTime;
		if (m_StateTimer <= 0.0f)
		{
			// Exit has no case in NextState, so once exiting, this call does nothing.
			NextState();
		}
	}

	protected override void UpdateEvadeScore()
	{
		if (Tuner.PromoMode)
		{
			return;
		}

		// The zero check stops a second award.
		if (m_EvadeScore == 0 && Game.PlayerManager.Player)
		{
			m_EvadeScore = Game.ScoreManager.AddScore(m_Type, EScoreType.Evade);
		}
	}


	private void NextState()
	{
		switch (m_State)
		{
			case EState.Enter:
				if (Tuner.PromoMode || Game.PlayerManager.Player != null)
				{
					SwitchState(EState.Charge);
				}
				else
				{
					SwitchState(EState.Exit);
				}
				break;

			case EState.Charge:
				SwitchState(EState.Shoot);
				break;

			case EState.Shoot:
				SwitchState(EState.Exit);
				break;
		}
	}

	private void SwitchState(EState state)
	{
		float timeSlow = Game.SpeedManager.SpeedPercentage;
		switch (state)
		{
			case EState.Enter:
				m_Animation.Play("interceptor_fly");
				m_Animation.wrapMode = WrapMode.Loop;
				// Dividing by speed stretches the real-time length in slow motion: an
				// enterDuration of 2 at speed 0.5 gives 4 seconds.
				m_StateTimer = enterDuration / timeSlow;
				m_RotationTimer = 0.0f;
				Game.SoundManager.PlayInterceptorEnter();
				LayerUtils.SetLayerRecursively(m_Afterburn, LayerUtils.LAYER_NAME_DEFAULT);
				m_Charge.SetActive(false);
				m_Projectile.SetActive(false);

				// lane warning
				float laneDuration = enterDuration + chargeDuration;
				m_LaneWarning = Game.LaneWarningManager.ShowLaneWarning(m_ShootLane, laneDuration);
				break;

			case EState.Charge:
				m_Animation.CrossFade("interceptor_charge", 0.3f);
				m_Animation.wrapMode = WrapMode.Loop;
				m_StateTimer = chargeDuration / timeSlow;
				m_Charge.SetActive(true);
				Game.SoundManager.PlayInterceptorCharge();
				break;

			case EState.Shoot:

				m_Animation.CrossFade("interceptor_fly", 0.5f);
				m_Animation.wrapMode = WrapMode.Loop;
				// Slow motion never lengthens shooting: at speed 0.5 shootDuration is kept, and at
				// speed 2 it is halved.
				float speedOffset = timeSlow >= 1.0f ? timeSlow : 1.0f;
				m_StateTimer = shootDuration / speedOffset;
				m_Charge.SetActive(false);
				m_Projectile.SetActive(true);
				// Zero makes the first bullet fire on the next update.
				m_BulletTimer = 0.0f;
				Game.SoundManager.PlayInterceptorShoot();
				break;

			case EState.Exit:
				// The leave sound is skipped once the game is over.
				if (!Game.IsGameOver())
				{
					Game.SoundManager.PlayInterceptorLeave();
				}
				LayerUtils.SetLayerRecursively(m_Afterburn, LayerUtils.LAYER_NAME_DEFAULT);
				m_Charge.SetActive(false);
				m_Projectile.SetActive(false);
				break;
		}

		m_State = state;
	}



	public override bool CanBeTargeted()
	{
		if (base.CanBeTargeted())
		{
			// While entering, it can be targeted only within 4 units beyond the outer lanes: if
			// the left lane sits at x -10, anything below -14 is rejected.
			if (m_State == EState.Enter)
			{
				// make sure interceptor has completed part of enter animation before start attacking
				if (m_MyTransform.position.x < Game.Level.GetLevelPathX(ELevelPath.Left) - 4.0f ||
				    m_MyTransform.position.x > Game.Level.GetLevelPathX(ELevelPath.Right) + 4.0f)
				{
					return false;
				}
				return true;
			}

			return true;
		}
		
		return false;
	}
	
}
