/*
 * Spawns copter thieves carrying pickups on a random timer and tracks the live thieves and their
 * pickups. Update counts the timer down, scaled by game speed, and only while no thief is active.
 * At zero it picks a random consumable type and path and places a thief at the camera's z. A
 * successful spawn draws a new random delay, and a failed one retries after CHECK_FAILED_TIMER
 * seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupManager : MonoBehaviour
{
  /// <summary>
  /// Retry delay, in seconds, used when no thief could be obtained for the chosen type.
  /// </summary>
  private const float CHECK_FAILED_TIMER = 3.0f;

  private List<CopterThief> m_ActiveThiefs;
  /// <summary>
  /// Holds each spawned thief's pickup, so ActiveCount counts a thief and its pickup as two.
  /// </summary>
  private List<Pickup> m_ActivePickups;
  private float m_RandomSpawnTimer;
  private bool m_HazardEnabled;
  private bool m_WaitToGenerate;

  // public functions are only for monogames, not using CanUpdate
  public int ActiveCount
  {
    get { return m_ActiveThiefs.Count + m_ActivePickups.Count; }
  }
  public List<CopterThief> ActiveThiefs { get { return m_ActiveThiefs; } }
  public List<Pickup> ActivePickups { get { return m_ActivePickups; } }

  void Start()
  {
    m_ActiveThiefs = new List<CopterThief>();
    m_ActivePickups = new List<Pickup>();
    SetRandomTimer();
  }

  void Update()
  {
    if (!CanUpdate())
      return;

    if (m_RandomSpawnTimer <= 0.0f)
    {
      if (Generate())
      {
        SetRandomTimer();
      }
      else
      {
        m_RandomSpawnTimer = CHECK_FAILED_TIMER;
      }
    }
    else
    {
      // The countdown is frozen while any thief is in the list, so a new spawn waits until every
      // thief has been removed.
      if (m_ActiveThiefs.Count == 0)
        m_RandomSpawnTimer -= Time.deltaTime * Game.SpeedManager.SpeedPercentage;
    }
  }

  /// <summary>
  /// Removes only the first matching entry; a thief not in the list is ignored.
  /// </summary>
  public void RemoveActiveThief(CopterThief thief)
  {
    for (int idx = 0; idx < m_ActiveThiefs.Count; idx++)
    {
      if (m_ActiveThiefs[idx] == thief)
      {
        m_ActiveThiefs.RemoveAt(idx);
        break;
      }
    }
  }
  public void RemoveActivePickup(Pickup pickup)
  {
    for (int idx = 0; idx < m_ActivePickups.Count; idx++)
    {
      if (m_ActivePickups[idx] == pickup)
      {
        m_ActivePickups.RemoveAt(idx);
        break;
      }
    }
  }

  public void ReturnAll()
  {
    if (m_ActiveThiefs != null)
    {
      // ReturnObject must take the entry out of this list, as RemoveActiveThief and
      // RemoveActivePickup do, or this loop never ends.
      while (m_ActiveThiefs.Count > 0)
      {
        m_ActiveThiefs[0].ReturnObject();
      }
    }

    if (m_ActivePickups != null)
    {
      while (m_ActivePickups.Count > 0)
      {
        m_ActivePickups[0].ReturnObject();
      }
    }
  }

  private void SetRandomTimer()
  {
    m_RandomSpawnTimer = ConsumableData.GetRandomSpawnTime();
  }

  private bool Generate()
  {
    EConsumableType type = ConsumableData.GetRandomSpawnType();
    return Generate(type);
  }
  private bool Generate(EConsumableType type)
  {
    // Random.Range with int bounds excludes 3, so the path is ELevelPath value 0, 1 or 2.
    ELevelPath path = (ELevelPath)Random.Range(0, 3);
    return Generate(type, path);
  }
  private bool Generate(EConsumableType type, ELevelPath path)
  {
    Vector3 position = Vector3.zero;
    // The spawn point is the world origin moved to the camera's current z.
    position += Vector3.forward * Game.SceneCameraTransform.position.z;

    // A null result means no thief is available for this type, and it is reported as a failed
    // spawn.
    CopterThief copterThief = Game.PrefabPickups.GetCopterThief(type);
    ELevelDepth depth = ELevelDepth.MiddleLayer;
    if (copterThief != null)
    {
      copterThief.SetPath(path);
      copterThief.SetDepth(depth);
      copterThief.SetAsTarget(false);
      copterThief.transform.position = position;
      copterThief.Activate();

      m_ActiveThiefs.Add(copterThief);
      m_ActivePickups.Add(copterThief.Pickup);
      return true;
    }
    return false;
  }

  private bool CanUpdate()
  {
    // Promo mode bypasses every other check, including pause, game over and tutorial.
    if (Tuner.PromoMode)
      return true;

    if (Tuner.DebugLevelTime)
      return false;
    
    if (Game.Entering || Game.Exiting)
      return false;

    if (Game.Paused || Game.IsGameOver() || Game.Intro)
      return false;

    LevelPhase level = Game.Level;
    if (level.CloseToLevelMark() || level.LevelChange || level.TravelBoost)
      return false;

    if (Game.Tutorial.Active)
      return false;

    return true;
  }
}
