using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponTopDrone : WeaponScript
{
	//constants
	private static int BULLET_COUNT = 30;
	//magic number to just get a few valid targets
	private static float TARGET_MARGIN = 6.0f;
	//magic number to avoid trianing the target (could be fixed if
	//there was a train that was placed strictly further than the
	//enemy spawn but by default it's 80
	private static float MIN_DISTANCE_TO_TARGET = 80.0f;

	//params
	[SerializeField] private GameObject bulletPrefab;		//bullet prefab to create bullet pool instances
	[SerializeField] private Vector3 m_BulletPosition;		//bullet position when/where is fired
	[SerializeField] private Vector3 shieldPosition;		//top drone position over the ship
	[SerializeField] private float appearTime;				//time Spent on the "appear" state
	[SerializeField] private float goAwayTime;				//time Spent on the "Go away" state
	[SerializeField] private float appearMargin;			//margin outside the camera when spawning and when it goes away

	//members
	private float	 					m_BulletTimer;			//time it takes to shot each bullet
	private int 						m_BulletCount;			//current bullet count in the current power usage
	private ObstacleScript 				m_ClosestEnemy;			//current found closest enemy
	private List<PlayerBullet> 			m_BulletScripts;		//hold list of bullet to recover each time
	private List<GameObject>			m_Targets;				//hold list of target gameObjects when finding closest enemy
	private Vector3						m_TransitionStart;		//start position on "appear - goaway"
	private Vector3						m_TransitionGoal;		//goal position on "appear - goaway"
	private float						m_TransitionTimer1;		//timer to reach time before starting searching new target
	private float						m_TransitionTimer2;		//timer to ease Out0 the movement
	private bool						m_ChangeTarget;			//flag to store if it should change the target

	public Vector3 ShieldPosition
	{
		get { return shieldPosition; }
	}

	#region PUBLIC INTERFACE
	protected override void Start()
	{
		base.Start();
	}

	protected override bool Update()
	{
		if(!base.Update())
		{
			return false;
		}
		
		//if appearing, check to set new target if a better closest enemy can be found
		if(
			m_MovementState == EMovementState.Appear
			|| m_MovementState == EMovementState.Normal
		)
		{
			// Retargets only mid-burst; m_ChangeTarget is set by FindClosestTarget, which also
			// assigns m_ClosestEnemy, so the dereference follows a successful search.
			if(
				m_ChangeTarget
				&& m_BulletCount > 0
				&& this.TargetEnemy(m_ClosestEnemy.gameObject, false)
			)
			{
				m_ChangeTarget = false;
			}
		}

		//shot bullets
		if(
			m_WeaponState == EWeaponState.LockedOn
			&& m_ShootState == EShootState.Shooting
			&& m_BulletCount > 0
		)
		{
			m_BulletTimer -= Time.deltaTime;
			if(m_BulletTimer <= 0.0f)
			{
				FireTarget();
				// Spreads one full burst over ShootTime; e.g. ShootTime 1.5 and Bullets 10 gives
				// one shot every 0.15 seconds.
				m_BulletTimer = m_Upgrade.ShootTime / m_Upgrade.Bullets;
				m_BulletCount--;

				// Emptying the burst ends it at once through Stop, which starts the cooldown
				// because the count is now below Bullets.
				if(m_BulletCount == 0)
				{
					Stop();
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Pooled bullets are separate scene objects, so they are destroyed here with the drone.
	/// </summary>
	void OnDestroy()
	{
		if(m_BulletScripts != null)
		{
			for(int i = 0; i < m_BulletScripts.Count; i++)
			{
				if(m_BulletScripts[i] != null && m_BulletScripts[i].gameObject != null)
				{
					GameObject.Destroy(m_BulletScripts[i].gameObject);
				}
			}
		}
	}

	public override void SetData(Transform shipTransform)
	{
		base.SetData(shipTransform);

		// The upgrade's EffectTime is reused as the active distance, truncated to an integer.
		m_ActiveDistance = (int)m_Upgrade.EffectTime;
		m_BulletTimer = 0.0f;
		m_ChangeTarget = false;
		m_BulletCount = m_Upgrade.Bullets;
		// Creates the pool only once per drone; later SetData calls reuse the same bullets.
		CreateBulletArray();

		m_Targets = new List<GameObject>();
	}

	public override void Stop()
	{
		if(m_WeaponState != EWeaponState.Idle)
		{
			SwitchWeaponState(EWeaponState.Idle);
		}

		//if still have energy, just enqueue the cool down action
		if(m_BulletCount < m_Upgrade.Bullets)
		{
			SwitchShootState(EShootState.CoolDownAction);
			m_BulletTimer = 0.0f;
		}
		//cool down action is over, start shooting again
		else
		{
			m_ShootState = EShootState.Waiting;
		}
		m_TargetObject = null;
	}

	public override bool TargetEnemy(GameObject targetObject, bool waitFirst)
	{
		if(m_ShipTransform == null)
		{
			return false;
		}

		//set target properties
		m_TargetObject = targetObject;
		m_TargetTransform = targetObject.transform;
		m_TargetScript = targetObject.GetComponent<ObstacleScript>();

		ObstacleScript targetScript = targetObject.GetComponent<ObstacleScript>();
		m_TargetType = targetScript.ObstacleType;
		m_TargetPath = targetScript.ObjectPath;

		//evaluate specific cases
		m_BackTarget = false;
		switch(m_TargetType)
		{
			case EObstacleType.Train:
			
				Train train = (Train)targetScript;
				m_BackTarget = train.ReverseTrain;
				break;
		}

		//initial state
		if(waitFirst)
		{
			SwitchWeaponState(EWeaponState.WaitToTarget);
		}
		else
		{
			SwitchWeaponState(EWeaponState.Targeting);
		}
		m_BulletTimer = 0.0f;
		return true;
	}

	#endregion

	#region INTERNAL METHODS

	protected override void SwitchWeaponState (EWeaponState state)
	{
		base.SwitchWeaponState (state);

		//set the weapon on shooting state
		if(m_WeaponState == EWeaponState.LockedOn && m_BulletCount > 0)
		{
			SwitchShootState(EShootState.Shooting);
		}
	}

	protected override void SwitchShootState (EShootState state)
	{
		switch(state)
		{
			case EShootState.Waiting:

				m_BulletCount = m_Upgrade.Bullets;
				break;

			case EShootState.Shooting:

				// Shooting time scales with the bullets left; e.g. 4 of 10 left with ShootTime 2
				// gives 0.8 seconds of shooting.
				float percent = ((float)m_BulletCount) / ((float)m_Upgrade.Bullets);
				m_ShootTimer = m_ShootTime * percent;

				m_BulletTimer = 0.0f;
				break;

			case EShootState.CoolDownAction:

				// Keeps a cooldown already running instead of restarting it on repeated Stop
				// calls.
				if(m_CooldownActionTimer <= 0.0f)
				{
					SetCooldownActionTime(m_OverHeatCooldownTime);
				}
				break;
		}
		m_ShootState = state;
	}

	protected override void UpdateShootState ()
	{
		switch(m_ShootState)
		{
			//waiting for new target
			case EShootState.Waiting:

				if(CanFire())
				{
					SwitchShootState(EShootState.Shooting);
				}
				break;

			//checking shoot timer to change state
			case EShootState.Shooting:

				m_ShootTimer -= Time.deltaTime;
				if(m_ShootTimer <= 0.0f)
				{
					SwitchShootState(EShootState.CoolDownAction);
				}
				break;

			//waiting to get to the 0 cooldown action time
			case EShootState.CoolDownAction:

				DecreaseCooldownActionTime();
				if(m_CooldownActionTimer <= 0.0f)
				{
					// Refills before switching so the Waiting case refills to the same value and
					// CanFire sees a full burst.
					m_BulletCount = m_Upgrade.Bullets;
					SwitchShootState(EShootState.Waiting);
				}
				break;
		}
	}

	//overrides only the positions that are different compared to the parent method
	protected override void UpdateRotationGoal ()
	{
		switch(m_WeaponState)
		{
			//get a vector to rotate from the closest enemy
			case EWeaponState.Idle:
				m_TempVector = m_MyTransform.position;
				// Idle aim is a point 50 units ahead along z, so the drone faces forward when it
				// has no target.
				m_TempVector.z += 50.0f;
				m_RotationGoal = m_TempVector - m_MyTransform.position;
				break;
			
			//get a vector to rotate from the closest enemy
			case EWeaponState.Targeting:
			case EWeaponState.LockedOn:
				if(m_TargetObject != null)
				{
					m_RotationGoal = m_TargetTransform.position - m_MyTransform.position;
				}
				break;
		}
	}

	//overrides only the positions that are different compared to the parent method
	protected override void UpdateWeaponState ()
	{
		//check the current state of the weapon to perform the respective update
		switch(m_WeaponState)
		{
			//do a rotate effect
			case EWeaponState.Idle:
				IdleRotate();
				break;
			
			//point to the current target as it moves
			case EWeaponState.Targeting:
				// Targets can be deactivated by pooling while still referenced, so activeSelf is
				// checked as well as null.
				if(m_TargetScript == null || !m_TargetScript.gameObject.activeSelf)
				{
					this.Stop();
				}
				else if(!IsInRange(m_TargetScript, false))
				{
					this.Stop();
				}
				else
				{
					TargetRotate();
					
					//update charge effect
					UpdateChargeEffect();
				}
				break;
			
			//locks on the current target
			case EWeaponState.LockedOn:
				if(m_TargetScript == null || !m_TargetScript.gameObject.activeSelf)
				{
					this.Stop();
				}
				else if(!IsInRange(m_TargetScript, false))
				{
					this.Stop();
				}
				else
				{
					LockedRotate();
				}
				break;
		}
	}

	protected override void FireTarget()
	{
		if(m_TargetObject != null && m_TargetObject.activeSelf)
		{
			for(int i = 0; i < m_BulletScripts.Count; i++)
			{
				// Uses the first inactive pooled bullet; with all 30 in flight the shot is
				// silently skipped and no sound plays.
				if(!m_BulletScripts[i].gameObject.activeSelf)
				{
					//play sound effect
					base.FireTarget();

					m_BulletScripts[i].Fire(m_MyTransform, m_TargetObject, m_BulletPosition, m_Upgrade.BulletSpeed);
					m_BulletScripts[i].gameObject.SetActive(true);
					break;
				}
			}
		}
	}

	public override void FreezeBullets()
	{
		for(int i = 0; i < m_BulletScripts.Count; i++)
		{
			if(m_BulletScripts[i].gameObject.activeSelf)
			{
				m_BulletScripts[i].FreezeBullet();
			}
		}
	}

	public override void UnfreezeBullets()
	{
		for(int i = 0; i < m_BulletScripts.Count; i++)
		{
			if(m_BulletScripts[i].gameObject.activeSelf)
			{
				m_BulletScripts[i].SetVelocity();
			}
		}
	}

	//it's overriden to return true for every ObstacleScript object *after* the player position
	public override bool IsInRange(ObstacleScript script, bool strictCheck)
	{
		float myX = m_MyTransform.position.x;
		float myZ = m_MyTransform.position.z;
		float scriptX = script.MyTransform.position.x;
		float scriptZ = script.MyTransform.position.z;
		// Accepts only targets within 6 units sideways and at least 80 units ahead; e.g. drone at
		// x 0, z 10 accepts x in -6..6 and z from 90 on.
		if(
			scriptX >= myX - TARGET_MARGIN && scriptX <= myX + TARGET_MARGIN
			&& scriptZ >= myZ + MIN_DISTANCE_TO_TARGET
		)
		{
			return true;
		}
		return false;
	}

	public void DestroyWithExplosion()
	{
		Game.ParticleManager.PlayExplosionShip(gameObject);
	}
	#endregion

	#region APPEAR - GOAWAY
	protected override void Appear()
	{
		SwitchMovementState(EMovementState.Appear);
	}

	public override void GoAway()
	{
		SwitchMovementState(EMovementState.GoAway);
	}

	//rewrote this method to avoid the playing the sound when using the Clear method
	public void GoAway(bool soundFx)
	{
		SwitchMovementState(EMovementState.GoAway, soundFx);
	}

	public override void Hidden()
	{
		SwitchMovementState(EMovementState.Hidden);
	}

	private void SwitchMovementState(EMovementState state)
	{
		this.SwitchMovementState(state, true);
	}

	private void SwitchMovementState(EMovementState state, bool soundFx)
	{
		switch(state)
		{
			//starts an "appear" movement
			case EMovementState.Appear:

				m_TransitionStart = m_MyTransform.position;
				m_TransitionGoal = Game.PlayerManager.LastPlayerPosition;
				// Appear aims 15 units above the player and the goal is refreshed every frame so
				// the drone follows the player.
				m_TransitionGoal.y = 15.0f;

				if(soundFx)
				{
					//play sound effect
					Game.SoundManager.PlayTopDrone();
				}
				gameObject.SetActive(true);

				// Started by name so the GoAway case can stop it with StopCoroutine by the same
				// name.
				StartCoroutine("FindClosestTarget");
				break;

			//starts an "GoAway" movement
			case EMovementState.GoAway:

				m_TransitionStart = m_MyTransform.position;
				m_TransitionGoal = m_MyTransform.position;
				m_TransitionGoal.y = 5.0f;
				// Leaves back along z to just outside the camera margin, at height 5.
				m_TransitionGoal.z = -appearMargin;

				if(soundFx)
				{
					//play sound effect
					Game.SoundManager.PlayTopDrone();
				}

				StopCoroutine("FindClosestTarget");
				break;

			case EMovementState.Hidden:

				Vector3 newPosition = Vector3.zero;
				newPosition.y = 5.0f;
				newPosition.z = -appearMargin;
				gameObject.transform.position = newPosition;
				gameObject.SetActive(false);
				break;
		}
		// Both transition timers restart on every state switch, including Normal and Hidden.
		m_TransitionTimer1 = 0.0f;
		m_TransitionTimer2 = 0.0f;
		m_MovementState = state;
	}

	//controls the update for the MovementState and returns true if it was used, false otherwise
	private bool UpdateMovementState()
	{
		if(m_MovementState == EMovementState.Normal)
		{
			return false;
		}

		//check the time to reach before starting finding closest enemy
		float goalTime = appearTime;
		// Lower bound on the ease factor so appearing never stalls; leaving uses an almost zero
		// bound.
		float minDeltaScale = 0.1f;
		if(m_MovementState == EMovementState.GoAway)
		{
			goalTime = goAwayTime;
			minDeltaScale = 0.0001f;
		}

		m_TransitionTimer1 += Time.deltaTime;
		if(m_TransitionTimer1 > goalTime)
		{
			m_TransitionTimer1 = goalTime;
		}

		//translation speed is slower according with remaining time
		if(m_MovementState == EMovementState.Appear)
		{
			// For the last 40% of appearTime the lerp progress slows with how much of it is
			// already done, giving an ease-out.
			if(m_TransitionTimer1 >= goalTime * 0.6f)
			{
				float deltaScale = 1.0f - (m_TransitionTimer2 / goalTime);
				if(deltaScale < minDeltaScale)
				{
					deltaScale = minDeltaScale;
				}
				m_TransitionTimer2 += Time.deltaTime * deltaScale;
			}
			else
			{
				m_TransitionTimer2 += Time.deltaTime;
			}
		}
		//normal movement when leaving
		else if(m_MovementState == EMovementState.GoAway)
		{
			m_TransitionTimer2 += Time.deltaTime;
		}

		// Clamped so the lerp factor never exceeds 1.
		if(m_TransitionTimer2 > goalTime)
		{
			m_TransitionTimer2 = goalTime;
		}

		//move towards transition goal
		m_TempVector = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2 / goalTime);
		m_MyTransform.position = m_TempVector;

		//check if appearing (follow the player while approaching)
		if(m_MovementState == EMovementState.Appear)
		{
			m_TransitionGoal = Game.PlayerManager.LastPlayerPosition;
			m_TransitionGoal.y = 15.0f;
		}

		//check if arrive target position and change state
		if(VectorUtils.IsNearTargetPosition(m_MyTransform.position, m_TransitionGoal))
		{
			if(m_MovementState == EMovementState.Appear)
			{
				this.SwitchMovementState(EMovementState.Normal);
			}
			else if(m_MovementState == EMovementState.GoAway)
			{
				this.SwitchMovementState(EMovementState.Hidden);
			}
		}
		return true;
	}

	//overrides only to avoid switching weapon state while movement state is "appear or goaway"
	protected override void UpdatePosition()
	{
		// While appearing or leaving the scripted movement replaces the base positioning.
		if(!UpdateMovementState())
		{
			base.UpdatePosition();
		}
	}
	#endregion

	#region OTHER METHODS
	//create's a bunch of bullets with the bullet prefab to shoot on every fire
	private void CreateBulletArray()
	{
		if(m_BulletScripts == null && m_Upgrade != null)
		{
			m_BulletScripts = new List<PlayerBullet>();
			for(int i = 0; i < BULLET_COUNT; i++)
			{
				GameObject newBullet = (GameObject) GameObject.Instantiate(bulletPrefab);
				PlayerBullet newScript = newBullet.GetComponent<PlayerBullet>();
				newScript.Init();
				m_BulletScripts.Add(newScript);
			}
		}
	}

	//coroutine to find closest target to attack
	private IEnumerator FindClosestTarget()
	{
		while(true)
		{
			
			if(m_Targets != null)
			{
				ObstacleScript targetScript = null;
				m_Targets.Clear();

				//get enemies from Enemy Manager
				List<Interceptor> interceptors = Game.EnemyManager.ActiveInterceptors;
				List<Car> cars = Game.EnemyManager.ActiveCars;
				List<Copter> copters = Game.EnemyManager.ActiveCopters;
				List<Train> frontTrains = Game.EnemyManager.ActiveFrontTrains;
				List<Train> backTrains = Game.EnemyManager.ActiveBackTrains;

				//analyze target vector
				int i = 0;
				foreach(Interceptor enemy in interceptors)
				{
					m_Targets.Add(enemy.gameObject);
				}

				foreach(Car enemy in cars)
				{
					m_Targets.Add(enemy.gameObject);
				}

				foreach(Copter enemy in copters)
				{
					m_Targets.Add(enemy.gameObject);
				}

				foreach(Train enemy in frontTrains)
				{
					m_Targets.Add(enemy.gameObject);
				}

				foreach(Train enemy in backTrains)
				{
					m_Targets.Add(enemy.gameObject);
				}

				// Skips inactive or script-less entries and keeps the nearest valid target in
				// range by straight-line distance.
				for(i = 0; i < m_Targets.Count && m_Targets != null; i++)
				{
					//check if not already selected (shouldnt be selectableif inactive but we never know)
					if(
						targetScript == null || targetScript.gameObject != m_Targets[i]
					)
					{
						if(m_Targets[i].activeSelf)
						{
							ObstacleScript script = m_Targets[i].GetComponent<ObstacleScript>();

							//if not found on the object, look for it on its parent
							if(script == null && m_Targets[i].transform.parent != null)
							{
								script = m_Targets[i].transform.parent.gameObject.GetComponent<ObstacleScript>();
							}
							if(script == null)
							{
								continue;
							}

							EObstacleType targetType = script.ObstacleType;
							if(IsValidTarget(targetType) && IsInRange(script, false))
							{
								if(targetScript == null)
								{
									targetScript = script;
								}
								else if (
									Vector3.Distance(m_MyTransform.position, m_Targets[i].transform.position)
										< Vector3.Distance(m_MyTransform.position, targetScript.gameObject.transform.position)
								)
								{
									targetScript = script;
								}
							}
						}
					} 
				}

				//check if target is found to store it so it can be changed easily
				if(targetScript != null && !m_ChangeTarget)
				{
					if(m_TargetObject == null || (m_TargetObject != null && targetScript.gameObject != m_TargetObject))
					{
						m_ClosestEnemy = targetScript;
						m_ChangeTarget = true;
					}
				}
			}

			//wait for new fixed update
			yield return new WaitForFixedUpdate();
		}
	}
	#endregion
}
