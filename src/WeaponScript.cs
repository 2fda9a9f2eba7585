/*
 * Drives one ship-mounted weapon each frame through three state machines: aiming (Idle,
 * WaitToTarget, Targeting, LockedOn), firing and heat (Waiting, Shooting, CoolDownPause,
 * CoolDownAction, OverDrivePause), and a recoil curve. SetData must run first: it loads stats from
 * the ship's upgrade for this slot, binds the ship transform and places the weapon. TargetEnemy or
 * TargetFree starts aiming, and only while the shoot state is Waiting. The weapon rotates until it
 * locks on, fires on the next update, then Stop returns it to Idle and either Waiting or an
 * overheat cooldown. Heat and cooldown progress go to the player manager's overheat display, and
 * left and right lasers alternate shots through the shared WaitForShot flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponScript : MonoBehaviour
{
    public EMovementState MovementState
    {
        get { return m_MovementState; }
    }

    public EWeaponSlot Slot
    {
        get { return m_Slot; }
        set { m_Slot = value; }
    }

    public float Damage
    {
        get { return m_Damage; }
    }

    public float ChargeSoundPitch
    {
        get { return m_ChargeSoundPitch; }
    }

    /// <summary>
    /// True only for weapons with m_EveryOtherShot set (lasers), so other weapons report false
    /// whatever m_WaitForShot holds.
    /// </summary>
    public bool WaitForShot
    {
        get { return m_EveryOtherShot && m_WaitForShot; }
        set { m_WaitForShot = value; }
    }

    /// <summary>
    /// Covers both overheat phases: the fixed pause and the timed cooldown that follows it.
    /// </summary>
    public bool IsOverheat
    {
        get { return m_ShootState == EShootState.CoolDownPause || m_ShootState == EShootState.CoolDownAction; }
    }

    /// <summary>
    /// Seconds a side weapon takes to lerp to its new offset after the ship moves; the top weapon
    /// uses the slower value below.
    /// </summary>
    private static float SIDE_WEAPON_FOLLOW_TIME = 0.15f;
    private static float TOP_WEAPON_FOLLOW_TIME = 0.25f;
    /// <summary>
    /// Delay used by the WaitToTarget state before rotation toward the target begins.
    /// </summary>
    private static float WAIT_TO_TARGET_TIME = 0.25f;

    [SerializeField]
    private AnimationCurve recoilCurveIn;
    [SerializeField]
    private AnimationCurve recoilCurveOut;
    [SerializeField]
    private float recoilInMaxTime;
    [SerializeField]
    private float recoilOutMaxTime;
    [SerializeField]
    private ParticleSystem chargeGlow;
    [SerializeField]
    private GameObject chargeEffectPrefab;
    [SerializeField]
    private Vector3 chargePosition;

    private GameObject m_ChargeGlowObject;

    protected ParticleSystem m_ChargeEffectSystem;
    private ParticleSystem.Particle[] m_ChargeEffectParticles;
    private Transform m_ChargeTransform;

    protected EWeaponState m_WeaponState;
    protected EShootState m_ShootState;
    protected EMovementState m_MovementState;
    protected ERecoilState m_RecoilState;
    private float m_RecoilTimer;

    protected Transform m_MyTransform;
    protected Transform m_ShipTransform;
    protected Transform m_TargetTransform;
    protected Vector3 m_TempVector;

    protected Vector3 m_RotationStart;
    protected Vector3 m_RotationGoal;

    private float m_ChargeSoundPitch;
    protected int m_ChargeSoundIndex;

    private Vector3 m_PreviousShipPos;
    private Vector3 m_MoveStart;
    private Vector3 m_MoveTo;
    private Vector3 m_PosFromShipTop;
    private Vector3 m_PosFromShipLeft;
    private Vector3 m_PosFromShipRight;
    private Vector3 m_LastTargetPos;
    private float m_MoveTimer;
    /// <summary>
    /// Backward displacement along the weapon's facing, sampled from the recoil curves; zero while
    /// recoil is Waiting.
    /// </summary>
    private float m_RecoilPosZ;
    /// <summary>
    /// The offset added last frame; UpdatePosition subtracts it before adding a new one, so recoil
    /// never builds up.
    /// </summary>
    private Vector3 m_RecoilOffset;

    protected PlayerScript m_Player;
    protected GameObject m_ProjectileObject;

    protected GameObject m_TargetObject;
    protected ObstacleScript m_TargetScript;
    protected EObstacleType m_TargetType;
    protected ELevelPath m_TargetPath;
    protected bool m_BackTarget;
    protected Vector3 m_FreeShootPos;
    protected bool m_FreeShooting;
    protected EWeaponSlot m_Slot;
    protected ShipUpgrade m_Upgrade;
    protected float m_Damage;
    /// <summary>
    /// Heat added per shot; compare with m_HeatProgress, where 1.0 or more sends the weapon into
    /// cooldown when it stops.
    /// </summary>
    protected float m_HeatPoints;
    protected float m_HeatProgress;
    protected float m_RotationTimer;
    protected float m_CooldownPauseTimer;
    protected float m_CooldownActionTimer;
    protected float m_ShootTimer;
    protected float m_OverdrivePauseTimer;
    protected float m_WaitTimer;

    protected float m_RotationTime;
    protected float m_OverHeatPauseTime;
    protected float m_OverHeatCooldownTime;
    protected float m_NormalCooldownSpeed;
    protected float m_ShootTime;

    /// <summary>
    /// Distance after which GoAway is called; -1000 from SetData (or any value of zero or less)
    /// turns that check off.
    /// </summary>
    protected int m_ActiveDistance;
    /// <summary>
    /// Level distance when the weapon began counting; -1000 means not yet recorded, and
    /// UpdatePosition records it on its first run.
    /// </summary>
    protected int m_StartDistance;

    /// <summary>
    /// Set only for laser weapons; enables the left/right alternation in UpdateEveryOtherShot.
    /// </summary>
    private bool m_EveryOtherShot;
    private bool m_WaitForShot;

    private bool m_CanMove;

    protected List<EObstacleType> m_ValidTargetTypes;

    public EShipSlot ShipSlot
    {
        get { return m_Upgrade.SlotType; }
    }

    public EWeaponType WeaponType
    {
        get { return m_Upgrade.WeaponType; }
    }

    public GameObject TargetObject
    {
        get { return m_TargetObject; }
        set { m_TargetObject = value; }
    }

    public ObstacleScript TargetScript
    {
        get { return m_TargetScript; }
    }

    /// <summary>
    /// Caches the transform and zeroes motion vectors, then calls Stop to put both state machines
    /// in their resting states.
    /// </summary>
    protected virtual void Start()
    {
        if (m_MyTransform == null)
        {
            m_MyTransform = gameObject.transform;
        }

        m_RotationStart = Vector3.zero;
        m_RotationGoal = Vector3.zero;
        m_PreviousShipPos = Vector3.zero;
        m_MoveStart = Vector3.zero;
        m_MoveTo = Vector3.zero;

        Stop();
    }

    /// <summary>
    /// Destroys the charge effect object that SetData instantiated as a separate object.
    /// </summary>
    public virtual void Clear()
    {
        if (m_ChargeTransform != null)
        {
            Destroy(m_ChargeTransform.gameObject);
        }
    }

    /// <summary>
    /// Returns false while the game is paused so an override can tell whether the base update ran.
    /// Shoot state runs before weapon state, so a lock reached this frame fires on the next frame.
    /// </summary>
    protected virtual bool Update()
    {
        if (!CanUpdate())
        {
            return false;
        }

        // A target deactivated elsewhere is dropped here; UpdateWeaponStop below then sees the
        // null target and stops a non-free weapon.
        if (m_TargetObject != null)
        {
            if (!m_TargetObject.activeSelf)
            {
                m_TargetObject = null;
            }
        }

        UpdateShootState();
        UpdateWeaponState();
        UpdateRecoilState();

        UpdateWeaponStop();
        UpdatePosition();

        return true;
    }

    protected virtual void UpdateWeaponState()
    {
        switch (m_WeaponState)
        {
            case EWeaponState.Idle:
                IdleRotate();
                break;
            case EWeaponState.WaitToTarget:
                // While waiting, the countdown only runs while the target stays in range, or
                // always when free shooting. Leaving range stops the weapon entirely.
                if (IsInRange() || m_FreeShooting)
                {
                    m_WaitTimer -= Time.deltaTime;
                    if (m_WaitTimer <= 0.0f)
                    {
                        SwitchWeaponState(EWeaponState.Targeting);
                    }
                }
                else
                {
                    Stop();
                }
                break;
            case EWeaponState.Targeting:
                if (IsInRange() || m_FreeShooting)
                {
                    TargetRotate();
                    UpdateChargeEffect();
                }
                else
                {
                    Stop();
                }
                break;
            // Losing range while locked on only returns aiming to Idle, unlike the earlier states,
            // which call Stop and also reset the shoot state.
            case EWeaponState.LockedOn:
                if (IsInRange() || m_FreeShooting)
                {
                    LockedRotate();
                }
                else
                {
                    SwitchWeaponState(EWeaponState.Idle);
                }
                break;
        }
    }

    /// <summary>
    /// Advances the firing and heat cycle. Shooting is entered only from Waiting when CanFire
    /// holds, and firing happens inside SwitchShootState on entry.
    /// </summary>
    protected virtual void UpdateShootState()
    {
        switch (m_ShootState)
        {
            case EShootState.Waiting:
                if (CanFire())
                {
                    SwitchShootState(EShootState.Shooting);
                }
                break;
            case EShootState.Shooting:
                // m_ShootTimer starts at m_ShootTime; when it runs out, Stop chooses Waiting or
                // CoolDownPause from the current heat.
                m_ShootTimer -= Time.deltaTime;
                if (m_ShootTimer <= 0.0f)
                {
                    Stop();

                    // During overcharge the state Stop picked is replaced with a pause lasting the
                    // upgrade's OverDriveTime.
                    if (Game.PlayerManager.OverCharge)
                    {
                        SwitchShootState(EShootState.OverDrivePause);
                    }
                }
                break;
            case EShootState.CoolDownPause:
                m_CooldownPauseTimer -= Time.deltaTime;
                if (m_CooldownPauseTimer <= 0.0f)
                {
                    SwitchShootState(EShootState.CoolDownAction);
                }
                break;
            case EShootState.CoolDownAction:
                // Overcharge ends a running cooldown at once; heat was already zeroed when
                // CoolDownPause began.
                if (Game.PlayerManager.OverCharge)
                {
                    m_CooldownActionTimer = 0.0f;
                    UpdateOverheatBar();

                    SwitchShootState(EShootState.Waiting);
                }
                else
                {
                    DecreaseCooldownActionTime();
                    if (m_CooldownActionTimer <= 0.0f)
                    {
                        // Clearing the hold lets a laser waiting for its partner fire again after
                        // its own cooldown.
                        m_WaitForShot = false;
                        SwitchShootState(EShootState.Waiting);
                    }
                }
                break;
            case EShootState.OverDrivePause:
                m_OverdrivePauseTimer -= Time.deltaTime;
                if (m_OverdrivePauseTimer <= 0.0f)
                {
                    // FireTarget and FireFree skip the alternation during overcharge, so it is
                    // applied here once the pause ends.
                    UpdateEveryOtherShot();
                    
                    SwitchShootState(EShootState.Waiting);
                }
                break;
        }
    }

    /// <summary>
    /// Plays recoil as two curves in sequence, RecoilIn then RecoilOut, then rests. Example:
    /// recoilInMaxTime 0.1 with 0.04 s frames gives timer 0.04, 0.08, then 0.12 clamped to 0.1; the
    /// In curve is sampled at 0.1 and the state moves to RecoilOut with the timer reset.
    /// </summary>
    protected virtual void UpdateRecoilState()
    {
        if (m_RecoilState == ERecoilState.Waiting)
        {
            return;
        }

        bool done = false;
        m_RecoilTimer += Time.deltaTime;

        // The timer is clamped to the phase length before sampling, so the last sample of each
        // phase is exactly at its end time.
        if (m_RecoilState == ERecoilState.RecoilIn && m_RecoilTimer >= recoilInMaxTime)
        {
            m_RecoilTimer = recoilInMaxTime;
            done = true;
        }
        else if (m_RecoilState == ERecoilState.RecoilOut && m_RecoilTimer >= recoilOutMaxTime)
        {
            m_RecoilTimer = recoilOutMaxTime;
            done = true;
        }

        switch (m_RecoilState)
        {
            case ERecoilState.RecoilIn:
                m_RecoilPosZ = recoilCurveIn.Evaluate(m_RecoilTimer);
                break;
            case ERecoilState.RecoilOut:
                m_RecoilPosZ = recoilCurveOut.Evaluate(m_RecoilTimer);
                break;
        }

        if (done)
        {
            if (m_RecoilState == ERecoilState.RecoilIn)
            {
                SwitchRecoilState(ERecoilState.RecoilOut);
            }
            else if (m_RecoilState == ERecoilState.RecoilOut)
            {
                SwitchRecoilState(ERecoilState.Waiting);
            }
        }
    }

    /// <summary>
    /// Stops any non-idle weapon whose ship is gone or, outside free shooting, whose target is
    /// null, inactive or out of range by the non-strict check. Returns whether it stopped.
    /// </summary>
    private bool UpdateWeaponStop()
    {
        bool doStop = false;

        if (m_WeaponState != EWeaponState.Idle)
        {
            if (m_ShipTransform == null)
            {
                doStop = true;
            }

            if (!m_FreeShooting)
            {
                if (m_TargetObject == null)
                {
                    doStop = true;
                }
                else if (!m_TargetObject.activeSelf)
                {
                    doStop = true;
                }
                else if (!IsInRange(m_TargetScript, false))
                {
                    doStop = true;
                }
            }
        }

        if (doStop)
        {
            Stop();
        }

        return doStop;
    }

    /// <summary>
    /// Loads this slot's stats from the saved player ship and prepares the weapon for use; m_Slot
    /// must be set beforehand.
    /// </summary>
    public virtual void SetData(Transform shipTransform)
    {
        int level = 0;

        ShipHull ship = SaveManager.PlayerShip;

        // The top slot reads the drone upgrade at the drone slot level; side slots read the ship's
        // current weapon type at its level. Any other slot value leaves m_Upgrade as it was.
        switch (m_Slot)
        {
            case EWeaponSlot.Top:
                level = ship.GetSlotLevel(EShipSlot.Drone);
                m_Upgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Drone, level);
                break;
            case EWeaponSlot.Left:
            case EWeaponSlot.Right:
                level = ship.GetWeaponLevel(ship.WeaponType);
                m_Upgrade = ShipUpgradeData.GetUpgradeItem(ship.WeaponType, level);
                break;
        }

        m_RotationTime = m_Upgrade.RotationTime;
        m_OverHeatPauseTime = m_Upgrade.OverheatPauseTime;
        m_OverHeatCooldownTime = m_Upgrade.OverheatCoolDownTime;
        m_NormalCooldownSpeed = m_Upgrade.NormalCoolDownSpeed;
        m_ShootTime = m_Upgrade.ShootTime;
        m_CooldownPauseTimer = 0.0f;
        m_CooldownActionTimer = 0.0f;
        // Both cooldown timers are zero here, so the display shows the current heat.
        UpdateOverheatBar();

        Transform[] allChildren = gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in allChildren)
        {
            GameObject childObject = child.gameObject;

            // Every child named "projectile" is hidden, and the last one found becomes
            // m_ProjectileObject.
            if (childObject.name == "projectile")
            {
                m_ProjectileObject = childObject;
                m_ProjectileObject.SetActive(false);
            }
        }

        m_ShipTransform = shipTransform;
        m_Player = shipTransform.gameObject.GetComponent<PlayerScript>();

        InitPosition();

        m_ValidTargetTypes = m_Upgrade.GetTargets();
        m_Damage = m_Upgrade.Damage;
        m_HeatPoints = m_Upgrade.HeatPoints;
        // Faster-rotating weapons get a higher charge pitch; for example, RotationTime 0.5 gives
        // pitch 2.
        m_ChargeSoundPitch = 1.0f / m_Upgrade.RotationTime;

        if (chargeGlow != null)
        {
            m_ChargeGlowObject = chargeGlow.gameObject;
            chargeGlow.Stop();
            m_ChargeGlowObject.SetActive(false);
        }

        if (chargeEffectPrefab != null)
        {
            // The charge effect is a separate instance, not a child of the weapon;
            // UpdateChargeEffect moves it and Clear destroys it.
            GameObject chargeEffect = (GameObject)Instantiate(chargeEffectPrefab);

            switch (m_Slot)
            {
                case EWeaponSlot.Left:
                    chargeEffect.name = "WeaponChargeLeft";
                    break;
                case EWeaponSlot.Right:
                    chargeEffect.name = "WeaponChargeRight";
                    break;
                case EWeaponSlot.Top:
                    chargeEffect.name = "WeaponChargeTop";
                    break;
            }

            m_ChargeTransform = chargeEffect.transform;
            m_ChargeEffectSystem = chargeEffect.GetComponent<ParticleSystem>();
            // Buffer for StopChargeEffect; at most 100 live particles are read and shrunk.
            m_ChargeEffectParticles = new ParticleSystem.Particle[100];
        }

        m_EveryOtherShot = false;
        if (WeaponType == EWeaponType.Laser)
        {
            m_EveryOtherShot = true;
        }

        // Sentinel values: the active distance turns off the GoAway check, and the start distance
        // is filled in on the first UpdatePosition.
        m_ActiveDistance = -1000;
        m_StartDistance = -1000;

        SwitchRecoilState(ERecoilState.Waiting);
        Appear();
    }

    public void ResetTraveledDistance()
    {
        m_StartDistance = Game.Level.TraveledDistance;
    }

    /// <summary>
    /// Aims at a fixed world point instead of an obstacle. Refused without a ship or unless the
    /// shoot state is Waiting, so it cannot interrupt a shot, a cooldown or an overdrive pause.
    /// </summary>
    public bool TargetFree(Vector3 freeShootPos, bool waitFirst)
    {
        if (m_ShipTransform == null)
        {
            return false;
        }

        if (m_ShootState != EShootState.Waiting)
        {
            return false;
        }

        m_FreeShootPos = freeShootPos;
        m_FreeShooting = true;
        m_BackTarget = false;
        
        // waitFirst adds the WAIT_TO_TARGET_TIME delay before rotation starts.
        if (waitFirst)
        {
            SwitchWeaponState(EWeaponState.WaitToTarget);
        }
        else
        {
            SwitchWeaponState(EWeaponState.Targeting);
        }

        return true;
    }

    /// <summary>
    /// Starts aiming at an active obstacle under the same ship and shoot-state conditions as
    /// TargetFree. Returns false when nothing was started.
    /// </summary>
    public virtual bool TargetEnemy(GameObject targetObject, bool waitFirst)
    {
        if (m_ShipTransform == null)
        {
            return false;
        }

        if (targetObject == null || !targetObject.activeSelf)
        {
            return false;
        }

        if (m_ShootState != EShootState.Waiting)
        {
            return false;
        }

        // Non-laser weapons reject re-targeting the object they already hold; lasers may be given
        // the same target again.
        if (WeaponType != EWeaponType.Laser)
        {
            if (m_TargetObject != null && targetObject == m_TargetObject)
            {
                return false;
            }
        }

        m_TargetObject = targetObject;
        m_TargetTransform = targetObject.transform;
        m_TargetScript = targetObject.GetComponent<ObstacleScript>();
        ObstacleScript targetScript = targetObject.GetComponent<ObstacleScript>();
        m_TargetType = targetScript.ObstacleType;
        m_TargetPath = targetScript.ObjectPath;
        m_FreeShooting = false;
        m_BackTarget = false;

        // For trains, m_BackTarget takes the train's reverse flag; the target script is cast to
        // Train here, so a Train obstacle must carry that script.
        if (m_TargetType == EObstacleType.Train)
        {
            Train train = (Train)targetScript;
            m_BackTarget = train.ReverseTrain;
        }

        if (waitFirst)
        {
            SwitchWeaponState(EWeaponState.WaitToTarget);
        }
        else
        {
            SwitchWeaponState(EWeaponState.Targeting);
        }

        return true;
    }

    /// <summary>
    /// Linear search of the upgrade's target list; before SetData the list is null and every type
    /// is rejected.
    /// </summary>
    public bool IsValidTarget(EObstacleType type)
    {
        bool valid = false;

        if (m_ValidTargetTypes != null)
        {
            foreach (EObstacleType possibleType in m_ValidTargetTypes)
            {
                if (possibleType == type)
                {
                    valid = true;
                    break;
                }
            }
        }

        return valid;
    }

    /// <summary>
    /// Free means fully at rest: not aiming and not shooting, cooling or paused.
    /// </summary>
    public bool IsFree()
    {
        return m_WeaponState == EWeaponState.Idle && m_ShootState == EShootState.Waiting;
    }

    /// <summary>
    /// WaitToTarget does not count as tracking; only active rotation or a lock does.
    /// </summary>
    public bool IsTrackingTarget(GameObject targetObject)
    {
        if (m_WeaponState == EWeaponState.Targeting || m_WeaponState == EWeaponState.LockedOn)
        {
            if (m_TargetObject != null && m_TargetObject.activeSelf && m_TargetObject == targetObject)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Requires an active target with an enabled ObstacleScript, then applies the non-strict range
    /// check.
    /// </summary>
    protected bool IsInRange()
    {
        if (m_TargetObject != null && m_TargetObject.activeSelf && m_TargetScript != null && m_TargetScript.enabled)
        {
            return IsInRange(m_TargetScript, false);
        }

        return false;
    }

    /// <summary>
    /// Decides whether an obstacle is in front of this weapon by comparing the target's z with the
    /// weapon's z plus a minimum range chosen by slot, weapon and target type. Negative ranges
    /// reach behind the weapon. Example: a left laser at z 2 with a car (default 10) needs the car
    /// at z 12 or more.
    /// </summary>
    public virtual bool IsInRange(ObstacleScript script, bool strictCheck)
    {
        Transform targetTransform = script.gameObject.transform;
        EObstacleType targetType = script.ObstacleType;
        bool inRange = false;
        bool checkTopRange = false;
        float minimumRange = 0.0f;

        // Drone weapons reach interceptors from 5 units ahead and everything else from 30. Weapon
        // types not listed below keep a minimum range of 0.
        if (ShipSlot == EShipSlot.Drone)
        {
            switch (targetType)
            {
                case EObstacleType.Interceptor:
                    minimumRange = 5.0f;
                    break;
                default:
                    minimumRange = 30.0f;
                    break;
            }
        }
        else
        {
            switch (WeaponType)
            {
                case EWeaponType.Laser:
                    switch (targetType)
                    {
                        case EObstacleType.Interceptor:
                        case EObstacleType.Chaser:
                            minimumRange = -10.0f;
                            break;
                        case EObstacleType.Pickup:
                            minimumRange = -15.0f;
                            break;
                        default:
                            minimumRange = 10.0f;
                            break;
                    }
                    break;
                case EWeaponType.Plasma:
                    switch (targetType)
                    {
                        case EObstacleType.Interceptor:
                        case EObstacleType.Chaser:
                            minimumRange = -10.0f;
                            break;
                        case EObstacleType.Pickup:
                            minimumRange = -15.0f;
                            break;
                        default:
                            minimumRange = 12.0f;
                            break;
                    }
                    break;
            }
        }

        if (m_Slot == EWeaponSlot.Left)
        {
            if (targetTransform.position.z >= m_MyTransform.position.z + minimumRange)
            {
                // The strict check also limits each side weapon to its own half: left only targets
                // obstacles left of the ship, right only those to its right.
                if (strictCheck)
                {
                    if (targetTransform.position.x < m_ShipTransform.position.x)
                    {
                        inRange = true;
                    }
                }
                else
                {
                    inRange = true;
                }
            }
        }
        else if (m_Slot == EWeaponSlot.Right)
        {
            if (targetTransform.position.z >= m_MyTransform.position.z + minimumRange)
            {
                if (strictCheck)
                {
                    if (targetTransform.position.x > m_ShipTransform.position.x)
                    {
                        inRange = true;
                    }
                }
                else
                {
                    inRange = true;
                }
            }
        }
        else if (m_Slot == EWeaponSlot.Top)
        {
            // The top weapon only considers interceptors or obstacles on the player's current
            // path, and strictCheck has no effect on it.
            if (targetType == EObstacleType.Interceptor)
            {
                checkTopRange = true;
            }
            else if (script.ObjectPath == m_Player.CurrentPath)
            {
                checkTopRange = true;
            }

            if (checkTopRange)
            {
                // Targets below y 0 are out of range for the top weapon.
                if (targetTransform.position.y >= 0)
                {
                    if (targetTransform.position.z >= (m_MyTransform.position.z + minimumRange))
                    {
                        inRange = true;
                    }
                }

                if (inRange)
                {
                    switch (targetType)
                    {
                        case EObstacleType.Car:
                        case EObstacleType.Copter:
                        case EObstacleType.Train:
                            {
                                // Ground and air vehicles must also be within the right path's x
                                // plus 4 on either side; with a right path x of 6, x must lie
                                // between -10 and 10.
                                if (targetTransform.position.x < -(Game.Level.GetLevelPathX(ELevelPath.Right) + 4) ||
                                    targetTransform.position.x > Game.Level.GetLevelPathX(ELevelPath.Right) + 4)
                                {
                                    inRange = false;
                                }
                                break;
                            }
                    }
                }
            }
        }

        return inRange;
    }

    /// <summary>
    /// True only when already locked on this exact target while the shoot state is anything other
    /// than Waiting.
    /// </summary>
    public bool CanFireImmediately(GameObject targetObject)
    {
        if (IsLockedOn(targetObject) && !CanFire())
        {
            return true;
        }

        return false;
    }

    public virtual void FreezeBullets()
    {
    }

    public virtual void UnfreezeBullets()
    {
    }

    /// <summary>
    /// Firing needs a lock and a shoot state of Waiting; UpdateShootState checks it every frame.
    /// </summary>
    protected virtual bool CanFire()
    {
        if (m_WeaponState == EWeaponState.LockedOn && m_ShootState == EShootState.Waiting)
        {
            return true;
        }

        return false;
    }

    protected bool IsLockedOn()
    {
        if (m_WeaponState == EWeaponState.LockedOn && m_TargetObject != null && m_TargetObject.activeSelf)
        {
            return true;
        }

        return false;
    }

    private bool IsLockedOn(GameObject targetObject)
    {
        if (m_WeaponState == EWeaponState.LockedOn && m_TargetObject != null && m_TargetObject.activeSelf && m_TargetObject == targetObject)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Every switch silences the charge sound and effect first, stores the new state, then
    /// recomputes the rotation goal for that state.
    /// </summary>
    protected virtual void SwitchWeaponState(EWeaponState state)
    {
        if (m_ChargeSoundIndex != -1)
        {
            StopChargeSound();
        }
        m_ChargeSoundIndex = -1;

        StopChargeEffect();

        switch (state)
        {
            case EWeaponState.Idle:
                m_WaitTimer = 0.0f;
                // Idle rotation starts from the current facing, so the weapon eases back to
                // forward from wherever it was aiming.
                m_RotationStart = m_MyTransform.forward;
                m_RotationTimer = 0.0f;

                if (chargeGlow != null && m_ChargeGlowObject.activeSelf)
                {
                    chargeGlow.Stop();
                    m_ChargeGlowObject.SetActive(false);
                }

                break;
            case EWeaponState.WaitToTarget:
                m_WaitTimer = WAIT_TO_TARGET_TIME;
                break;
            case EWeaponState.Targeting:
                m_RotationStart = m_MyTransform.forward;
                m_RotationTimer = 0.0f;

                // chargeGlow's object is cached in SetData, so m_ChargeGlowObject is assumed set
                // whenever chargeGlow is.
                if (chargeGlow != null)
                {
                    m_ChargeGlowObject.SetActive(true);
                    chargeGlow.Play();
                }

                if (m_ChargeEffectSystem != null)
                {
                    // Positions the effect at the muzzle before Play so it does not flash at a
                    // stale location.
                    UpdateChargeEffect();
                    m_ChargeEffectSystem.Play();
                }

                break;
            case EWeaponState.LockedOn:
                if (chargeGlow != null)
                {
                    if (m_ChargeGlowObject.activeSelf)
                    {
                        chargeGlow.Stop();
                        m_ChargeGlowObject.SetActive(false);
                    }
                }
                break;
        }

        // The state is stored before UpdateRotationGoal because the goal depends on it.
        m_WeaponState = state;
        UpdateRotationGoal();
    }

    /// <summary>
    /// Per-state setup before m_ShootState is stored. The cooldown setters update the display while
    /// the previous state is still in m_ShootState.
    /// </summary>
    protected virtual void SwitchShootState(EShootState state)
    {
        switch (state)
        {
            // Entering Shooting fires immediately and starts the shot timer.
            case EShootState.Shooting:
                m_ShootTimer = m_ShootTime;
                if (m_FreeShooting)
                {
                    FireFree();
                }
                else
                {
                    FireTarget();
                }
                break;
            case EShootState.CoolDownPause:
                SetCooldownPauseTime(m_OverHeatPauseTime);
                // Heat resets when the overheat pause begins; the cooldown timers then drive the
                // display.
                m_HeatProgress = 0.0f;
                break;
            case EShootState.CoolDownAction:
                SetCooldownActionTime(m_OverHeatCooldownTime);
                break;
            case EShootState.OverDrivePause:
                m_OverdrivePauseTimer = m_Upgrade.OverDriveTime;
                break;
        }

        m_ShootState = state;
    }

    /// <summary>
    /// Every switch restarts the recoil timer; returning to Waiting also removes the recoil offset.
    /// </summary>
    protected virtual void SwitchRecoilState(ERecoilState state)
    {
        switch (state)
        {
            case ERecoilState.Waiting:
                m_RecoilPosZ = 0.0f;
                break;
        }

        m_RecoilState = state;
        m_RecoilTimer = 0.0f;
    }

    /// <summary>
    /// Eases back to facing world forward over twice the rotation time; for example, RotationTime
    /// 0.4 gives 0.8 s. A rotation time of zero or less turns rotation off.
    /// </summary>
    protected virtual void IdleRotate()
    {
        if (m_RotationTime <= 0.0f)
        {
            return;
        }

        if (m_WaitTimer > 0.0f)
        {
            m_WaitTimer -= Time.deltaTime;
            return;
        }

        float rotationTime = m_RotationTime * 2.0f;

        m_RotationTimer += Time.deltaTime;
        if (m_RotationTimer > rotationTime)
        {
            m_RotationTimer = rotationTime;
        }

        UpdateRotationGoal();

        // Slerp from the facing at the switch to the goal, by the fraction of time elapsed.
        m_TempVector = Vector3.Slerp(m_RotationStart, m_RotationGoal, m_RotationTimer / rotationTime);
        m_MyTransform.rotation = Quaternion.LookRotation(m_TempVector);
    }

    /// <summary>
    /// Turns toward the target over m_RotationTime, recomputing the goal each frame so a moving
    /// target is followed. Example: RotationTime 0.5 at 60 fps locks after 30 frames.
    /// </summary>
    protected virtual void TargetRotate()
    {
        if (m_RotationTime <= 0.0f)
        {
            return;
        }

        if (!m_FreeShooting)
        {
            if (m_TargetObject == null || (m_TargetObject != null && !m_TargetObject.activeSelf))
            {
                return;
            }
        }

        float rotationTime = m_RotationTime;

        m_RotationTimer += Time.deltaTime;
        if (m_RotationTimer > rotationTime)
        {
            m_RotationTimer = rotationTime;
        }

        UpdateRotationGoal();

        m_TempVector = Vector3.Slerp(m_RotationStart, m_RotationGoal, m_RotationTimer / rotationTime);
        m_MyTransform.rotation = Quaternion.LookRotation(m_TempVector);

        // The clamp above makes the timer equal rotationTime exactly on the final frame, which is
        // what triggers the lock.
        if (m_RotationTimer == rotationTime)
        {
            SwitchWeaponState(EWeaponState.LockedOn);
        }
    }

    /// <summary>
    /// Once locked, the weapon snaps straight to the goal each frame with no easing.
    /// </summary>
    protected virtual void LockedRotate()
    {
        UpdateRotationGoal();
        m_MyTransform.rotation = Quaternion.LookRotation(m_RotationGoal);
    }

    /// <summary>
    /// Sets slot offsets from the ship and a starting position. Side weapons are placed at once;
    /// the top weapon is not moved here.
    /// </summary>
    private void InitPosition()
    {
        Vector3 shipPos = m_ShipTransform.position;
        m_PreviousShipPos = shipPos;

        m_PosFromShipTop = new Vector3(0.0f, 15.0f, 0.0f);
        m_PosFromShipLeft = new Vector3(-3.0f, 2.8f, 1.809f);
        m_PosFromShipRight = new Vector3(3.0f, 2.8f, 1.809f);

        float xPos = 0.0f;
        float yPos = 2.8f;
        float zPos = 1.809f;

        if (m_Slot == EWeaponSlot.Left)
        {
            xPos = -3.0f;
        }
        else if (m_Slot == EWeaponSlot.Right)
        {
            xPos = 3.0f;
        }

        if (m_Slot == EWeaponSlot.Top)
        {
            yPos = 15.0f;
        }

        if (m_MyTransform == null)
        {
            m_MyTransform = gameObject.transform;
        }

        Vector3 initPos = new Vector3(xPos, yPos, zPos);
        m_MoveStart = initPos;
        m_MoveTo = initPos;

        if (m_Slot != EWeaponSlot.Top)
        {
            m_MyTransform.position = initPos;
        }

        // The move timer starts full, so no follow lerp runs until the ship first moves in x or z.
        if (m_Slot == EWeaponSlot.Top)
        {
            m_MoveTimer = TOP_WEAPON_FOLLOW_TIME;
        }
        else
        {
            m_MoveTimer = SIDE_WEAPON_FOLLOW_TIME;
        }

        m_CanMove = true;
    }

    protected virtual void Appear()
    {
    }

    public virtual void GoAway()
    {
    }

    public virtual void Hidden()
    {
    }

    protected virtual void UpdatePosition()
    {
        if (!m_CanMove)
        {
            return;
        }

        m_MyTransform.position -= m_RecoilOffset;
        m_RecoilOffset = Vector3.zero;

        if (m_StartDistance == -1000)
        {
            ResetTraveledDistance();
        }

        Vector3 shipPos = m_ShipTransform.position;

        // Only x and z movement starts a new follow; vertical ship movement alone is ignored.
        if (shipPos.x != m_PreviousShipPos.x || shipPos.z != m_PreviousShipPos.z)
        {
            m_MoveTimer = 0.0f;
            m_PreviousShipPos = shipPos;
            m_MoveStart = m_MyTransform.localPosition;

            // The top weapon exaggerates the ship's height and depth. Example: ship at (1, 0.5, 4)
            // gives a goal of (1, 3 + 15, 8).
            if (m_Slot == EWeaponSlot.Top)
            {
                shipPos.y *= 6.0f;
                shipPos.z *= 2.0f;
                m_MoveTo = shipPos + m_PosFromShipTop;
            }
            else if (m_Slot == EWeaponSlot.Left)
            {
                m_MoveTo = shipPos + m_PosFromShipLeft;
            }
            else if (m_Slot == EWeaponSlot.Right)
            {
                m_MoveTo = shipPos + m_PosFromShipRight;
            }
        }

        float movementTime = SIDE_WEAPON_FOLLOW_TIME;
        if (m_Slot == EWeaponSlot.Top)
        {
            movementTime = TOP_WEAPON_FOLLOW_TIME;
        }

        // Each new ship movement restarts the lerp from the weapon's current spot, so rapid moves
        // chain smoothly.
        if (m_MoveTimer < movementTime)
        {
            m_MoveTimer += Time.deltaTime;
            if (m_MoveTimer >= movementTime)
            {
                m_MoveTimer = movementTime;
            }

            m_MyTransform.position = Vector3.Lerp(m_MoveStart, m_MoveTo, m_MoveTimer / movementTime);
        }

        // After the weapon has travelled m_ActiveDistance since m_StartDistance, GoAway is called.
        if (m_ActiveDistance > 0)
        {
            int traveledDistance = Game.Level.TraveledDistance - m_StartDistance;
            if (traveledDistance >= m_ActiveDistance)
            {
                GoAway();
            }
        }

        // Recoil is applied after the follow lerp as a backward offset along the weapon's own
        // facing. Because the lerp writes the absolute position each frame while it runs, the
        // offset does not accumulate during the follow. After the lerp finishes the position is
        // no longer rewritten, so the previous frame's offset is removed at the top of this
        // method before the new one is added.
        m_RecoilOffset = m_MyTransform.TransformDirection(Vector3.back) * m_RecoilPosZ;
        m_MyTransform.position += m_RecoilOffset;
    }

    /// <summary>
    /// Idle aims at world +z (a point 50 units ahead minus the weapon's own position). Targeting
    /// and LockedOn aim at the free point or the target transform. WaitToTarget and a missing
    /// target leave the goal unchanged.
    /// </summary>
    protected virtual void UpdateRotationGoal()
    {
        switch (m_WeaponState)
        {
            case EWeaponState.Idle:
                m_TempVector = m_MyTransform.position;
                m_TempVector.z += 50.0f;

                m_RotationGoal = m_TempVector - m_MyTransform.position;
                break;
            case EWeaponState.Targeting:
            case EWeaponState.LockedOn:
                if (m_FreeShooting)
                {
                    m_RotationGoal = m_FreeShootPos - m_MyTransform.position;
                }
                else if (m_TargetObject != null)
                {
                    m_RotationGoal = m_TargetTransform.position - m_MyTransform.position;
                }
                break;
        }
    }

    /// <summary>
    /// Places the charge effect at the weapon, raised by chargePosition.y in world up and pushed
    /// forward along the weapon's facing by chargePosition.z; the x component is not used here.
    /// </summary>
    protected void UpdateChargeEffect()
    {
        if (m_ChargeTransform != null)
        {
            m_ChargeTransform.position = m_MyTransform.position;
            m_ChargeTransform.position += Vector3.up * chargePosition.y;
            m_ChargeTransform.position += m_MyTransform.TransformDirection(Vector3.forward) * chargePosition.z;
            m_ChargeTransform.rotation = m_MyTransform.rotation;
        }
    }

    /// <summary>
    /// Stopping a particle system leaves live particles in place, so their size is set to zero to
    /// make them vanish at once.
    /// </summary>
    private void StopChargeEffect()
    {
        if (m_ChargeEffectSystem != null)
        {
            m_ChargeEffectSystem.Stop();
            int count = m_ChargeEffectSystem.GetParticles(m_ChargeEffectParticles);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    m_ChargeEffectParticles[i].size = 0.0f;
                }
                m_ChargeEffectSystem.SetParticles(m_ChargeEffectParticles, count);
            }
        }
    }

    protected virtual void StopChargeSound()
    {
    }

    /// <summary>
    /// Returns the weapon to rest. Lasers also remove their active target from the player's target
    /// list.
    /// </summary>
    public virtual void Stop()
    {
        if (WeaponType == EWeaponType.Laser)
        {
            if (m_TargetObject != null && m_TargetObject.activeSelf)
            {
                Game.PlayerManager.Player.RemoveTarget(m_TargetObject);
            }
        }

        SwitchWeaponState(EWeaponState.Idle);
        // Heat of 1.0 or more starts the overheat cycle; for example, 0.35 heat per shot reaches
        // 1.05 on the third shot, so the third stop begins cooling.
        if (m_HeatProgress >= 1.0f)
        {
            SwitchShootState(EShootState.CoolDownPause);
        }
        else
        {
            SwitchShootState(EShootState.Waiting);
        }
    }

    /// <summary>
    /// Adds heat, applies laser alternation unless overcharged, and shakes the camera; FireFree
    /// does the same for free shots.
    /// </summary>
    protected virtual void FireTarget()
    {
        AddHeatProgress(m_HeatPoints);

        if (!Game.PlayerManager.OverCharge)
        {
            UpdateEveryOtherShot();
        }
        Game.CameraShake.SetPlayerShootShake();
    }

    protected virtual void FireFree()
    {
        AddHeatProgress(m_HeatPoints);

        if (!Game.PlayerManager.OverCharge)
        {
            UpdateEveryOtherShot();
        }
        Game.CameraShake.SetPlayerShootShake();
    }

    /// <summary>
    /// Alternates a left and right laser pair: firing holds this weapon and releases its partner.
    /// If the partner is overheating, this weapon is not held, so the other side cannot block it. A
    /// weapon with no partner (top slot) just holds itself.
    /// </summary>
    private void UpdateEveryOtherShot()
    {
        if (m_EveryOtherShot)
        {
            EWeaponSlot otherSlot = EWeaponSlot.Count;

            switch (m_Slot)
            {
                case EWeaponSlot.Left:
                    otherSlot = EWeaponSlot.Right;
                    break;
                case EWeaponSlot.Right:
                    otherSlot = EWeaponSlot.Left;
                    break;
            }

            if (otherSlot != EWeaponSlot.Count)
            {
                WeaponScript otherWeapon = Game.PlayerManager.Player.GetWeaponScript(otherSlot);
                if (otherWeapon != null)
                {
                    if (otherWeapon.m_ShootState == EShootState.CoolDownPause || otherWeapon.m_ShootState == EShootState.CoolDownAction)
                    {
                        m_WaitForShot = false;
                        return;
                    }

                    otherWeapon.WaitForShot = false;
                }
            }

            m_WaitForShot = true;
        }
    }

    /// <summary>
    /// The cooldown setters each push the new value to the overheat display.
    /// </summary>
    protected void SetCooldownPauseTime(float time)
    {
        m_CooldownPauseTimer = time;
        UpdateOverheatBar();
    }

    protected void SetCooldownActionTime(float time)
    {
        m_CooldownActionTimer = time;
        UpdateOverheatBar();
    }

    protected void DecreaseCooldownActionTime()
    {
        m_CooldownActionTimer -= Time.deltaTime;
        UpdateOverheatBar();
    }

    /// <summary>
    /// No heat builds during overcharge. The lower clamp keeps negative additions from pushing heat
    /// below zero.
    /// </summary>
    private void AddHeatProgress(float addition)
    {
        if (Game.PlayerManager.OverCharge)
        {
            return;
        }

        m_HeatProgress += addition;
        if (m_HeatProgress < 0.0f)
        {
            m_HeatProgress = 0.0f;
        }
        UpdateOverheatBar();
    }

    /// <summary>
    /// A cooldown speed of -1 turns passive cooling off. Otherwise heat drops by speed times frame
    /// time, down to zero; for example, speed 0.5 clears 0.3 heat in 0.6 s.
    /// </summary>
    protected void DecreaseHeatProgress()
    {
        if (m_NormalCooldownSpeed == -1.0f)
        {
            return;
        }

        if (m_HeatProgress <= 0.0f)
        {
            return;
        }

        m_HeatProgress -= (Time.deltaTime * m_NormalCooldownSpeed);
        if (m_HeatProgress < 0.0f)
        {
            m_HeatProgress = 0.0f;
        }

        UpdateOverheatBar();
    }

    /// <summary>
    /// Sends a 0-based fraction to the player manager: the remaining fraction of the pause or
    /// cooldown while overheated, otherwise the raw heat, which can exceed 1. Skipped when there is
    /// no player.
    /// </summary>
    private void UpdateOverheatBar()
    {
        if (Game.PlayerManager.Player != null)
        {
            float progress = 0.0f;

            switch (m_ShootState)
            {
                case EShootState.CoolDownPause:
                    progress = m_CooldownPauseTimer / m_OverHeatPauseTime;
                    break;
                case EShootState.CoolDownAction:
                    progress = m_CooldownActionTimer / m_OverHeatCooldownTime;
                    break;
                default:
                    {
                        progress = m_HeatProgress / 1.0f;
                        break;
                    }
            }

            Game.PlayerManager.UpdateOverheat(progress, m_Slot, m_ShootState);
        }
    }

    /// <summary>
    /// Pause is the only condition that blocks updates.
    /// </summary>
    private bool CanUpdate()
    {
        if (Game.Paused)
        {
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Tracks the appear, normal, go-away and hidden phases, exposed through the MovementState
    /// property.
    /// </summary>
    public enum EMovementState
    {
        Hidden,
        Appear,
        GoAway,
        Normal,
    }

    /// <summary>
    /// Recoil phases run in the order RecoilIn, RecoilOut, then back to Waiting.
    /// </summary>
    protected enum ERecoilState
    {
        Waiting,
        RecoilIn,
        RecoilOut,
    }
}
