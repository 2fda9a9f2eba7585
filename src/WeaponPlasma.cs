/*
 * Pooled projectile weapon: SetData builds 30 PlayerBullet instances from bulletPrefab, and each
 * shot reuses the first inactive one, fires it and starts recoil. Aim comes from
 * UpdateRotationGoal, which points straight along +z while idle and, when targeting or locked on,
 * at the free-shoot point or at the target shifted along z to lead moving vehicles. Heat drains on
 * every shoot-state update outside the cooldown states. OnDestroy destroys the pooled bullets
 * itself, because they are instantiated as separate objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponPlasma : WeaponScript {

    //-------------------------------------------------------------------------
    // Consts
    //-------------------------------------------------------------------------
    static int BULLET_COUNT = 30;
    /// <summary>
    /// This lead scales with target depth: the full 70 is added at z 700, on top of the fixed 3
    /// below.
    /// </summary>
    static float PERCENTUAL_TARGET_ANTICIPATION = 70; //meters
    static float DEFINITE_TARGET_ANTICIPATION = 3.0f; //meters
		
	//-------------------------------------------------------------------------
	// VARS
	//-------------------------------------------------------------------------
    [SerializeField] GameObject bulletPrefab;
    [SerializeField] Vector3 m_BulletPosition;
	
	/// <summary>
	/// Built once by CreateBulletArray. The firing and freeze methods index it without a null
	/// check, so SetData must have run with an upgrade set.
	/// </summary>
	private List<PlayerBullet> m_BulletScripts;
	
	//-------------------------------------------------------------------------
	// EVENT FUNCTIONS
	//-------------------------------------------------------------------------
	void OnDestroy() {
        if (m_BulletScripts != null) {
            for (int i = 0; i < m_BulletScripts.Count; ++i) {
                if (m_BulletScripts[i] != null && m_BulletScripts[i].gameObject != null) {
					Destroy(m_BulletScripts[i].gameObject);
				}
            }
        }
	}
	
	//-------------------------------------------------------------------------
	// Functions
	//-------------------------------------------------------------------------
	public override void SetData(Transform shipTransform) {
		base.SetData(shipTransform);
		
		CreateBulletArray();
	}

	protected override void UpdateShootState()
    {
		base.UpdateShootState();
		// The cooldown states skip heat decay, so heat drains only while the weapon is outside
		// cooldown.
		switch (m_ShootState)
        {
            case EShootState.CoolDownPause:
            case EShootState.CoolDownAction: {
				break;
			}	
            default:
            {
                DecreaseHeatProgress();
                break;
		    }
		}
	}
	
	protected override void SwitchWeaponState(EWeaponState state)
    {
		base.SwitchWeaponState(state);
		switch (m_WeaponState)
        {
            case EWeaponState.Idle:
            {
                // Sets the one-second pause that IdleRotate waits out before turning back to the
                // forward aim.
                m_WaitTimer = 1.0f;
                break;
            }
		}
	}
	
	protected override void IdleRotate()
    {
		// Idle turning is off entirely while m_RotationTime is not positive.
		if (m_RotationTime <= 0.0f)
			return;

		// After the wait, the turn eases over a fixed one second with Slerp while the goal is
		// recomputed every frame, so a moving goal is followed.
		if (m_WaitTimer > 0.0f)
        {
			m_WaitTimer -= Time.deltaTime;
			return;
		}

		float rotationTime = 1.0f;

		m_RotationTimer += Time.deltaTime;

		if (m_RotationTimer > rotationTime)
			m_RotationTimer = rotationTime;

		UpdateRotationGoal();

		m_TempVector = Vector3.Slerp(m_RotationStart,
                                     m_RotationGoal,
                                     m_RotationTimer/rotationTime);

		m_MyTransform.rotation = Quaternion.LookRotation(m_TempVector);
	}
	
	protected override void UpdateRotationGoal()
    {
		switch (m_WeaponState)
        {
            case EWeaponState.Idle:
            {
                // The goal becomes (0, 0, 50), pointing straight along world forward whatever the
                // position.
                m_TempVector = m_MyTransform.position;
                m_TempVector.z += 50;
                m_RotationGoal = (m_TempVector - m_MyTransform.position);
                break;
            }
            case EWeaponState.Targeting:
            case EWeaponState.LockedOn:
            {
                if (m_FreeShooting)
                {
                    m_RotationGoal = m_FreeShootPos - m_MyTransform.position;
                }
                else if (m_TargetObject != null)
                {
                    // Aproximate height of muzzle on truck
                    float height = 0;
                
                    // Compensate target position for obstacle speed and player speed
                    float percentage = 0;
                    float compensation = 0;

                    switch (m_TargetType)
                    {
                        case EObstacleType.Car:
                        case EObstacleType.Copter:
                        case EObstacleType.Train:
                            {
                                // Example: a target at z 350 gives percentage 0.5 and anticipation
                                // 0.5 × 70 + 3 = 38, which is +38 for a back target and -38
                                // otherwise; at SpeedPercentage 0.5 the aim point then moves 19
                                // along forward. Other obstacle types get no compensation.
                                percentage = m_TargetTransform.position.z / 700;
                                float anticipation = percentage * PERCENTUAL_TARGET_ANTICIPATION;
                                anticipation += DEFINITE_TARGET_ANTICIPATION;
                                compensation = m_BackTarget ? anticipation : -anticipation;
                                compensation *= Game.SpeedManager.SpeedPercentage;  
                                break;
                            }
                    }
                    Vector3 target = (m_TargetTransform.position + 
                        height * Vector3.up + 
                        compensation * Vector3.forward);

                    m_RotationGoal = target - m_MyTransform.position;
                }
                break;
            }
        }
    }
	
	protected override void FireTarget()
    { 
		// Nothing fires unless the target is active and a bullet is free; when all 30 are in
		// flight the shot, including base.FireTarget, is skipped.
		if (m_TargetObject != null && m_TargetObject.activeSelf)
        {
            for (int i = 0; i < m_BulletScripts.Count; ++i)
            {
				if (!m_BulletScripts[i].gameObject.activeSelf)
                {
					base.FireTarget();
                    
                    // The bullet is configured and fired before it is activated, and the loop
                    // stops at the first free entry, so one call launches one bullet.
                    m_BulletScripts[i].FreeShooting = false;
					
					m_BulletScripts[i].Fire(m_MyTransform,
                                            m_TargetObject, 
                                            m_BulletPosition,
                                            m_Upgrade.BulletSpeed);
					
					m_BulletScripts[i].gameObject.SetActive(true);
					
					SwitchRecoilState(ERecoilState.RecoilIn);
					
					break;
				}
			}
		}
	}

    protected override void FireFree()
    {
        
		// Unlike FireTarget, base.FireFree runs even when no pooled bullet is free.
		base.FireFree();		
        for (int i = 0; i < m_BulletScripts.Count; ++i)
        {
			if (!m_BulletScripts[i].gameObject.activeSelf)
            {
				m_BulletScripts[i].FreeShooting = true;
                m_BulletScripts[i].Fire(m_MyTransform, m_BulletPosition, m_Upgrade.BulletSpeed);
				m_BulletScripts[i].gameObject.SetActive(true);
                SwitchRecoilState(ERecoilState.RecoilIn);
				break;
			}
		}
    }
	
	public override void FreezeBullets()
    {
        // Only bullets in flight are frozen, or in UnfreezeBullets given their velocity back;
        // inactive pool entries are left alone.
        for (int i = 0; i < m_BulletScripts.Count; ++i) 
        {
            if (m_BulletScripts[i].gameObject.activeSelf)
            {
                    m_BulletScripts[i].FreezeBullet();
            }
        }	
	}

	public override void UnfreezeBullets()
    {
        for (int i = 0; i < m_BulletScripts.Count; ++i) 
        {
            if (m_BulletScripts[i].gameObject.activeSelf)
            {
                m_BulletScripts[i].SetVelocity();
            }
        }	
	}

	void CreateBulletArray()
    {		
		// The guard stops repeated SetData calls from building a second pool; with no upgrade the
		// list stays null.
		if (m_BulletScripts == null && m_Upgrade != null)
        {
			m_BulletScripts = new List<PlayerBullet>();

			for (int i = 0; i < BULLET_COUNT; i++)
            {
				GameObject newBullet =
                    (GameObject) Instantiate(bulletPrefab);
					
                PlayerBullet script = newBullet.GetComponent<PlayerBullet>();
                script.Init();
                m_BulletScripts.Add(script);
			}
		}
	}

}
