/*
 * Tracks a daily reward streak kept in PlayerPrefs as a reward value and the UTC time of the last
 * collection. Activate reads both and uses the hours since that time to decide whether a reward is
 * due; it resets the streak to 1 when the window was missed. Collect raises the value, capped at
 * Tuner.DAILY_REWARD_VALUE_MAX, and restarts the clock.
 */
using UnityEngine;
using System;

public class DailyRewardManager : MonoBehaviourSingletonPersistent<DailyRewardManager>
{
  /// <summary>
  /// The time is stored as the string form of DateTime.ToBinary, since PlayerPrefs only stores
  /// ints, floats and strings.
  /// </summary>
  private const string KEY_REWARD_VALUE      = "reward_value";
  private const string KEY_LAST_REWARD_TIME  = "last_reward_time";

  private int m_RewardValue;
  private int m_CurrentReward;
  private int m_NextReward;
  private long m_LastRewardTime;
  private bool m_CollectReward;

  //****************************************************************************

  public bool IsReward { get { return m_CollectReward; } }
  public int CurrentReward { get { return m_CurrentReward; } }
  public int NextReward { get { return m_NextReward; } }

  //****************************************************************************

  public void Activate()
  {
    // A pending reward is kept as is, so repeated calls do not recompute it.
    if (m_CollectReward)
      return;

    m_CollectReward = false;

    m_RewardValue = PlayerPrefs.GetInt(KEY_REWARD_VALUE, 1);
    m_LastRewardTime = Convert.ToInt64(PlayerPrefs.GetString(KEY_LAST_REWARD_TIME, "0"));

    // With no stored time, the clock starts now and the elapsed hours are measured from this
    // moment.
    if (m_LastRewardTime == 0)
      ResetTimer();

    // Above limit?
    int timeMin = Tuner.DAILY_REWARD_NORMAL_TIME;
    int timeMax = 100000; // Never expire...
    if (m_RewardValue > 1)
    {
      timeMin = Tuner.DAILY_REWARD_MULTIPLY_TIME_MIN;
      timeMax = Tuner.DAILY_REWARD_MULTIPLY_TIME_MAX;
    }

    DateTime dateNow = DateTime.UtcNow;
    DateTime dateThen = DateTime.FromBinary(m_LastRewardTime);
    TimeSpan difference = dateNow.Subtract(dateThen);

    float timeHours = (float)difference.TotalHours;
    if (timeHours >= timeMin && timeHours <= timeMax)
    {
      // Normal reward...
      ActivateReward();
    }
    else if (timeHours > timeMax)
    {
      // Back to one day value
      m_RewardValue = 1;
      // Missing the window resets the streak to 1 but still grants that reward.
      PlayerPrefs.SetInt(KEY_REWARD_VALUE, m_RewardValue);
      ActivateReward();
    }
  }

  private void ActivateReward()
  {
    m_CurrentReward = m_RewardValue;
    // NextReward previews the value after Collect, capped the same way.
    m_NextReward = m_CurrentReward + 1;
    if (m_NextReward > Tuner.DAILY_REWARD_VALUE_MAX)
      m_NextReward = Tuner.DAILY_REWARD_VALUE_MAX;

    // Show
    m_CollectReward = true;
  }

  private void ResetTimer()
  {
    // Update time
    PlayerPrefs.SetString(KEY_LAST_REWARD_TIME, DateTime.UtcNow.ToBinary().ToString());
    // Reading the stored string back keeps the in-memory time equal to what was saved.
    m_LastRewardTime = Convert.ToInt64(PlayerPrefs.GetString(KEY_LAST_REWARD_TIME, "0"));
  }

  /// <summary>
  /// Returns the reward set by Activate, which is the value before this increment: a streak value
  /// of 2 returns 2 and saves 3.
  /// </summary>
  public int Collect()
  {
    m_RewardValue++;
    if (m_RewardValue > Tuner.DAILY_REWARD_VALUE_MAX)
      m_RewardValue = Tuner.DAILY_REWARD_VALUE_MAX;

    ResetTimer();

    PlayerPrefs.SetInt(KEY_REWARD_VALUE, m_RewardValue);

    m_CollectReward = false;

    return m_CurrentReward;
  }
}
