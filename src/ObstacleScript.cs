/*
 * Runs the per-frame behaviour of obstacles that are activated, moved and returned by
 * Game.KaikuManager. Activate resets every flag and places the object on its path. It selects the
 * animation curves, sets health from difficulty data and registers the obstacle. While the game is
 * not paused, each Update moves the object along its curves and applies magnet pull, scale fade,
 * rotation and hit shake. It also counts down auto-destroy, awards evade score, fades alpha in,
 * turns on the target glow, drives the danger icon and dodge alarm, and tests collection against
 * the player. SetRemove only raises a flag, optionally after a scale fade-out, and the next Update
 * calls ReturnObject. Subclasses override the Set* hooks and use the bool that Update returns to
 * decide whether to run their own logic.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObstacleScript : MonoBehaviour
{
  [SerializeField]
  private EnemyCollisionScript collisionScript;
  [SerializeField]
  protected EObstacleType m_Type;
  [SerializeField]
  protected EEnemyDifficulty difficulty;
  [SerializeField]
  private bool scaleFadeIn;
  [SerializeField]
  private bool scaleFadeOut;
  [SerializeField]
  private float scaleFadeTime;
  [SerializeField]
  private Vector3 normalScale;
  [SerializeField]
  protected bool showTrailEffect;
  [SerializeField]
  private ParticleSystem targetGlow;
  [SerializeField]
  private GameObject dangerIcon;
  #region Constants
  protected static float MAGNETIZED_RECOVERY_MULTIPLIER = 4f;
  /// <summary>
  /// Magnet pull starts once world z is at or below 1000 and stops once local z drops below 10.
  /// While pulled, 2.5 is added to the speed percentage for the z curve clock and the scale fade.
  /// </summary>
  private static float MAGNETIZED_START_DISTANCE = 1000f;
  private static float MAGNETIZED_GOAL_DISTANCE = 10f;
  private static float MAGNETIZED_SPEED_INCREASE = 2.5f;
  /// <summary>
  /// A hit shake lasts 0.3 s with a new random offset every 0.05 s, which gives roughly six
  /// jitters.
  /// </summary>
  private static float SHAKE_DURATION = 0.3f;
  private static float SHAKE_PAUSE = 0.05f;
  /// <summary>
  /// The collection box is ±5 in x and ±15 in z around the player.
  /// </summary>
  private static float COLLECT_MARGIN_X = 5f;
  private static float COLLECT_MARGIN_Z = 15f;
  #endregion Constants
  #region Members
  /// <summary>
  /// Per-approach warning state, cleared by Activate. Once dodged, the warning is not raised again.
  /// </summary>
  private bool m_DangerProximity;
  private bool m_DangerDodged;

  protected ELevelDepth m_ObjectDepth;
  protected ELevelPath m_ObjectPath;
  protected Transform m_MyTransform;
  /// <summary>
  /// The world position projected through the scene camera to the screen and then into HUD camera
  /// space.
  /// </summary>
  protected Vector3 m_OrthoPosition;
  /// <summary>
  /// Scratch vector shared by several update methods. Its value is not meaningful between calls.
  /// </summary>
  protected Vector3 m_TempVector;
  private Vector3 m_RotationVector;
  /// <summary>
  /// Counted down in speed-scaled time by UpdateAutoDestroy.
  /// </summary>
  protected float m_AutoDestroyTimer;
  protected float m_BottomDestroyPosZ;
  protected float m_DestroyPosX;
  protected float m_DestroyPosY;
  protected float m_Health;
  /// <summary>
  /// Lowered by AddAttack, while AddDamage lowers m_Health. SetHealth resets both to the same
  /// value.
  /// </summary>
  protected float m_PredictedHealth;
  protected bool m_Targeted;
  protected bool m_WaitingToExplode;
  protected bool m_AutoDestroy;
  protected bool m_GiveReward;
  protected bool m_ReturnObject;
  /// <summary>
  /// Zero means no evade score has been given yet. A nonzero value is the amount granted, which
  /// UpdateDestroyScore takes back.
  /// </summary>
  protected int m_EvadeScore;
  protected AnimationCurve m_SelectedCurveX;
  protected AnimationCurve m_SelectedCurveY;
  protected AnimationCurve m_SelectedCurveZ;
  protected float m_CurveTime;
  /// <summary>
  /// A separate clock for the z curve, so magnet pull can speed up the approach without changing
  /// the x and y motion.
  /// </summary>
  protected float m_CurveTimeZ;

  private float m_ScaleFadeTime;
  private Vector3 m_ScaleFadeStart;
  private Vector3 m_ScaleFadeEnd;
  private Vector3 m_TrailFadeStart;
  private Vector3 m_TrailFadeEnd;
  private Transform m_TrailTransform;
  private bool m_ScaleFadeIn;
  private bool m_ScaleFadeOut;

  /// <summary>
  /// Runs from 0 to 1 and is used directly as the material alpha.
  /// </summary>
  private float m_FadeInTimer;
  protected bool m_FadingIn;
  private bool m_TargetGlow;

  private Vector3 m_MagnetPullStartX;
  private Vector3 m_MagnetPullGoalX;
  private Vector3 m_MagnetPullStartZ;
  private Vector3 m_MagnetPullGoalZ;
  private float m_MagnetizedStartZ;
  private Transform m_MagnetSource;
  private bool m_WaitToMagnetize;
  protected bool m_Magnetized;

  private TrailRenderer m_TrailEffect;
  protected List<GameObject> m_ActiveWarningIcons;

  protected Animation m_Animation;
  /// <summary>
  /// Half-range of the random x and y offset applied on each shake jitter.
  /// </summary>
  protected float m_ShakeStrength;
  private float m_ShakeDuration;
  private float m_ShakePauseTime;
  private bool m_ShakeActive;

  protected bool m_SilentExplosion;

  /// <summary>
  /// World z from the previous Update. UpdateCollect uses it to detect when the object crosses the
  /// collect margin.
  /// </summary>
  private float m_PreviousPosZ;
  #endregion Members
  #region Properties
  public Transform MyTransform
  {
    get
    {
      return m_MyTransform;
    }
  }
  public ELevelPath ObjectPath
  {
    get
    {
      return m_ObjectPath;
    }
  }
  public EObstacleType ObstacleType
  {
    get
    {
      return m_Type;
    }
    set
    {
      m_Type = value;
    }
  }
  public EEnemyDifficulty Difficulty
  {
    get
    {
      return difficulty;
    }
  }
  public float CurveTime
  {
    get
    {
      return m_CurveTime;
    }
    set
    {
      m_CurveTime = value;
    }
  }
  public float CurveTimeZ
  {
    get
    {
      return m_CurveTimeZ;
    }
    set
    {
      m_CurveTimeZ = value;
    }
  }
  public float PredictedHealth
  {
    get
    {
      return m_PredictedHealth;
    }
  }
  public bool AutoDestroy
  {
    get
    {
      return m_AutoDestroy;
    }
  }
  public bool GiveReward
  {
    set
    {
      m_GiveReward = value;
    }
  }
  public bool WaitingToExplode
  {
    get
    {
      return m_WaitingToExplode;
    }
  }
  public bool Magnetized
  {
    get
    {
      return m_Magnetized;
    }
  }
  public Vector3 OrthoPosition
  {
    get
    {
      return m_OrthoPosition;
    }
  }
  public bool SilentExplosion
  {
    set
    {
      m_SilentExplosion = value;
    }
  }
  public GameObject DangerObject
  {
    get
    {
      return dangerIcon;
    }
  }
  public bool DangerProximity
  {
    get
    {
      return m_DangerProximity;
    }
    set
    {
      m_DangerProximity = value;

      if (dangerIcon != null)
      {
        dangerIcon.SetActive(value);
      }
    }
  }
  public bool DangerDodged
  {
    get
    {
      return m_DangerDodged;
    }
    set
    {
      m_DangerDodged = value;

      if (value == true)
      {
        DangerProximity = false;
      }
    }
  }
  public float Health
  {
    get
    {
      return m_Health;
    }
  }
  #endregion Properties
  #region Unity Overrides
  /// <summary>
  /// Returns false when paused, when the object was returned this frame, or when auto-destroy
  /// exploded it. Overrides stop their own work on false.
  /// </summary>
  protected virtual bool Update()
  {
    if (CanUpdate() == false)
    {
      return false;
    }

    // Returning before any movement keeps a returned object from being moved or collected after it
    // has left the manager.
    if (m_ReturnObject == true)
    {
      ReturnObject();
      return false;
    }

    // Order matters here. UpdateCurves runs after UpdateMagnetized, so any axis with a selected
    // curve overwrites the magnet's x or z for this frame. Shake then adds its offset on top of
    // the curve position.
    UpdateWaitToMagnetize();
    UpdateMagnetized();
    UpdateScaleFade();
    UpdateCurves();
    UpdateRotation();
    UpdateCircling();

    if (UpdateAutoDestroy() == true)
    {
      return false;
    }

    // Trains never earn evade score.
    if (m_Type != EObstacleType.Train)
    {
      UpdateEvadeScore();
    }

    float speedPercentage = Game.SpeedManager.SpeedPercentage;

    if (m_FadingIn == true)
    {
      // Alpha rises with game speed. At speed percentage 1 a full fade-in takes one second.
      m_FadeInTimer += (Time.deltaTime * speedPercentage);

      if (m_FadeInTimer >= 1f)
      {
        m_FadeInTimer = 1f;
        m_FadingIn = false;
      }

      MaterialUtils.SetAlpha(gameObject, m_FadeInTimer);
    }

    // m_TargetGlow keeps the glow from being restarted every frame once it has been turned on.
    if ((m_TargetGlow == false) && (targetGlow != null) && (CanBeTargeted() == true))
    {
      targetGlow.gameObject.SetActive(true);
      targetGlow.Play();
      m_TargetGlow = true;
    }

    // The warning is hidden once the object reaches or passes the player plane at z 0.
    if (m_MyTransform.position.z <= 0f && m_DangerProximity == true)
    {
      DangerProximity = false;
    }

    UpdateOrthoPosition();
    UpdateProximityWarning();
    UpdateCollect();

    // Stored last, so the next UpdateCollect compares against this frame's final position.
    m_PreviousPosZ = m_MyTransform.position.z;

    return true;
  }
  #endregion Unity Overrides
  #region KaikuObject
  /// <summary>
  /// Only the listed types are projected. Other types keep whatever value OrthoPosition last held.
  /// </summary>
  private void UpdateOrthoPosition()
  {
    switch (m_Type)
    {
    case EObstacleType.Car:
    case EObstacleType.Copter:
    case EObstacleType.Train:
    case EObstacleType.Interceptor:
    case EObstacleType.Chaser:
    case EObstacleType.Pickup:
    case EObstacleType.CopterThief:
      m_TempVector = Game.SceneCameraGame.WorldToScreenPoint(m_MyTransform.position);
      m_OrthoPosition = Game.HudCamera.ScreenToWorldPoint(m_TempVector);
      break;
    }
  }

  /// <summary>
  /// Raises the danger warning at most once per approach. A car always qualifies. A forward train
  /// qualifies only as the lead part or once the part before it has zero health, and a reverse
  /// train never does. The warning fires when the player is on the same path and 0 &lt; z ≤
  /// Tuner.MissionDodgeMargin.
  /// </summary>
  private void UpdateProximityWarning()
  {
    if (Tuner.PromoMode == true)
    {
      return;
    }

    if (Game.PlayerManager.PlayerKilled == true)
    {
      return;
    }

    if (DangerProximity == true)
    {
      return;
    }

    bool enemyReadyForProximity = false;

    switch (m_Type)
    {
    case EObstacleType.Car:
      enemyReadyForProximity = true;
      break;
    case EObstacleType.Train:
      Train train = (Train)this;
      if (train.ReverseTrain == false)
      {
        if (train.HasPreviousPart == true)
        {
          if (train.PreviousTrainPart.Health <= 0f)
          {
            enemyReadyForProximity = true;
          }
        }
        else
        {
          enemyReadyForProximity = true;
        }
      }
      break;
    }

    if (enemyReadyForProximity == true)
    {
      ELevelPath playerPath = Game.PlayerManager.Player.CurrentPath;

      if (DangerDodged == false && playerPath == m_ObjectPath)
      {
        if (m_MyTransform.position.z > 0f)
        {
          if (m_MyTransform.position.z <= Tuner.MissionDodgeMargin)
          {
            if (DangerProximity == false)
            {
              DangerProximity = true;
              Game.SoundManager.PlayDodgeAlarm();
            }
          }
        }
      }
    }
  }
  #endregion KaikuObject
  #region Public
  /// <summary>
  /// Called with the path the player just left. An obstacle that was warning on that path counts as
  /// dodged, and setting DangerDodged also hides the icon. If it was also within
  /// Tuner.RiskyDodgeMargin and the player has no shield, a risky dodge starts: a speed shift, a
  /// screen effect and silenced audio.
  /// </summary>
  public void PlayerLaneChange(ELevelPath oldPath)
  {
    if (DangerDodged == false)
    {
      if (DangerProximity == true)
      {
        if (ObjectPath == oldPath)
        {
          DangerDodged = true;

          Game.MissionManager.EnemyDodged(m_Type);
          Game.SoundManager.PlayDodgeWhoosh();

          if (m_MyTransform.position.z > 0f)
          {
            if (m_MyTransform.position.z <= Tuner.RiskyDodgeMargin)
            {
              if (Game.PlayerManager.Player.ShieldActive == false)
              {
                Game.SpeedManager.SetSpeedShift(ESpeedShift.RiskyDodge);
                Game.PlayerManager.ActivateScreenEffect(EScreenEffect.RiskyDodge, true);
                Game.SoundManager.SilenceDodgeAlarm();
                Game.SoundManager.SilenceOrbsIncrease();
                Game.SoundManager.SetSilentMusic(true);
              }
            }
          }
        }
      }
    }
  }
  public virtual void SetPath(ELevelPath path)
  {
    m_ObjectPath = path;
  }
  public virtual void SetDepth(ELevelDepth depth)
  {
    m_ObjectDepth = depth;
  }
  public virtual void SetPathAndDepth(ELevelPath path, ELevelDepth depth)
  {
    m_ObjectPath = path;
    m_ObjectDepth = depth;
  }
  public virtual void SetIdleMove()
  {

  }
  /// <summary>
  /// Orbs, pickups, pillars and road blocks are never targetable. Other types must be accepted by
  /// the player. With missiles on the left slot an already-targeted obstacle stays eligible, and
  /// with any other weapon only an untargeted one is.
  /// </summary>
  public virtual bool CanBeTargeted()
  {
    switch (m_Type)
    {
    case EObstacleType.Orb:
    case EObstacleType.Pickup:
    case EObstacleType.Pillar:
    case EObstacleType.RoadBlock:
      return false;
    }

    PlayerScript playerRef = Game.PlayerManager.Player;
    if (playerRef != null && playerRef.IsValidTarget(m_Type) == true)
    {
      WeaponScript leftWeaponRef = playerRef.GetWeaponScript(EWeaponSlot.Left);
      if (leftWeaponRef.WeaponType == EWeaponType.Missiles)
      {
        return true;
      }

      return (!IsTargeted());
    }

    return false;
  }
  /// <summary>
  /// Orbs and pickups cannot be destroyed. Every other type can unless a subclass overrides this.
  /// </summary>
  public virtual bool CanBeDestroyed()
  {
    switch (m_Type)
    {
    case EObstacleType.Orb:
    case EObstacleType.Pickup:
      return false;
    }

    return true;
  }
  /// <summary>
  /// Must run before Activate and ReturnObject, which use the cached transform and the icon list.
  /// Uses the legacy animation component property.
  /// </summary>
  public virtual void Init()
  {
    m_MyTransform = gameObject.transform;
    m_ActiveWarningIcons = new List<GameObject>();
    m_TempVector = Vector3.zero;
    m_Animation = animation;
  }
  /// <summary>
  /// Pull does not start here. UpdateWaitToMagnetize begins it on a later Update once the object is
  /// close enough.
  /// </summary>
  public void SetMagnetized(GameObject source)
  {
    m_MagnetSource = source.transform;
    m_WaitToMagnetize = true;
  }
  /// <summary>
  /// Cancels both a pending pull and one already running.
  /// </summary>
  public void RemoveMagnetized()
  {
    m_WaitToMagnetize = false;
    m_Magnetized = false;
  }
  private void UpdateWaitToMagnetize()
  {
    if (m_WaitToMagnetize == true)
    {
      if (m_MyTransform.position.z <= MAGNETIZED_START_DISTANCE)
      {
        // Start and goal are kept in the x component of separate vectors and only x is read
        // back after the lerp. The z goal is zero, so z is pulled toward the origin.
        m_MagnetPullStartX = Vector3.zero;
        m_MagnetPullStartX.x = m_MyTransform.localPosition.x;

        m_MagnetPullStartZ = Vector3.zero;
        m_MagnetPullStartZ.x = m_MyTransform.localPosition.z;

        m_MagnetPullGoalX = Vector3.zero;
        m_MagnetPullGoalX.x = m_MagnetSource.position.x;

        m_MagnetPullGoalZ = Vector3.zero;

        // The distance at the moment pull starts. UpdateMagnetized measures its progress against
        // it.
        m_MagnetizedStartZ = m_MyTransform.localPosition.z;

        m_WaitToMagnetize = false;
        m_Magnetized = true;
      }
    }
  }
  /// <summary>
  /// Keeps the x goal on the source's current x, so the pull follows the player across lanes.
  /// </summary>
  private void UpdateMagnetPullTarget()
  {
    if (m_MagnetPullGoalX.x != m_MagnetSource.position.x)
    {
      m_MagnetPullGoalX = Vector3.zero;
      m_MagnetPullGoalX.x = m_MagnetSource.position.x;
    }
  }
  public virtual void Activate()
  {
    m_PreviousPosZ = m_MyTransform.position.z;

    // Clears motion left over from the object's previous use.
    if (gameObject.rigidbody)
    {
      gameObject.rigidbody.velocity = Vector3.zero;
      gameObject.rigidbody.angularVelocity = Vector3.zero;
    }

    if (showTrailEffect == true)
    {
      m_TrailEffect = Game.ParticleManager.AddEnemyTrail(this);
      if (m_TrailEffect != null)
      {
        m_TrailTransform = m_TrailEffect.gameObject.transform;
      }
    }

    if (targetGlow != null)
    {
      targetGlow.Stop();
      targetGlow.gameObject.SetActive(false);
    }

    if (dangerIcon != null)
    {
      dangerIcon.SetActive(false);
    }

    m_DangerProximity = false;
    m_DangerDodged = false;
    m_CurveTime = 0f;
    m_CurveTimeZ = 0f;
    m_FadingIn = false;
    m_TargetGlow = false;
    m_Targeted = false;
    m_AutoDestroy = false;
    m_GiveReward = false;
    m_WaitingToExplode = false;
    m_ReturnObject = false;
    m_Magnetized = false;
    m_WaitToMagnetize = false;
    m_ShakeActive = false;
    m_SilentExplosion = false;

    // If the player's magnet is already on when an orb or crate spawns, that object is magnetized
    // at once.
    if (Game.PlayerManager.Player != null && Game.PlayerManager.Player.MagnetActive == true)
    {
      switch (m_Type)
      {
      case EObstacleType.Orb:
      case EObstacleType.Crate:
        SetMagnetized(Game.PlayerManager.Player.gameObject);
        break;
      }
    }

    m_EvadeScore = 0;

    if (scaleFadeIn == true)
    {
      m_ScaleFadeStart = Vector3.zero;
      m_ScaleFadeEnd = normalScale;

      m_TrailFadeStart = Vector3.zero;
      // The trail grows from zero to twice unit scale alongside the object.
      m_TrailFadeEnd = (2f * Vector3.one);

      m_MyTransform.localScale = m_ScaleFadeStart;

      m_ScaleFadeTime = 0f;
      m_ScaleFadeIn = true;
    }

    // The order matters. Curves must be set before UpdateCurves(false) places the object at curve
    // time zero without advancing it. The ortho position is computed from that placed position
    // before the manager sees the object.
    SetScreenDestroyLines();
    enabled = true;
    gameObject.SetActive(true);
    SetStartingPosition();
    SetStartingVelocity();
    SetStartingRotation();
    SetCurves();
    SetHealth();
    UpdateCurves(false);
    UpdateOrthoPosition();

    if (collisionScript != null)
    {
      collisionScript.enabled = true;
    }

    Game.KaikuManager.AddObstacle(this);
  }
  public virtual void SetWaitingToExplode()
  {
    m_WaitingToExplode = true;
  }
  /// <summary>
  /// Ignored while a destroy is already pending. A non-immediate call waits a random 0.05–0.3 s of
  /// speed-scaled time, and an immediate call explodes on the next Update.
  /// </summary>
  public virtual void SetAutoDestroy(bool immediate)
  {
    if (m_AutoDestroy == true)
    {
      return;
    }

    float time = 0f;
    if (immediate == false)
    {
      time = UnityEngine.Random.Range(0.05f, 0.3f);
    }
    SetAutoDestroy(time);
  }
  /// <summary>
  /// Overwrites any pending timer.
  /// </summary>
  public virtual void SetAutoDestroy(float time)
  {
    m_AutoDestroyTimer = time;
    m_AutoDestroy = true;
  }
  public bool IsTargeted()
  {
    return m_Targeted;
  }
  /// <summary>
  /// Enabling plays the select sound and, unless the left weapon is missiles, hides the glow. Orbs,
  /// pillars and road blocks skip both. The flag is stored for any type and either value.
  /// </summary>
  public void SetAsTarget(bool enable)
  {
    if (enable == true)
    {
      if (m_Type != EObstacleType.Orb &&
        m_Type != EObstacleType.Pillar &&
        m_Type != EObstacleType.RoadBlock)
      {
        if (targetGlow != null)
        {
          PlayerScript playerRef = Game.PlayerManager.Player;
          WeaponScript leftWeaponRef = playerRef.GetWeaponScript(EWeaponSlot.Left);
          switch (leftWeaponRef.WeaponType)
          {
          case EWeaponType.Missiles:
            break;
          default:
            targetGlow.Stop();
            targetGlow.gameObject.SetActive(false);
            break;
          }
        }

        Game.SoundManager.PlaySelectTarget();
      }
    }
    m_Targeted = enable;
  }
  public void AddAttack(float damage)
  {
    m_PredictedHealth -= damage;
  }
  /// <summary>
  /// Returns true when this damage brings health to zero or below. giveReward then decides whether
  /// orbs are granted. Surviving non-train obstacles start a shake.
  /// </summary>
  public virtual bool AddDamage(float damage, bool giveReward)
  {
    m_Health -= damage;
    if (m_Health <= 0f)
    {
      m_GiveReward = giveReward;
      DestroyWithExplosion();

      return true;
    }
    else
    {
      if (m_Type != EObstacleType.Train)
      {
        AddCircling();
      }
    }

    return false;
  }
  private void AddCircling()
  {
    // Restarts the shake. A zero pause makes the first jitter happen on the next Update.
    m_ShakeDuration = SHAKE_DURATION;
    m_ShakePauseTime = 0f;
    m_ShakeActive = true;
  }
  #endregion Public
  #region Protected
  protected virtual void SetScreenDestroyLines()
  {
    // Default limits. Among the shown code, only Pillar reads m_BottomDestroyPosZ.
    m_DestroyPosX = 250f;
    m_DestroyPosY = 800f;
    m_BottomDestroyPosZ = 10f;
  }
  protected virtual void SetStartingPosition()
  {
    float xPos = 0f;

    // Only Left and Right get an x offset. Any other path adds zero. The offset is added to the
    // current position rather than replacing it.
    switch (m_ObjectPath)
    {
    case ELevelPath.Left:
      xPos = Game.Level.GetLevelPathX(ELevelPath.Left);
      break;
    case ELevelPath.Right:
      xPos = Game.Level.GetLevelPathX(ELevelPath.Right);
      break;
    }

    float yPos = 0f;

    Vector3 startingPos = new Vector3(xPos, yPos, 0f);
    m_MyTransform.position += startingPos;
  }
  protected virtual void SetCurves()
  {
    // With no curves, UpdateCurves leaves the position unchanged.
    m_SelectedCurveX = null;
    m_SelectedCurveY = null;
    m_SelectedCurveZ = null;
  }
  protected virtual void SetStartingVelocity()
  {
  }
  protected virtual void SetStartingRotation()
  {
    m_RotationVector = Vector3.zero;
  }
  protected virtual void SetHealth()
  {
    m_Health = DifficultyData.GetEnemyHealth(m_Type, difficulty);
    m_PredictedHealth = m_Health;
  }
  protected virtual void UpdateCurves()
  {
    UpdateCurves(true);
  }
  /// <summary>
  /// LevelReward ignores game speed. While magnetized, the z clock runs at speed + 2.5; at speed 1
  /// it advances 3.5 s per real second. A null curve leaves that axis where it is.
  /// </summary>
  protected virtual void UpdateCurves(bool advance)
  {
    if (advance == true)
    {
      float speedPercentage = 1f;
      if (m_Type != EObstacleType.LevelReward)
      {
        speedPercentage = Game.SpeedManager.SpeedPercentage;
      }
      m_CurveTime += (Time.deltaTime * speedPercentage);

      if (m_Magnetized == true && m_Type != EObstacleType.LevelReward)
      {
        m_CurveTimeZ += (Time.deltaTime * (speedPercentage + MAGNETIZED_SPEED_INCREASE));
      }
      else
      {
        m_CurveTimeZ += (Time.deltaTime * speedPercentage);
      }
    }

    Vector3 newPosition = m_MyTransform.localPosition;
    if (m_SelectedCurveX != null)
    {
      newPosition.x = m_SelectedCurveX.Evaluate(m_CurveTime);
    }

    if (m_SelectedCurveY != null)
    {
      newPosition.y = m_SelectedCurveY.Evaluate(m_CurveTime);
    }

    if (m_SelectedCurveZ != null)
    {
      newPosition.z = m_SelectedCurveZ.Evaluate(m_CurveTimeZ);
    }

    m_MyTransform.localPosition = newPosition;
  }
  /// <summary>
  /// Returns true only on the Update that explodes the object. For a timer of 0.1 at speed 1, the
  /// explosion comes on the first Update after 0.1 s has elapsed.
  /// </summary>
  protected bool UpdateAutoDestroy()
  {
    if (m_AutoDestroy == true)
    {
      if (m_AutoDestroyTimer > 0f)
      {
        m_AutoDestroyTimer -= (Time.deltaTime * Game.SpeedManager.SpeedPercentage);
      }
      else
      {
        DestroyWithExplosion();
        return true;
      }
    }

    return false;
  }
  private void UpdateCollect()
  {
    if (Game.PlayerManager.Player != null && Game.PlayerManager.PlayerKilled == false)
    {
      if (m_Magnetized == true)
      {
        // A magnetized object is collected as soon as z ≤ 15, whatever its x.
        if (m_MyTransform.position.z <= COLLECT_MARGIN_Z)
        {
          Collect();
        }
      }
      else
      {
        // passed the player this update, or already level with the player
        if (((m_PreviousPosZ > COLLECT_MARGIN_Z) &&
          (m_MyTransform.position.z <= COLLECT_MARGIN_Z)) ||
          ((m_MyTransform.position.z <= COLLECT_MARGIN_Z) &&
          (m_MyTransform.position.z >= -COLLECT_MARGIN_Z)))
        {
          float playerXPos = Game.PlayerManager.Player.GetTransform().position.x;
          // With the player at x 3, only an x between -2 and 8 is collected.
          if (m_MyTransform.position.x <= (playerXPos + COLLECT_MARGIN_X))
          {
            if (m_MyTransform.position.x >= (playerXPos - COLLECT_MARGIN_X))
            {
              Collect();
            }
          }
        }
      }
    }
  }
  protected virtual void UpdateEvadeScore()
  {
    if (m_EvadeScore == 0)
    {
      if (Game.PlayerManager.Player)
      {
        // Evade score is granted once, when the object passes behind z 0 while a player exists.
        if (m_MyTransform.position.z < 0f)
        {
          m_EvadeScore = Game.ScoreManager.AddScore(m_Type, EScoreType.Evade);
        }
      }
    }
  }
  protected virtual void UpdateDestroyScore()
  {
    // An obstacle destroyed after it was evaded loses its evade score and evade count, so it is
    // counted only as destroyed.
    if (m_EvadeScore > 0)
    {
      Game.ScoreManager.RemoveScore(m_EvadeScore);

      int evaded = Game.ScoreManager.Evaded - 1;
      Game.ScoreManager.Evaded = evaded;
    }
    Game.ScoreManager.AddScore(m_Type, EScoreType.Destroy);
  }
  /// <summary>
  /// Only scoring, camera shake and reward happen here. Subclasses add the visible explosion and
  /// removal.
  /// </summary>
  protected virtual void DestroyWithExplosion()
  {
    SetAsTarget(false);
    m_AutoDestroy = false;

    UpdateDestroyScore();

    Game.CameraShake.SetExplosionShake();

    if (m_GiveReward == true)
    {
      int reward = Tuner.GetOrbReward(this);
      Game.PlayerManager.OrbsCollected(reward, m_MyTransform.position, true);
    }
  }
  /// <summary>
  /// Rates are in degrees per second for each axis and are zero unless SetStartingRotation is
  /// overridden.
  /// </summary>
  private void UpdateRotation()
  {
    m_MyTransform.Rotate(Vector3.right, (Time.deltaTime * m_RotationVector.x));
    m_MyTransform.Rotate(Vector3.up, (Time.deltaTime * m_RotationVector.y));
    m_MyTransform.Rotate(Vector3.forward, (Time.deltaTime * m_RotationVector.z));
  }
  private void UpdateCircling()
  {
    if (m_ShakeActive == true)
    {
      if (m_ShakeDuration > 0f)
      {
        // Uses unscaled deltaTime, so the shake lasts 0.3 s regardless of game speed.
        m_ShakeDuration -= Time.deltaTime;

        m_ShakePauseTime -= Time.deltaTime;
        if (m_ShakePauseTime <= 0f)
        {
          m_ShakePauseTime = SHAKE_PAUSE;

          m_TempVector = m_MyTransform.localPosition;

          float newX = UnityEngine.Random.Range(-m_ShakeStrength, m_ShakeStrength);
          m_TempVector.x += newX;

          float newY = UnityEngine.Random.Range(-m_ShakeStrength, m_ShakeStrength);
          m_TempVector.y += newY;

          m_MyTransform.localPosition = m_TempVector;
        }
      }
      else
      {
        m_ShakeActive = false;
      }
    }
  }
  private void UpdateMagnetized()
  {
    if (m_Magnetized == false)
    {
      return;
    }

    UpdateMagnetPullTarget();

    if (m_MyTransform.localPosition.z < MAGNETIZED_GOAL_DISTANCE)
    {
      return;
    }

    // Example: with pull started at z 510, gotoDistance is 500. At z 260, thisDistance is 250 and
    // the percentage is 0.5. x moves halfway to the source and z is set to half of 510, i.e. 255,
    // so z keeps closing in on the goal.
    float gotoDistance = (m_MagnetizedStartZ - MAGNETIZED_GOAL_DISTANCE);
    float thisDistance = m_MyTransform.localPosition.z - MAGNETIZED_GOAL_DISTANCE;

    float lerpPercentage = 1f - (thisDistance / gotoDistance);

    Vector3 newPositionX = Vector3.Lerp(m_MagnetPullStartX, m_MagnetPullGoalX, lerpPercentage);
    Vector3 newPositionZ = Vector3.Lerp(m_MagnetPullStartZ, m_MagnetPullGoalZ, lerpPercentage);

    m_TempVector = m_MyTransform.localPosition;
    m_TempVector.x = newPositionX.x;
    m_TempVector.z = newPositionZ.x;
    m_MyTransform.localPosition = m_TempVector;
  }
  private void UpdateScaleFade()
  {
    if (m_ScaleFadeIn == false && m_ScaleFadeOut == false)
    {
      return;
    }

    float speedPercentage = Game.SpeedManager.SpeedPercentage;
    if (m_Magnetized == true)
    {
      m_ScaleFadeTime += (Time.deltaTime * (speedPercentage + MAGNETIZED_SPEED_INCREASE));
    }
    else
    {
      m_ScaleFadeTime += (Time.deltaTime * speedPercentage);
    }

    // During the tutorial, orbs fade in half the configured time.
    float finalScaleFadeTime = scaleFadeTime;
    switch (m_Type)
    {
    case EObstacleType.Orb:
      if (Game.Tutorial.Active == true)
      {
        finalScaleFadeTime *= 0.5f;
      }
      break;
    }
    // Clamping makes the equality test below fire exactly on completion.
    if (m_ScaleFadeTime >= finalScaleFadeTime)
    {
      m_ScaleFadeTime = finalScaleFadeTime;
    }

    float scaleTimePercentage = m_ScaleFadeTime / finalScaleFadeTime;

    Vector3 newScale = Vector3.Lerp(m_ScaleFadeStart, m_ScaleFadeEnd, scaleTimePercentage);
    m_MyTransform.localScale = newScale;

    if (m_ScaleFadeIn == true && showTrailEffect == true && m_TrailEffect != null)
    {
      newScale = Vector3.Lerp(m_TrailFadeStart, m_TrailFadeEnd, scaleTimePercentage);
      m_TrailTransform.localScale = newScale;
    }

    // If SetRemove arrives during a fade-in, both flags are set. The first completion clears only
    // the fade-in, and the next Update completes the fade-out and requests the return.
    if (m_ScaleFadeTime == finalScaleFadeTime)
    {
      if (m_ScaleFadeIn == true)
      {
        m_ScaleFadeIn = false;
      }
      else if (m_ScaleFadeOut == true)
      {
        m_ScaleFadeOut = false;
        m_ReturnObject = true;
      }
    }
  }
  protected bool CanUpdate()
  {
    if (Game.Paused == true)
    {
      return false;
    }
    if (gameObject == null)
    {
      return false;
    }

    return true;
  }
  #endregion Protected
  /// <summary>
  /// A fade-out starts from the current scale. Without a fade-out, the object is returned on the
  /// next Update.
  /// </summary>
  public void SetRemove()
  {
    if (scaleFadeOut == true)
    {
      m_ScaleFadeStart = m_MyTransform.localScale;
      m_ScaleFadeEnd = Vector3.zero;
      m_ScaleFadeTime = 0f;
      m_ScaleFadeOut = true;
    }
    else
    {
      m_ReturnObject = true;
    }
  }
  /// <summary>
  /// Hides warning icons, drops the player's lock on this object and unregisters it. Overrides then
  /// hand the object back to its pool.
  /// </summary>
  public virtual void ReturnObject()
  {
    m_ReturnObject = false;

    if (m_ActiveWarningIcons.Count > 0)
    {
      for (int ii = 0; ii < m_ActiveWarningIcons.Count; ii++)
      {
        m_ActiveWarningIcons[ii].SetActive(false);
      }

      m_ActiveWarningIcons.Clear();
    }

    PlayerScript playerRef = Game.PlayerManager.Player;
    if (playerRef)
    {
      playerRef.RemoveTarget(gameObject);
    }

    Game.KaikuManager.RemoveObstacle(this);
  }
  /// <summary>
  /// Empty hook that UpdateCollect calls when the player reaches the object.
  /// </summary>
  protected virtual void Collect()
  {

  }
}
