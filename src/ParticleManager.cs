/*
 * Pools explosion particle systems, enemy trails and plasma muzzle effects so gameplay code can
 * trigger them without instantiating at runtime. Start builds fixed-size pools, skipping the
 * weapon pools and the warp effect in promo mode. Each Play or Add method takes the first idle
 * entry, judged by activeSelf, IsAlive or the trail state, and silently drops the request when
 * every entry is busy. Update is gated by the game's entering, exiting and pause flags; it drifts
 * live explosions backward with game speed, recycles finished ones, moves each trail through its
 * state machine and swaps effect textures when the level changes. Clear destroys every pooled
 * object and nulls the pools.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ParticleManager : MonoBehaviour
{
  /// <summary>
  /// Lifecycle of a pooled trail: Hidden is free for AddEnemyTrail, Active follows an enemy,
  /// Vanishing shrinks and drifts back, and BackingUp slides forward until it becomes Hidden again.
  /// </summary>
  private enum ETrailState
  {
    Active,
    Vanishing,
    BackingUp,
    Hidden
  };

  [SerializeField]
  private Material effectColorMaterial = null;
  [SerializeField]
  private TextureLevel[] explosionTextures = null;
  [SerializeField]
  private Material explosionMaterial = null;
  [SerializeField]
  private ParticleSystem explosionShip = null;
  [SerializeField]
  private ParticleSystem explosionBullet = null;
  [SerializeField]
  private ParticleSystem explosionPillar = null;
  [SerializeField]
  private GameObject beamYellowExplosion = null;
  [SerializeField]
  private GameObject beamGreenExplosion = null;
  [SerializeField]
  private GameObject beamBlueExplosion = null;
  [SerializeField]
  private GameObject beamRedExplosion = null;
  [SerializeField]
  private GameObject plasmaShootYellow = null;
  [SerializeField]
  private GameObject plasmaShootGreen = null;
  [SerializeField]
  private GameObject plasmaShootBlue = null;
  [SerializeField]
  private GameObject plasmaShootRed = null;
  [SerializeField]
  private GameObject warpStopPrefab = null;
  /// <summary>
  /// Created only outside promo mode, so PlayWarpStop depends on normal play.
  /// </summary>
  private ParticleSystem warpStop = null;
  [SerializeField]
  private GameObject trailPrefab = null;
  private ParticleSystem[] shipExplosions = null;
  private ParticleSystem[] bulletExplosions = null;
  private ParticleSystem[] pillarExplosion = null;
  /// <summary>
  /// Each inner list holds every ParticleSystem under one instance of the laser hit prefab; the
  /// group plays as a unit and counts as busy while any child is active.
  /// </summary>
  private List<List<ParticleSystem>> laserHitExplosions = null;
  private TrailRenderer[] m_EnemyTrails = null;
  private ETrailState[] m_EnemyTrailState = null;
  /// <summary>
  /// Baseline trail length read from the prefab in InitEnemyTrail; UpdateTrails divides it by game
  /// speed to get each active trail's target length.
  /// </summary>
  private float m_EnemyTrailTime = 0.0f;
  private static float SCREEN_EFFECT_COLOR_ALPHA = 1.0f;
  private static int OBJECT_EXPLOSIONS_MAX = 20;
  private static int WEAPON_EXPLOSIONS_MAX = 5;
  private static int ENEMY_TRAILS_MAX = 32;
  private static float ENEMY_TRAIL_TIME_MULTIPLIER = 1.5f;
  private ParticleSystem[] m_PlasmaShootEffects = null;
  private static int PLASMA_SHOOT_MAX = 8;
  private ETrailState[] m_PlasmaLeftState = null;
  private ETrailState[] m_PlasmaRightState = null;

  /// <summary>
  /// Level whose textures were last applied; UpdateMaterialColor re-applies textures whenever the
  /// current level differs from this.
  /// </summary>
  private int m_GameLevel = 0;
  /// <summary>
  /// Edge flag so PauseExplosions and ResumeExplosions run once per pause transition rather than
  /// every frame.
  /// </summary>
  private bool m_Paused = false;

  void Start()
  {
    shipExplosions = new ParticleSystem[OBJECT_EXPLOSIONS_MAX];
    bulletExplosions = new ParticleSystem[OBJECT_EXPLOSIONS_MAX];
    pillarExplosion = new ParticleSystem[OBJECT_EXPLOSIONS_MAX];
    // Each pooled copy starts stopped and inactive, and inactive is what the Play methods treat as
    // free.
    for (int index = 0; index < shipExplosions.Length; index++)
    {
      shipExplosions[index] = Instantiate(explosionShip) as ParticleSystem;
      shipExplosions[index].Stop();
      shipExplosions[index].gameObject.SetActive(false);
    }
    for (int index = 0; index < bulletExplosions.Length; index++)
    {
      bulletExplosions[index] = Instantiate(explosionBullet) as ParticleSystem;
      bulletExplosions[index].Stop();
      bulletExplosions[index].gameObject.SetActive(false);
    }
    for (int index = 0; index < pillarExplosion.Length; index++)
    {
      pillarExplosion[index] = Instantiate(explosionPillar) as ParticleSystem;
      pillarExplosion[index].Stop();
      pillarExplosion[index].gameObject.SetActive(false);
    }
    if (!Tuner.PromoMode)
    {
      ShipHull shipData = SaveManager.PlayerShip;
      // The laser hit pool is built only for a laser ship whose level matches one of the four
      // colour indexes; otherwise laserHitExplosions stays null and the update and pause methods
      // skip it.
      if (shipData.WeaponType == EWeaponType.Laser)
      {
        int weaponLevel = shipData.GetWeaponLevel(EWeaponType.Laser);
        GameObject referenceObject = null;
        switch (weaponLevel)
        {
          case ((int)EWeaponLevelV1.IndexYellow):
            referenceObject = beamYellowExplosion;
            break;
          case ((int)EWeaponLevelV1.IndexGreen):
            referenceObject = beamGreenExplosion;
            break;
          case ((int)EWeaponLevelV1.IndexBlue):
            referenceObject = beamBlueExplosion;
            break;
          case ((int)EWeaponLevelV1.IndexRed):
            referenceObject = beamRedExplosion;
            break;
        }
        if (referenceObject != null)
        {
          laserHitExplosions = new List<List<ParticleSystem>>();
          // Five prefab instances form five independent groups; all child systems are collected so
          // they can be positioned, seeded and played together.
          for (int index = 0; index < WEAPON_EXPLOSIONS_MAX; index++)
          {
            List<ParticleSystem> list = new List<ParticleSystem>();
            GameObject instantiatedObject = Instantiate(referenceObject) as GameObject;
            foreach (ParticleSystem particleSystem in instantiatedObject.GetComponentsInChildren<ParticleSystem>())
            {
              particleSystem.Stop();
              particleSystem.gameObject.SetActive(false);
              list.Add(particleSystem);
            }
            laserHitExplosions.Add(list);
          }
        }
      }
    }

    InitEnemyTrail();

    if (!Tuner.PromoMode)
      InitPlasmaBlast();

    if (!Tuner.PromoMode)
    {
      // Spawned once at the fixed world position (0, 15, 50) and played on demand by PlayWarpStop.
      GameObject instantiatedObject = (GameObject)Instantiate(
        warpStopPrefab,
        new Vector3(0.0f, 15.0f, 50.0f),
        Quaternion.identity
        );
      warpStop = instantiatedObject.GetComponent<ParticleSystem>();
    }

    m_GameLevel = 0;
  }

  void InitEnemyTrail()
  {
    m_EnemyTrails = new TrailRenderer[ENEMY_TRAILS_MAX];
    m_EnemyTrailState = new ETrailState[ENEMY_TRAILS_MAX];

    for (int idx = 0; idx < m_EnemyTrails.Length; idx++)
    {
      GameObject newTrailObject = (GameObject)(Instantiate(trailPrefab));
      m_EnemyTrails[idx] = newTrailObject.GetComponent<TrailRenderer>();
      m_EnemyTrailState[idx] = ETrailState.Hidden;
      // The prefab's trail time is read once, from the first instance; this has to happen before
      // AddEnemyTrail zeroes any trail's time.
      if (m_EnemyTrailTime == 0f)
      {
        m_EnemyTrailTime = m_EnemyTrails[idx].time;
      }
      m_EnemyTrails[idx].gameObject.SetActive(false);
    }
  }

  void InitPlasmaBlast()
  {
    ShipHull shipData = SaveManager.PlayerShip;
    EWeaponType weaponType = shipData.WeaponType;
    if (weaponType == EWeaponType.Plasma)
    {
      m_PlasmaShootEffects = new ParticleSystem[PLASMA_SHOOT_MAX];
      GameObject referenceObject = null;
      int weaponLevel = shipData.GetWeaponLevel(weaponType);
      switch (weaponLevel)
      {
        case ((int)EWeaponLevelV1.IndexYellow):
          referenceObject = plasmaShootYellow;
          break;
        case ((int)EWeaponLevelV1.IndexGreen):
          referenceObject = plasmaShootGreen;
          break;
        case ((int)EWeaponLevelV1.IndexBlue):
          referenceObject = plasmaShootBlue;
          break;
        case ((int)EWeaponLevelV1.IndexRed):
          referenceObject = plasmaShootRed;
          break;
      }

      for (int idx = 0; idx < m_PlasmaShootEffects.Length; idx++)
      {
        GameObject plasmaShootObject = Instantiate(referenceObject) as GameObject;
        plasmaShootObject.SetActive(false);
        m_PlasmaShootEffects[idx] = plasmaShootObject.GetComponent<ParticleSystem>();
      }
    }
  }

  void Update()
  {
    // While the scene is entering or exiting nothing is updated, including pause transitions.
    if (Game.Entering || Game.Exiting)
      return;

    if (Game.Paused)
    {
      if (!m_Paused)
      {
        PauseExplosions();
        m_Paused = true;
      }
      return;
    }

    // The first unpaused frame after a pause resumes the systems that PauseExplosions froze.
    if (m_Paused)
    {
      ResumeExplosions();
      m_Paused = false;
    }

    UpdateExplosions();
    UpdateTrails();

    UpdateMaterialColor();
  }

  public void Clear()
  {
    // Each renderer's material reference is cleared before the object is destroyed, then the pool
    // array is nulled.
    for (int i = 0; i < shipExplosions.Length; ++i)
    {
      shipExplosions[i].renderer.material = null;
      Destroy(shipExplosions[i].gameObject);
    }
    shipExplosions = null;
    for (int i = 0; i < bulletExplosions.Length; ++i)
    {
      bulletExplosions[i].renderer.material = null;
      Destroy(bulletExplosions[i].gameObject);
    }
    bulletExplosions = null;
    for (int i = 0; i < pillarExplosion.Length; ++i)
    {
      pillarExplosion[i].renderer.material = null;
      Destroy(pillarExplosion[i].gameObject);
    }
    pillarExplosion = null;
    if (laserHitExplosions != null)
    {
      for (int i = 0; i < laserHitExplosions.Count; ++i)
      {
        for (int j = 0; j < laserHitExplosions[i].Count; ++j)
        {
          laserHitExplosions[i][j].renderer.material = null;
          Destroy(laserHitExplosions[i][j].gameObject);
        }
        laserHitExplosions[i].Clear();
      }
      laserHitExplosions.Clear();
      laserHitExplosions = null;
    }
    if (m_EnemyTrails != null)
    {
      for (int i = 0; i < m_EnemyTrails.Length; ++i)
      {
        m_EnemyTrails[i].renderer.material = null;
        Destroy(m_EnemyTrails[i].gameObject);
      }
      m_EnemyTrails = null;
    }
    if (m_PlasmaShootEffects != null)
    {
      for (int i = 0; i < m_PlasmaShootEffects.Length; ++i)
      {
        m_PlasmaShootEffects[i].renderer.material = null;
        Destroy(m_PlasmaShootEffects[i].gameObject);
      }
      m_PlasmaShootEffects = null;
    }
  }

  private void UpdateExplosions()
  {
    UpdateExplosionGroup(shipExplosions);
    UpdateExplosionGroup(bulletExplosions);
    UpdateExplosionGroup(pillarExplosion);

    if (!Tuner.PromoMode)
    {
      UpdateExplosionGroup(laserHitExplosions);
    }
  }

  /// <summary>
  /// Shifts each active explosion by the frame's drift vector and returns it to the pool, stopped
  /// and inactive, once IsAlive is false and no particles remain.
  /// </summary>
  private void UpdateExplosionGroup(ParticleSystem[] explosions)
  {
    if (explosions == null)
      return;

    Vector3 explosionVector = GetExplosionVector();
    for (int index = 0; index < explosions.Length; index++)
    {
      if (explosions[index].gameObject.activeSelf)
      {
        explosions[index].gameObject.transform.position += explosionVector;
        if (!explosions[index].IsAlive() && explosions[index].particleCount == 0)
        {
          explosions[index].Stop();
          explosions[index].gameObject.SetActive(false);
        }
      }
    }
  }

  /// <summary>
  /// Works like the array overload but per child system, so a laser group is free again only after
  /// every child has finished.
  /// </summary>
  private void UpdateExplosionGroup(List<List<ParticleSystem>> explosions)
  {
    if (explosions == null)
      return;

    Vector3 explosionVector = GetExplosionVector();
    for (int group = 0; group < explosions.Count; group++)
    {
      for (int particle = 0; particle < explosions[group].Count; particle++)
      {
        if (explosions[group][particle].gameObject.activeSelf)
        {
          explosions[group][particle].gameObject.transform.position += explosionVector;
          if (!explosions[group][particle].IsAlive() && explosions[group][particle].particleCount == 0)
          {
            explosions[group][particle].Stop();
            explosions[group][particle].gameObject.SetActive(false);
          }
        }
      }
    }
  }

  private Vector3 GetExplosionVector()
  {
    float speed = Game.SpeedManager.SpeedPercentage;
    // Drift scales with frame time and game speed; for example deltaTime 0.02, speed 0.5 and a
    // multiplier of 10 move an explosion 0.1 units toward negative z this frame.
    Vector3 explosionMove = Vector3.back * Time.deltaTime * speed * Tuner.EnemyExplosionMoveMultiplier;
    return explosionMove;
  }

  public void UpdateTrails()
  {
    float speed = Game.SpeedManager.SpeedPercentage;
    // Hidden trails are skipped; every other state advances one step per frame.
    for (int idx = 0; idx < m_EnemyTrails.Length; idx++)
    {
      if (m_EnemyTrailState[idx] == ETrailState.Active)
      {
        // An Active trail stays attached while its parent exists and is active; losing either
        // sends it straight to BackingUp.
        if (m_EnemyTrails[idx].gameObject.transform.parent
          && m_EnemyTrails[idx].gameObject.transform.parent.gameObject.activeSelf)
        {
          // The target length grows as speed drops: with a baseline of 0.5 and speed 0.5 the
          // target is 1.0. It is reached in steps of deltaTime × speed × 1.5 and then clamped so
          // it never overshoots.
          float targetTrailTime = m_EnemyTrailTime / speed;
          if (m_EnemyTrails[idx].time < targetTrailTime)
          {
            m_EnemyTrails[idx].time += Time.deltaTime * speed * ENEMY_TRAIL_TIME_MULTIPLIER;
            if (m_EnemyTrails[idx].time > targetTrailTime)
              m_EnemyTrails[idx].time = targetTrailTime;
          }
        }
        else
        {
          // The trail is detached, shortened to 0.1 and moved to the hidden layer before it slides
          // away.
          m_EnemyTrails[idx].gameObject.transform.parent = null;
          m_EnemyTrails[idx].time = 0.1f;
          m_EnemyTrails[idx].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
          m_EnemyTrailState[idx] = ETrailState.BackingUp;
        }
      }
      else if (m_EnemyTrailState[idx] == ETrailState.Vanishing)
      {
        m_EnemyTrails[idx].gameObject.transform.position +=
          Vector3.back * Time.deltaTime * speed * Tuner.EnemyExplosionMoveMultiplier;
        // Shrinks at the same rate Active trails grow and clamps at zero, so the exact-zero check
        // below is reached.
        m_EnemyTrails[idx].time -= Time.deltaTime * speed * ENEMY_TRAIL_TIME_MULTIPLIER;
        if (m_EnemyTrails[idx].time < 0.0f)
          m_EnemyTrails[idx].time = 0.0f;
        if (m_EnemyTrails[idx].time == 0.0f)
        {
          m_EnemyTrails[idx].time = 0.1f;
          m_EnemyTrails[idx].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
          m_EnemyTrailState[idx] = ETrailState.BackingUp;
        }
      }
      else if (m_EnemyTrailState[idx] == ETrailState.BackingUp)
      {
        // Slides forward at 300 × speed units per second; at speed 1 a trail at z 100 reaches the
        // z 1000 cutoff in 3 seconds, then becomes Hidden and inactive, free for reuse.
        m_EnemyTrails[idx].gameObject.transform.position +=
          Vector3.forward * Time.deltaTime * speed * 300.0f;
        if (m_EnemyTrails[idx].gameObject.transform.position.z >= 1000.0f)
        {
          m_EnemyTrailState[idx] = ETrailState.Hidden;
          m_EnemyTrails[idx].gameObject.SetActive(false);
        }
      }
    }
  }

  /// <summary>
  /// Detaches and deactivates every trail; the state entries are left unchanged.
  /// </summary>
  public void RemoveTrails()
  {
    if (m_EnemyTrails != null)
    {
      for (int idx = 0; idx < m_EnemyTrails.Length; idx++)
      {
        m_EnemyTrails[idx].gameObject.transform.parent = null;
        m_EnemyTrails[idx].gameObject.SetActive(false);
      }
    }
  }

  private void PauseExplosions()
  {
    PauseExplosionGroup(shipExplosions, true);
    PauseExplosionGroup(bulletExplosions, true);
    PauseExplosionGroup(pillarExplosion, true);
    PauseExplosionGroup(laserHitExplosions, true);
  }

  private void ResumeExplosions()
  {
    PauseExplosionGroup(shipExplosions, false);
    PauseExplosionGroup(bulletExplosions, false);
    PauseExplosionGroup(pillarExplosion, false);
    PauseExplosionGroup(laserHitExplosions, false);
  }

  /// <summary>
  /// Pause touches only playing systems and resume only paused ones, so a resume does not start
  /// idle pooled entries.
  /// </summary>
  private void PauseExplosionGroup(ParticleSystem[] explosions, bool pause)
  {
    if (explosions == null)
      return;

    for (int index = 0; index < explosions.Length; index++)
    {
      if (pause)
      {
        if (explosions[index].isPlaying)
          explosions[index].Pause();
      }
      else
      {
        if (explosions[index].isPaused)
          explosions[index].Play();
      }
    }
  }

  /// <summary>
  /// Only indexes 0 and 1 of each group are paused or resumed, so each laser group must hold at
  /// least two particle systems.
  /// </summary>
  private void PauseExplosionGroup(List<List<ParticleSystem>> explosions, bool pause)
  {
    if (explosions == null)
      return;

    for (int group = 0; group < explosions.Count; group++)
    {
      if (pause)
      {
        if (explosions[group][0].isPlaying)
          explosions[group][0].Pause();
        if (explosions[group][1].isPlaying)
          explosions[group][1].Pause();
      }
      else
      {
        if (explosions[group][0].isPaused)
          explosions[group][0].Play();
        if (explosions[group][1].isPaused)
          explosions[group][1].Play();
      }
    }
  }

  public void PlayExplosionShip(GameObject gameObject)
  {
    if (gameObject == null)
      return;

    // The first inactive slot wins; when all 20 are busy no explosion plays, but the level flash
    // below still fires.
    for (int index = 0; index < shipExplosions.Length; index++)
    {
      if (!shipExplosions[index].gameObject.activeSelf)
      {
        // A fresh seed per play makes each reused system look different; the int overload of Range
        // excludes Int32.MaxValue, so the value fits a uint.
        shipExplosions[index].randomSeed = (uint)(UnityEngine.Random.Range(0, Int32.MaxValue));
        shipExplosions[index].transform.position = gameObject.transform.position;
        shipExplosions[index].gameObject.SetActive(true);
        shipExplosions[index].Play();
        break;
      }
    }

    Game.Level.ExplosionFlash();
  }

  public void PlayExplosionBullet(GameObject gameObject)
  {
    if (gameObject == null)
      return;

    for (int index = 0; index < bulletExplosions.Length; index++)
    {
      if (!bulletExplosions[index].gameObject.activeSelf)
      {
        bulletExplosions[index].randomSeed = (uint)(UnityEngine.Random.Range(0, Int32.MaxValue));
        bulletExplosions[index].transform.position = gameObject.transform.position;
        bulletExplosions[index].gameObject.SetActive(true);
        bulletExplosions[index].Play();
        break;
      }
    }
  }

  public void PlayExplosionPillar(GameObject gameObject)
  {
    if (gameObject == null)
      return;

    for (int index = 0; index < pillarExplosion.Length; index++)
    {
      if (!pillarExplosion[index].gameObject.activeSelf)
      {
        pillarExplosion[index].randomSeed = (uint)(UnityEngine.Random.Range(0, Int32.MaxValue));
        pillarExplosion[index].transform.position = gameObject.transform.position;
        pillarExplosion[index].gameObject.SetActive(true);
        pillarExplosion[index].Play();
        break;
      }
    }

    Game.Level.ExplosionFlash();
  }

  /// <summary>
  /// Requires the laserHitExplosions pool built in Start for a laser ship outside promo mode; a
  /// group is free only when none of its children is active.
  /// </summary>
  public void PlayLaserHitExplosion(Vector3 position)
  {
    for (int group = 0; group < laserHitExplosions.Count; group++)
    {
      bool isActive = false;
      foreach (ParticleSystem particleSystem in laserHitExplosions[group])
      {
        if (particleSystem.gameObject.activeSelf)
        {
          isActive = true;
          break;
        }
      }
      if (!isActive)
      {
        // Every child gets the same seed and position so the group plays as one effect.
        uint randomSeed = (uint)(UnityEngine.Random.Range(0, Int32.MaxValue));
        foreach (ParticleSystem particleSystem in laserHitExplosions[group])
        {
          particleSystem.randomSeed = randomSeed;
          particleSystem.transform.position = position;
          particleSystem.gameObject.SetActive(true);
          particleSystem.Play();
        }
        break;
      }
    }
  }

  /// <summary>
  /// Claims the first Hidden trail, parents it at the enemy's origin and starts it at length zero
  /// so UpdateTrails grows it. Copter enemies get half the start width of the others. Returns null
  /// when all 32 trails are in use.
  /// </summary>
  public TrailRenderer AddEnemyTrail(ObstacleScript enemy)
  {
    for (int idx = 0; idx < m_EnemyTrailState.Length; idx++)
    {
      if (m_EnemyTrailState[idx] == ETrailState.Hidden)
      {
        m_EnemyTrails[idx].gameObject.transform.parent = enemy.gameObject.transform;
        m_EnemyTrails[idx].gameObject.transform.localPosition = Vector3.zero;
        switch (enemy.ObstacleType)
        {
          case (EObstacleType.Copter):
            m_EnemyTrails[idx].startWidth = 0.9f;
            m_EnemyTrails[idx].endWidth = 0.0f;
            break;
          default:
            m_EnemyTrails[idx].startWidth = 1.8f;
            m_EnemyTrails[idx].endWidth = 0.0f;
            break;
        }
        m_EnemyTrails[idx].gameObject.layer = LayerUtils.LAYER_ID_DEFAULT;
        m_EnemyTrails[idx].gameObject.SetActive(true);
        m_EnemyTrails[idx].time = 0.0f;
        m_EnemyTrailState[idx] = ETrailState.Active;
        m_EnemyTrails[idx].gameObject.SetActive(true);
        return m_EnemyTrails[idx];
      }
    }
    return null;
  }

  public void AddPlasmaShootEffect(Vector3 position)
  {
    if (m_PlasmaShootEffects != null)
    {
      for (int idx = 0; idx < m_PlasmaShootEffects.Length; ++idx)
      {
        // A slot is free once its system is no longer alive. The instances have no parent, so
        // localPosition equals world position, and each play gets a random start rotation between
        // -360 and 360.
        if (!m_PlasmaShootEffects[idx].IsAlive())
        {
          m_PlasmaShootEffects[idx].gameObject.transform.localPosition = position;
          float startRotation =
            UnityEngine.Random.Range(-360.0f, 360.0f);
          m_PlasmaShootEffects[idx].startRotation = startRotation;
          m_PlasmaShootEffects[idx].gameObject.SetActive(true);
          m_PlasmaShootEffects[idx].Play();
          break;
        }
      }
    }
  }

  public void PlayWarpStop()
  {
    warpStop.Play();
  }

  /// <summary>
  /// Uses the level's effect colour with alpha forced to SCREEN_EFFECT_COLOR_ALPHA, which is 1,
  /// fully opaque.
  /// </summary>
  public Color GetScreenEffectColor()
  {
    Color screenEffectColor = Game.Level.EffectColor;
    screenEffectColor.a = SCREEN_EFFECT_COLOR_ALPHA;
    return screenEffectColor;
  }

  private void UpdateMaterialColor()
  {
    int currentLevel = Game.Level.CurrentLevel;

    // Levels below FirstLevel leave materials untouched; for other levels, textures are swapped
    // only on the frame the level changes.
    if (currentLevel < (int)EGameLevel.FirstLevel)
      return;

    if (m_GameLevel != currentLevel)
    {
      m_GameLevel = currentLevel;
      UpdateExplosionMaterial();
      UpdateTrailMaterial();
    }
  }

  private void UpdateExplosionMaterial()
  {
    int currentLevel = Game.Level.CurrentLevel;
    // The colour id is the pocket index plus one, so pocket 2 selects the TextureLevel matching id
    // 3; if none matches, the material keeps its previous texture.
    int pocket = ColorData.Instance.GetGamePocketIndex(currentLevel);
    int gameColorId = pocket + 1;
    for (int idx = 0; idx < explosionTextures.Length; ++idx)
    {
      if (explosionTextures[idx].IsLevel(gameColorId))
      {
        explosionMaterial.SetTexture("_MainTex", explosionTextures[idx].GetTexture());
        break;
      }
    }
  }

  private void UpdateTrailMaterial()
  {
    int currentLevel = Game.Level.CurrentLevel;
    Texture2D colorTexture2D = ColorData.Instance.GetEffectColorTexture(currentLevel);
    // A null texture leaves the effect material's current texture in place.
    if (colorTexture2D != null)
    {
      effectColorMaterial.SetTexture("_MainTex", colorTexture2D);
    }
  }
}
