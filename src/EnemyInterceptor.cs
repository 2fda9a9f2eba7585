/*
 * An enemy that flies in, turns toward a lane, charges, fires a burst of pooled bullets, then
 * turns away toward a far exit point and is removed. Setting Position maps it to a level path, and
 * Activate calls SetTargets to choose the shoot lane before it enters the Enter state. Each frame
 * after the base update, UpdateRotation steers toward the shoot or exit target, and UpdateState
 * counts down the state timer, fires bullets while shooting and moves to the next state through
 * NextState. The enemy type decides how the shoot lane follows the player. Bullets are created
 * once in Init and reused, with their launch velocities stored so FreezeBullets and
 * UnfreezeBullets can pause and resume them.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyInterceptor : ObstacleScript
{
    public enum EState
    {
        Enter,
        Charge,
        Shoot,
        Exit
    }

    // facing towards target
    private static float ROTATION_START_TIME = 0.25f;
    /// <summary>
    /// In scaled rotation-timer seconds; see UpdateRotation.
    /// </summary>
    private static float ROTATION_Y_START = 1.5f;   // remove the y-offset from plane direction vector until this timer runs out
    /// <summary>
    /// These are passed as RotateTowards radian limits, scaled by delta time and game speed, so
    /// they are radians per second at 1x speed.
    /// </summary>
    private static float ENTER_ROTATION_TURN_RATE = 5f;
    private static float EXIT_ROTATION_TURN_RATE  = 0.5f;

    /// <summary>
    /// Seconds between shots during Shoot; the first shot comes on the first Shoot frame.
    /// </summary>
    private static float BULLET_TIME = 0.1f;
    /// <summary>
    /// Pool size; if all 15 are active, FireBullet fires nothing.
    /// </summary>
    private static int BULLET_COUNT = 15;

    /// <summary>
    /// Chooses the targeting rule in SetTargets and the pool the object goes back to in
    /// ReturnObject.
    /// </summary>
    [SerializeField]
    private EHazardZonePhase enemyType;

    [SerializeField]
    private float enterDuration;

    [SerializeField]
    private float chargeDuration;

    [SerializeField]
    private float shootDuration;

    [SerializeField]
    private GameObject bulletPrefab;

    /// <summary>
    /// Only the y and z components are used, as an upward and a forward offset from the ship.
    /// </summary>
    [SerializeField]
    private Vector3 bulletPosition;

    /// <summary>
    /// The three numbered sets match the Middle, Right and Left positions in SetCurves.
    /// </summary>
    [SerializeField]
    private AnimationCurve leftSideCurve1;

    [SerializeField]
    private AnimationCurve leftSideCurve2;

    [SerializeField]
    private AnimationCurve leftSideCurve3;

    [SerializeField]
    private AnimationCurve rightSideCurve1;

    [SerializeField]
    private AnimationCurve rightSideCurve2;

    [SerializeField]
    private AnimationCurve rightSideCurve3;

    [SerializeField]
    private AnimationCurve descendCurve1;

    [SerializeField]
    private AnimationCurve descendCurve2;

    [SerializeField]
    private AnimationCurve descendCurve3;

    [SerializeField]
    private AnimationCurve approachCurve1;

    [SerializeField]
    private AnimationCurve approachCurve2;

    [SerializeField]
    private AnimationCurve approachCurve3;

    private WarningFader m_LaneWarning;

    private EState m_State;

    private EInterceptorPosition m_InterceptorPosition;
    private EInterceptorCurveSide m_InterceptorCurveSide;

    /// <summary>
    /// Chosen once in SetTargets; it drives the lane warning and ValidTargetHit.
    /// </summary>
    private ELevelPath m_ShootLane;
    private Vector3 m_ShootTarget;
    private Vector3 m_ExitTarget;

    /// <summary>
    /// m_StateTimer counts down in real delta time, while m_RotationTimer counts up scaled by game
    /// speed.
    /// </summary>
    private float m_StateTimer;
    private float m_RotationTimer;
    private float m_BulletTimer;

    private GameObject m_Afterburn;
    private GameObject m_Charge;
    private GameObject m_Projectile;

    private List<GameObject> m_Bullets;
    /// <summary>
    /// Holds each bullet's launch velocity by pool index, so UnfreezeBullets can restore it.
    /// </summary>
    private Vector3[] m_BulletVelocities;

    // Properties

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
        get{ return m_InterceptorPosition; }
        // Must be set before Activate, because SetTargets and the path-based logic read the
        // position and m_ObjectPath.
        set
        { 
            m_InterceptorPosition = value;

            switch(value)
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
        // Write-only; chooses the left or right variant of the X curve in SetCurves.
        set { m_InterceptorCurveSide = value; }
    }

    // We can still collide with the previous lane after we have switched, vital that no hits are recorded during this time.
    public bool ValidTargetHit
    {
        get
        {
            return m_ShootLane == Game.PlayerManager.Player.CurrentPath;
        }
    }

    public override void Init()
    {
        base.Init();

        m_Type = EObstacleType.Interceptor;
        // Child objects are found by name; the rest of the class uses them without null checks.
        m_Afterburn = ObjectUtils.GetChildObject(gameObject, "afterburn");
        m_Charge = ObjectUtils.GetChildObject(gameObject, "charge");
        m_Projectile = ObjectUtils.GetChildObject(gameObject, "projectile");

        m_ShootTarget = new Vector3();

        // The pool is built once here, not on each Activate.
        CreateBulletArray();
    }

    protected override bool Update()
    {
        if(!base.Update())
            return false;

        UpdateRotation();
        UpdateState();

        // Removal is only checked once the rotation timer has passed enterDuration; the rotation
        // timer is speed-scaled and enterDuration is not. The evade score is then awarded and the
        // ship removed when it is at or behind z -100.
        if (m_RotationTimer > enterDuration)
        {
            if (m_MyTransform.position.z <= -100f)
            {
                UpdateEvadeScore();
                SetRemove();
            }
        }

        return true;
    }

    // To be called via the CullArea trigger.
    public override void ReturnObject()
    {
        base.ReturnObject();

        Game.InterceptorManager.RemoveActiveInterceptor(this);
        // Returned to the pool matching its enemy type.
        Game.PrefabInterceptors.ReturnInterceptor(gameObject, enemyType);
    }

    public override void Activate()
    {
        base.Activate();
        m_ShakeStrength = 0.8f;

        SetCrosshair();
        // Has to run before Enter, since Enter reads m_ShootLane for the lane warning.
        SetTargets();

        SwitchState(EState.Enter);
    }

    private void CreateBulletArray()
    {
        m_Bullets = new List<GameObject>();
        m_BulletVelocities = new Vector3[BULLET_COUNT];

        for(int i = 0; i < BULLET_COUNT; i++)
        {
            // Each bullet gets this ship as its parent object and starts inactive until it is
            // fired.
            GameObject bulletObject = (GameObject)GameObject.Instantiate(bulletPrefab);
            BulletCollisionScript bulletScript = bulletObject.GetComponent<BulletCollisionScript>();
            bulletScript.ParentObject = gameObject;
            bulletScript.Init();
            bulletObject.SetActive(false);
            m_Bullets.Add(bulletObject);
        }
    }

    private void FireBullet()
    {
        // Uses the first inactive bullet and stops after one.
        for(int i = 0; i < m_Bullets.Count; i++)
        {
            if(m_Bullets[i].activeSelf == false)
            {
                m_Bullets[i].transform.position = m_MyTransform.position;
                // The muzzle point is lifted by bulletPosition.y in world up and pushed by
                // bulletPosition.z along the ship's forward.
                m_Bullets[i].transform.position += Vector3.up * bulletPosition.y;
                m_Bullets[i].transform.position += m_MyTransform.TransformDirection(Vector3.forward) * bulletPosition.z;
                m_Bullets[i].transform.rotation = m_MyTransform.rotation;
                m_Bullets[i].SetActive(true);
                m_Bullets[i].transform.rigidbody.angularVelocity = Vector3.zero;
                // Fired at 500 units per second along the ship's facing.
                m_Bullets[i].transform.rigidbody.velocity = m_MyTransform.forward * 500.0f;
                m_BulletVelocities[i] = m_Bullets[i].transform.rigidbody.velocity;
                break;
            }
        }
    }

    public void FreezeBullets()
    {
        for (int i = 0; i < m_Bullets.Count; i++)
        {
            if (m_Bullets[i].activeSelf == true)
            {
                // Only velocity is zeroed; the saved launch velocity stays in m_BulletVelocities.
                m_Bullets[i].transform.rigidbody.velocity = Vector3.zero;
            }
        }
    }

    public void UnfreezeBullets()
    {
        for (int i = 0; i < m_Bullets.Count; i++)
        {
            if (m_Bullets[i].activeSelf == true)
            {
                // Restores each active bullet's saved velocity; its index matches FireBullet's.
                m_Bullets[i].transform.rigidbody.velocity = m_BulletVelocities[i];
            }
        }
    }

    public void StopShooting()
    {
        // Jumps straight to Exit from any state. Exit sets no timer, and NextState has no Exit
        // case, so it stays in Exit.
        SwitchState(EState.Exit);
    }

    private void SetTargets()
    {
        if (Game.PlayerManager.Player != null)
        {
            // Only x and y are assigned; z keeps its existing value. With no player, the lane and
            // target keep their previous values.
            m_ShootTarget.y = 0;

            ELevelPath lane = Game.PlayerManager.Player.CurrentPath;

            // Interceptor1 always shoots its own lane. Interceptor2 side ships shoot their side
            // lane only if the player is there and the middle otherwise, while its middle ship
            // follows the player. Interceptor3 always follows the player's lane.
            switch (enemyType)
            {
                case EHazardZonePhase.Interceptor1:
                    switch(m_InterceptorPosition)
                    {
                        case EInterceptorPosition.Left:
                            m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left);
                            m_ShootLane = ELevelPath.Left;
                            break;

                        case EInterceptorPosition.Middle:
                            m_ShootTarget.x = 0;
                            m_ShootLane = ELevelPath.Middle;
                            break;

                        case EInterceptorPosition.Right:
                            m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right);
                            m_ShootLane = ELevelPath.Right;
                            break;
                    }
                    break;

                case EHazardZonePhase.Interceptor2:
                    switch (m_InterceptorPosition)
                    {
                        case EInterceptorPosition.Left:
                            if (lane == ELevelPath.Left)
                            {
                                m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left);
                                m_ShootLane = ELevelPath.Left;
                            }
                            else
                            {
                                m_ShootTarget.x = 0;
                                m_ShootLane = ELevelPath.Middle;
                            }
                            break;

                        case EInterceptorPosition.Middle:
                            m_ShootLane = lane;
                            switch (lane)
                            {
                                case ELevelPath.Middle:
                                    m_ShootTarget.x = 0;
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
                            if (lane == ELevelPath.Right)
                            {
                                m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right);
                                m_ShootLane = ELevelPath.Right;
                            }
                            else
                            {
                                m_ShootTarget.x = 0;
                                m_ShootLane = ELevelPath.Middle;
                            }
                            break;
                    }
                    break;

                case EHazardZonePhase.Interceptor3:
                    m_ShootLane = lane;
                    switch (lane)
                    {
                        case ELevelPath.Middle:
                            m_ShootTarget.x = 0;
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

        // The exit point keeps the current x and y but sits far behind at z -500; it is set even
        // with no player.
        m_ExitTarget = m_MyTransform.position;
        m_ExitTarget.z = -500f;
    }

    protected override void SetCurves()
    {
        // Set movement curve for appropriate setup (side, spawn order)
        switch (m_InterceptorPosition)
        {
            case EInterceptorPosition.Middle:
                if (m_InterceptorCurveSide == EInterceptorCurveSide.Left)
                    m_SelectedCurveX = leftSideCurve1;
                else
                    m_SelectedCurveX = rightSideCurve1;
                break;

            case EInterceptorPosition.Right:
                if (m_InterceptorCurveSide == EInterceptorCurveSide.Left)
                    m_SelectedCurveX = leftSideCurve2;
                else
                    m_SelectedCurveX = rightSideCurve2;
                break;

            case EInterceptorPosition.Left:
                if (m_InterceptorCurveSide == EInterceptorCurveSide.Left)
                    m_SelectedCurveX = leftSideCurve3;
                else
                    m_SelectedCurveX = rightSideCurve3;
                break;
        }

        // The integer Range excludes the upper bound, so this yields 1, 2 or 3 and every case is
        // covered.
        int randomCurve = UnityEngine.Random.Range(1, 4);

        // Pick a random descend curve
        switch (randomCurve)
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

        randomCurve = UnityEngine.Random.Range(1, 4);

        // Pick a random approach curve
        switch (randomCurve)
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

    protected override void DestroyWithExplosion()
    {
        base.DestroyWithExplosion();

        int rewardOrbs = Tuner.GetOrbReward(this);
        Game.PlayerManager.OrbsCollected(rewardOrbs, m_MyTransform.position, true);
        Game.ParticleManager.PlayExplosionBig(gameObject);
        Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);

        // if lane warning is playing, fade it out so it doesn't appear throughout gameover.
        if (m_LaneWarning != null && m_LaneWarning.gameObject.activeSelf)
        {
            m_LaneWarning.FadeOut();
        }

        SetRemove();
    }

    protected override void SetStartingPosition()
    {
        // Moves it 30 units back from wherever it currently is and clears its rotation.
        m_MyTransform.position += Vector3.back * 30;
        m_MyTransform.rotation = Quaternion.Euler(0, 0, 0);
    }

    private void UpdateRotation()
    {
        float factor = Game.SpeedManager.SpeedPercentage;
        m_RotationTimer += Time.deltaTime * factor;
        
        // No turning happens for the first 0.25 s of scaled time.
        if(m_RotationTimer >= ROTATION_START_TIME)
        {
            float rotationRate = 0f;

            switch (m_State)
            {
                case EState.Enter:
                case EState.Charge:         // same as enter, but aim at player now
                    // On the first turning frame in Enter, the fly loop is replaced by the
                    // one-shot open animation and the afterburn is hidden. Later frames skip this
                    // once the fly animation is no longer playing.
                    if (m_State == EState.Enter && m_Animation.IsPlaying("interceptor_fly"))
                    {
                        m_Animation.CrossFade("interceptor_open", 0.2f);
                        m_Animation.wrapMode = WrapMode.Once;
                        LayerUtils.SetLayerRecursively(m_Afterburn, LayerUtils.LAYER_NAME_HIDDEN);
                    }
                    m_TempVector = m_ShootTarget;
                    rotationRate = ENTER_ROTATION_TURN_RATE * Time.deltaTime * factor;
                    // Before 1.5 s the target is kept at the ship's own height, so it turns only
                    // horizontally toward the lane at first.
                    if (m_RotationTimer < ROTATION_Y_START)
                    {
                        // "delay" turning on the y-axis so initial rotation is pointing towards the player, exactly.
                        m_TempVector.y = m_MyTransform.position.y;
                    }
                    break;
                case EState.Exit:
                    m_TempVector = m_ExitTarget;
                    rotationRate = EXIT_ROTATION_TURN_RATE * Time.deltaTime * factor;
                    break;
            }

            // In Shoot, rotationRate stays 0, so the heading is held fixed while firing.
            Vector3 dir = m_TempVector - m_MyTransform.position;
            // A magnitude delta of 0 changes only the direction, and LookRotation then uses that
            // direction.
            Vector3 newDir = Vector3.RotateTowards(m_MyTransform.forward, dir, rotationRate, 0.0f);
            m_MyTransform.rotation = Quaternion.LookRotation(newDir);
        }
    }

    private void UpdateState()
    {
        switch(m_State)
        {
            case EState.Shoot:
                // Ticks in unscaled delta time, so the firing rate does not change with game
                // speed.
                m_BulletTimer -= Time.deltaTime;
                if(m_BulletTimer <= 0)
                {
                    FireBullet();
                    m_BulletTimer = BULLET_TIME;
                }
                break;
        }

        // Exit never sets the timer, so NextState is called every frame but does nothing.
        m_StateTimer -= Time.deltaTime;
        if(m_StateTimer <= 0)
        {
            NextState();
        }
    }

    protected override void UpdateEvadeScore()
    {
        // Awarded at most once, and only while a player exists.
        if (m_EvadeScore == 0 && Game.PlayerManager.Player)
            m_EvadeScore = Game.ScoreManager.AddScore(m_Type, EScoreType.Evade);
    }

    private void NextState()
    {
        switch (m_State)
        {
            case EState.Enter:
                // With no player, it skips Charge and Shoot and leaves straight away.
                if (Game.PlayerManager.Player == null)
                {
                    SwitchState(EState.Exit);
                }
                else
                {
                    SwitchState(EState.Charge);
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
        float factor = Game.SpeedManager.SpeedPercentage;

        switch(state)
        {
            case EState.Enter:
                m_Animation.Play("interceptor_fly");
                m_Animation.wrapMode = WrapMode.Loop;
                // Example: a 2 s enter at a speed percentage of 1.25 lasts 1.6 s.
                m_StateTimer = enterDuration / factor;
                m_RotationTimer = 0;
                Game.SoundManager.PlayInterceptorEnter();
                LayerUtils.SetLayerRecursively(m_Afterburn, LayerUtils.LAYER_NAME_DEFAULT);
                m_Charge.SetActive(false);
                m_Projectile.SetActive(false);

                // The warning uses the unscaled enter plus charge time, e.g. 2 + 1 = 3 s, even
                // when the scaled states end sooner.
                float totalWarningTime = enterDuration + chargeDuration;
                m_LaneWarning = Game.LaneWarningManager.ShowLaneWarning(m_ShootLane, totalWarningTime);
                break;

            case EState.Charge:
                m_Animation.CrossFade("interceptor_charge", 0.3f);
                m_Animation.wrapMode = WrapMode.Loop;
                m_StateTimer = chargeDuration / factor;
                m_Charge.SetActive(true);
                Game.SoundManager.PlayInterceptorCharge();
                break;

            case EState.Shoot:
                m_Animation.CrossFade("interceptor_fly", 0.5f);
                m_Animation.wrapMode = WrapMode.Loop;
                // Shooting is only shortened at speeds of 1 or more; at 0.8 the divisor is 1, so
                // the full shootDuration is used.
                float val = factor >= 1.0f ? factor : 1f;
                m_StateTimer = shootDuration / val;
                m_Charge.SetActive(false);
                m_Projectile.SetActive(true);
                // A zero timer makes the first bullet fire on the next UpdateState.
                m_BulletTimer = 0;
                Game.SoundManager.PlayInterceptorShoot();
                break;

            case EState.Exit:
                // The leave sound is skipped on game over.
                if (Game.IsGameOver() == false)
                    Game.SoundManager.PlayInterceptorLeave();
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
            if (m_State == EState.Enter)
            {
                // Enter uses a 4-unit margin beyond the outer lanes, wider than the chaser's 3.
                if (m_MyTransform.position.x < Game.Level.GetLevelPathX(ELevelPath.Left) - 4
                    || m_MyTransform.position.x > Game.Level.GetLevelPathX(ELevelPath.Right) + 4)
                {
                    return false;
                }
            }

            return true;
        }

        return false;
    }

    protected override bool CanShowCrosshair()
    {
        if (showCrossHair)
        {
            // Applies the same 4-unit Enter margin, gated by showCrossHair instead of the base
            // targeting check.
            if (m_State == EState.Enter)
            {
                if (m_MyTransform.position.x < Game.Level.GetLevelPathX(ELevelPath.Left) - 4
                    || m_MyTransform.position.x > Game.Level.GetLevelPathX(ELevelPath.Right) + 4)
                {
                    return false;
                }
            }
            
            return true;
        }
        return false;
    }
}
