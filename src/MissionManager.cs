/*
 * Fills a queue of randomly rolled missions in Activate, then runs a per-frame state machine. It
 * moves from Waiting to the incoming banner, the details banner and the ongoing mission, then to
 * the completed or failed banner and back to Waiting. Game events (EnemyKilled, OrbCollected,
 * PowerUpCollected, PowerUpUsed, EnemyDodged) lower the HUD status count or fail the mission.
 * SwitchState runs entry actions for the new state before storing it, so entry code can still read
 * the old state. Hiding the HUD stops the mission and saves its state, and showing the HUD resumes
 * it. Init must run before Activate.
 */
using UnityEngine;

using System.Collections.Generic;

public class MissionManager : MonoBehaviour
{
	#region Public Methods and Properties

	/// <summary>
	/// Reports ready once the HUD status has finished setting its positions.
	/// </summary>
	public bool Initialized
	{
		get { return !m_MissionStatus.SettingPositions; }
	}

	/// <summary>
	/// Must run before Activate, which clears the queue this creates. m_Params holds the two text
	/// parameters used by NoCollect and NoUse missions.
	/// </summary>
	public void Init()
	{
		m_MissionQueue = new List<Mission>();
		m_Params = new string[2];
	}

	public void Activate()
	{
		// Resetting this stops ShowHud(true) from resuming a state left over from an earlier
		// session.
		m_PreviousState = EMissionState.Stopped;

		m_MissionQueue.Clear();
		int maxMissions = Tuner.MissionsPerSession;

		var vectorMin = new Vector2();
		var vectorMax = new Vector2();

		// If Tuner.MissionsPerSession is zero, the queue stays empty and Waiting never advances.
		for (int i = 0; i < maxMissions; i++)
		{
			MissionStruct mission = MonoBehaviourSingletonPersistent<MissionData>.Instance.GetRandomMission();
			ShipHull ship = SaveManager.PlayerShip;

			List<EConsumableType> consumables = ship.SupportedConsumables;
			// Integer Random.Range excludes its upper bound, so cindex is a valid index when the
			// ship supports at least one consumable.
			int cindex = UnityEngine.Random.Range(0, consumables.Count);
			EConsumableType consumable = consumables[cindex];

			int countMin = mission.countMin;
			int countMax = mission.countMax;

			// Because && binds tighter than ||, this matches Use missions, or Collect missions
			// whose target is a powerup. Both take a count of 1 up to the ship's maximum for the
			// chosen consumable.
			if (mission.type == EMissionType.Use ||
				mission.type == EMissionType.Collect && mission.target == EMissionTarget.Powerup)
			{
				countMin = 1;
				countMax = ship.GetConsumableMax(consumable);
			}

			// Adding 1 makes countMax reachable, since integer Random.Range excludes its upper
			// bound.
			int count = UnityEngine.Random.Range(countMin, countMax + 1);

			vectorMin.x = mission.rewardMin;
			vectorMax.x = mission.rewardMax;

			// Reward scales linearly with count over countMax. With rewards 100 to 300, count 3
			// and countMax 4, unit is 0.75, giving 250 after rounding half away from zero. With
			// countMin above zero, even the lowest count pays more than rewardMin.
			float unit = (float)count / (float)countMax;
			m_TempVector = Vector2.Lerp(vectorMin, vectorMax, unit);
			int reward = (int)System.Math.Round(m_TempVector.x, 0, System.MidpointRounding.AwayFromZero);

			var missionData = new Mission();
			missionData.type = mission.type;
			missionData.target = mission.target;
			missionData.count = count;
			missionData.reward = reward;
			missionData.powerUp = consumable;

			m_MissionQueue.Add(missionData);
		}

		// Entering Waiting draws the random delay before the first mission.
		m_MissionStatus.SetFade(false, true);
		SwitchState(EMissionState.Waiting);
	}

	#endregion

	//---------------------------------------------------------------------

	#region MonoBehaviour Methods

	private void Update()
	{
		if (!CanUpdate())
		{
			// While updates are blocked, a player death stops any running mission.
			// StopActiveMission saves the state so ShowHud can resume it.
			if (Game.PlayerManager.PlayerKilled && m_CurrentState != EMissionState.Stopped)
				StopActiveMission();

			return;
		}

		switch (m_CurrentState)
		{
			case EMissionState.Waiting:

				if (m_MissionQueue.Count > 0)
				{
					// The timer only runs while missions remain queued.
					m_Timer -= Time.deltaTime;

					// A mission does not start near or at the level end, or during a level change.
					// The timer stays at or below zero, so the mission starts on the first frame
					// these clear.
					if (m_Timer <= 0f && !Game.Level.NearLevelEnd && !Game.Level.LevelEndReached && !Game.Level.LevelChange)
					{
						SwitchState(EMissionState.IncomingSetting);
					}
				}

				break;

			case EMissionState.IncomingSetting:

				// Each Setting state waits until its stripe is ready before showing it. The
				// matching Show state then waits until the stripe stops showing.
				if (TextStripe.IsStripeReadyWithTid("TID_MISSION_INCOMING"))
				{
					TextStripe.ShowStripeWithTid("TID_MISSION_INCOMING");
					SwitchState(EMissionState.IncomingShow);
				}

				break;

			case EMissionState.IncomingShow:

				if (!TextStripe.IsShowingTid("TID_MISSION_INCOMING"))
				{
					SwitchState(EMissionState.DetailsSetting);
				}

				break;

			case EMissionState.DetailsSetting:

				if (TextStripe.IsStripesReady())
				{
					TextStripe.ShowStripes();
					SwitchState(EMissionState.DetailsShow);
				}

				break;

			case EMissionState.DetailsShow:

				if (!TextStripe.IsShowing())
				{
					SwitchState(EMissionState.OnGoing);
				}

				break;

			case EMissionState.OnGoing:

				// Chaser and interceptor dodges are polled here each frame. Car and train dodges
				// arrive through EnemyDodged.
				UpdateDodgeTargets();

				if (m_MissionStatus.IsCompleted)
				{
					SwitchState(EMissionState.CompletedSetting);
				}

				break;

			case EMissionState.CompletedSetting:

				if (TextStripe.IsStripesReady())
				{
					TextStripe.ShowStripes();
					SwitchState(EMissionState.CompletedShow);
				}

				break;

			case EMissionState.CompletedShow:

				if (!TextStripe.IsShowing())
				{
					// Waiting draws a new delay and later dequeues the next mission. Once the
					// queue is empty, the machine stays in Waiting.
					SwitchState(EMissionState.Waiting);
				}

				break;

			case EMissionState.FailedSetting:

				if (TextStripe.IsStripeReadyWithTid("TID_MISSION_FAILED"))
				{
					TextStripe.ShowStripeWithTid("TID_MISSION_FAILED");
					SwitchState(EMissionState.FailedShow);
				}

				break;

			case EMissionState.FailedShow:

				if (!TextStripe.IsShowingTid("TID_MISSION_FAILED"))
				{
					// A failed mission is not requeued, because the next DetailsSetting takes the
					// next queued mission.
					SwitchState(EMissionState.Waiting);
				}

				break;
		}
	}

	#endregion

	//---------------------------------------------------------------------

	#region Private Properties and Methods

	private void SwitchState(EMissionState state)
	{
		// Entry actions are keyed on the new state and run while m_CurrentState still holds the
		// old one. Stopped and the Show states have no entry work.
		switch (state)
		{
			case EMissionState.Waiting:
				m_Timer = UnityEngine.Random.Range(Tuner.MissionWaitTimeMin, Tuner.MissionWaitTimeMax);
				break;
			case EMissionState.IncomingSetting:
				TextStripe.FadeInText("TID_MISSION_INCOMING", ETextStripeColor.Black, TextColor.Golden, INCOMING_TIME, ETextStripePosition.MissionStripe1, ETextStripeSize.Small, EStripeIcon.None, true, true);
				break;
			case EMissionState.DetailsSetting:
			{
				// Takes the next queued mission. The Waiting state only leaves with a non-empty
				// queue; re-entering this state from ShowHud keeps the active mission.
				if (m_CurrentState == EMissionState.IncomingShow)
				{
					SetActiveMission(m_MissionQueue[0]);
					m_MissionQueue.RemoveAt(0);
				}

				EMissionType type = m_ActiveMission.type;
				EMissionTarget what = m_ActiveMission.target;
				EConsumableType powerup = m_ActiveMission.powerUp;
				int count = m_ActiveMission.count;

				string tid = string.Empty;
				string tidPowerup = string.Empty;
				string textParam = string.Empty;
				EStripeIcon icon = EStripeIcon.None;

				// The icon comes from the target. Powerup targets also fetch the powerup's
				// localized name, which the NoCollect and NoUse texts use.
				switch (what)
				{
					case EMissionTarget.Car:
						icon = EStripeIcon.Car;
						break;
					case EMissionTarget.Copter:
						icon = EStripeIcon.Copter;
						break;
					case EMissionTarget.Chaser:
						icon = EStripeIcon.Chaser;
						break;
					case EMissionTarget.Interceptor:
						icon = EStripeIcon.Interceptor;
						break;
					case EMissionTarget.Train:
						icon = EStripeIcon.Train;
						break;
					case EMissionTarget.Orb:
						icon = EStripeIcon.Orb;
						break;
					case EMissionTarget.Powerup:
					{
						switch (powerup)
						{
							case EConsumableType.Bomb:
								icon = EStripeIcon.Bomb;
								tidPowerup = TextData.GetText("TID_PERK_NAME_BOMB");
								break;
							case EConsumableType.Boost:
								icon = EStripeIcon.Boost;
								tidPowerup = TextData.GetText("TID_PERK_NAME_BOOSTER");
								break;
							case EConsumableType.Drone:
								icon = EStripeIcon.Drone;
								tidPowerup = TextData.GetText("TID_PERK_NAME_DRONE");
								break;
							case EConsumableType.Magnet:
								icon = EStripeIcon.Magnet;
								tidPowerup = TextData.GetText("TID_PERK_NAME_MAGNET");
								break;
							case EConsumableType.Multiplier:
								icon = EStripeIcon.Multiplier;
								tidPowerup = TextData.GetText("TID_PERK_NAME_MULTIPLIER");
								break;
							case EConsumableType.Shield:
								icon = EStripeIcon.Shield;
								tidPowerup = TextData.GetText("TID_PERK_NAME_SHIELD");
								break;
						}
						break;
					}
				}

				// Most types fill one parameter, the count. NoCollect and NoUse fill two
				// parameters, the target name and the count, and show no icon.
				switch (type)
				{
					case EMissionType.Kill:
						tid = TextData.GetText("TID_KILL_MISSION");
						tid = TextUtils.SetParameter(tid, count.ToString());
						TextStripe.FadeInText(tid, ETextStripeColor.Black, TextColor.Golden, DETAILS_TIME, ETextStripePosition.MissionStripe1, ETextStripeSize.Small, icon, false, true, true);
						break;
					case EMissionType.Dodge:
						tid = TextData.GetText("TID_DODGE_MISSION");
						tid = TextUtils.SetParameter(tid, count.ToString());
						TextStripe.FadeInText(tid, ETextStripeColor.Black, TextColor.Golden, DETAILS_TIME, ETextStripePosition.MissionStripe1, ETextStripeSize.Small, icon, false, true, true);
						break;
					case EMissionType.Distance:
						tid = TextData.GetText("TID_DISTANCE_MISSION");
						tid = TextUtils.SetParameter(tid, count.ToString());
						TextStripe.FadeInText(tid, ETextStripeColor.Black, TextColor.Golden, DETAILS_TIME, ETextStripePosition.MissionStripe1, ETextStripeSize.Small, icon, false, true, true);
						break;
					case EMissionType.Collect:
						tid = TextData.GetText("TID_COLLECT_MISSION");
						tid = TextUtils.SetParameter(tid, count.ToString());
						TextStripe.FadeInText(tid, ETextStripeColor.Black, TextColor.Golden, DETAILS_TIME, ETextStripePosition.MissionStripe1, ETextStripeSize.Small, icon, false, true, true);
						break;
					case EMissionType.Use:
						tid = TextData.GetText("TID_USE_MISSION");
						tid = TextUtils.SetParameter(tid, count.ToString());
						TextStripe.FadeInText(tid, ETextStripeColor.Black, TextColor.Golden, DETAILS_TIME, ETextStripePosition.MissionStripe1, ETextStripeSize.Small, icon, false, true, true);
						break;
					case EMissionType.NoCollect:

						// For any other target, textParam stays empty.
						if (what == EMissionTarget.Orb)
						{
							textParam = TextData.GetText("TID_ORBS");
						}
						else if (what == EMissionTarget.Powerup)
						{
							textParam = tidPowerup;
						}

						m_Params[0] = textParam;
						m_Params[1] = count.ToString();

						tid = TextData.GetText("TID_NO_COLLECT_MISSION");
						tid = TextUtils.SetParameters(tid, m_Params);
						TextStripe.FadeInText(tid, ETextStripeColor.Black, TextColor.Golden, DETAILS_TIME, ETextStripePosition.MissionStripe1, ETextStripeSize.Small, EStripeIcon.None, false, true, true);
						break;

					case EMissionType.NoUse:

						m_Params[0] = tidPowerup;
						m_Params[1] = count.ToString();

						tid = TextData.GetText("TID_NO_USE_MISSION");
						tid = TextUtils.SetParameters(tid, m_Params);
						TextStripe.FadeInText(tid, ETextStripeColor.Black, TextColor.Golden, DETAILS_TIME, ETextStripePosition.MissionStripe1, ETextStripeSize.Small, EStripeIcon.None, false, true, true);
						break;
				}

				// The reward goes on the second stripe with an orb icon. The built texts are kept
				// in m_RewardText and m_DetailsText so HideStripeText can fade them out by text.
				int reward = m_ActiveMission.reward;
				m_RewardText = reward.ToString();
				TextStripe.FadeInText(m_RewardText, ETextStripeColor.Black, TextColor.White, DETAILS_TIME, ETextStripePosition.MissionStripe2, ETextStripeSize.Small, EStripeIcon.Orb, false, true, true);
	
				m_DetailsText = tid;
				break;
			}
			case EMissionState.OnGoing:
			{
				// Hands the active mission to the HUD status, whose IsCompleted ends the OnGoing
				// state.
				m_MissionStatus.Open(m_ActiveMission);

				break;
			}
			case EMissionState.CompletedSetting:
			{
				int reward = m_ActiveMission.reward;
				// Orbs are granted once, when the completed banner first starts, before it is shown.
				if (m_CurrentState == EMissionState.OnGoing)
					Game.PlayerManager.IncreaseOrbs(reward);
				// Shows the completed banner and reward, fades the status out and plays a sound.
				// When ShowHud resumes this state, the banner is shown again but no orbs are paid.
				TextStripe.FadeInText("TID_MISSION_COMPLETED", ETextStripeColor.Black, TextColor.Golden, COMPLETED_TIME, ETextStripePosition.MissionStripe1, ETextStripeSize.Small, EStripeIcon.None, true, true, true);
				m_RewardText = reward.ToString();
				TextStripe.FadeInText(m_RewardText, ETextStripeColor.Black, TextColor.White, COMPLETED_TIME, ETextStripePosition.MissionStripe2, ETextStripeSize.Small, EStripeIcon.Orb, false, false, true);
				m_MissionStatus.SetFade(false, false);

				Game.SoundManager.PlayCrateValue(ECrateReward.Cubes);

				break;
			}
			case EMissionState.FailedSetting:
				// The failure banner is red, and the status is faded out as in the completed case.
				TextStripe.FadeInText("TID_MISSION_FAILED", ETextStripeColor.Black, TextColor.RedBright, FAILED_TIME, ETextStripePosition.MissionStripe1, ETextStripeSize.Small, EStripeIcon.None, true, true, true);
				m_MissionStatus.SetFade(false, false);
				break;
		}

		// Stored last so the entry code above can compare against the previous state.
		m_CurrentState = state;
	}

	/// <summary>
	/// Hiding stops any running mission and saves its state. Showing resumes only when a state was
	/// saved. A saved OnGoing fades the status back in and restores the state directly, without
	/// calling Open again. Any other saved state reruns its SwitchState entry actions; for example,
	/// DetailsSetting shows the active mission's text again without dequeuing.
	/// </summary>
	public void ShowHud(bool enable)
	{
		if (enable)
		{
			if (m_PreviousState != EMissionState.Stopped)
			{
				if (m_PreviousState == EMissionState.OnGoing && m_CurrentState == EMissionState.Stopped)
				{
					m_MissionStatus.SetFade(true, false);
					m_CurrentState = EMissionState.OnGoing;
				}
				else
				{
					SwitchState(m_PreviousState);
				}
			}
		}
		else
		{
			if (m_CurrentState != EMissionState.Stopped)
				StopActiveMission();
		}
	}

	public void EnemyKilled(ObstacleScript obstacle)
	{
		// Overdrive is added for every kill, whether or not a mission is running.
		float overDrive = DifficultyData.GetEnemyOverdrive(obstacle.ObstacleType, obstacle.Difficulty);
		Game.PlayerManager.IncreaseOverDrive(overDrive);

		if (m_CurrentState == EMissionState.OnGoing && m_ActiveMission.type == EMissionType.Kill)
		{
			EObstacleType type = obstacle.ObstacleType;
			EMissionTarget what = m_ActiveMission.target;
			bool success = false;
			switch (what)
			{
				case EMissionTarget.Car:
					success = type == EObstacleType.Car;
					break;
				case EMissionTarget.Copter:
					success = type == EObstacleType.Copter;
					break;
				case EMissionTarget.Chaser:
					success = type == EObstacleType.Chaser;
					break;
				case EMissionTarget.Interceptor:
					success = type == EObstacleType.Interceptor;
					break;
				case EMissionTarget.Train:
					// A train kill counts only when EnemyManager reports the train's token as no
					// longer alive. The back-token check is used for reversed trains and the
					// front-token check otherwise.
					if (type == EObstacleType.Train)
					{
						Train train = (Train)obstacle;
						uint trainToken = train.TrainToken;

						if (train.ReverseTrain)
						{
							if (!Game.EnemyManager.IsBackTrainTokenAlive(train, trainToken))
								success = true;
						}
						else
						{
							if (!Game.EnemyManager.IsFronTrainTokenAlive(train, trainToken))
								success = true;
						}
					}
					break;
			}

			if (success)
			{
				m_MissionStatus.DecreaseCount();
			}
		}
	}

	public void OrbCollected(float orbs, bool enemySource)
	{
		if (m_CurrentState == EMissionState.OnGoing && m_ActiveMission.target == EMissionTarget.Orb)
		{
			if (m_ActiveMission.type == EMissionType.Collect)
			{
				// Collect missions subtract the orb amount rounded half away from zero, so 2.5
				// orbs count as 3. NoCollect missions fail only on orbs that did not come from
				// enemies.
				int count = (int)System.Math.Round(orbs, 0, System.MidpointRounding.AwayFromZero);
				m_MissionStatus.DecreaseCount(count);
			}
			else if (m_ActiveMission.type == EMissionType.NoCollect && !enemySource)
			{
				SwitchState(EMissionState.FailedSetting);
			}
		}
	}

	public void PowerUpCollected(EConsumableType powerUp)
	{
		// Only a powerup of the mission's own type affects it. Collecting that type counts toward
		// a Collect mission and fails a NoCollect mission.
		if (m_CurrentState == EMissionState.OnGoing && m_ActiveMission.target == EMissionTarget.Powerup && m_ActiveMission.powerUp == powerUp)
		{
			if (m_ActiveMission.type == EMissionType.Collect)
			{
				m_MissionStatus.DecreaseCount();
			}
			else if (m_ActiveMission.type == EMissionType.NoCollect)
			{
				SwitchState(EMissionState.FailedSetting);
			}
		}
	}

	public void PowerUpUsed(EConsumableType powerUp)
	{
		// Using the mission's powerup counts toward a Use mission and fails a NoUse mission.
		if (m_CurrentState == EMissionState.OnGoing && m_ActiveMission.target == EMissionTarget.Powerup && m_ActiveMission.powerUp == powerUp)
		{
			if (m_ActiveMission.type == EMissionType.Use)
			{
				m_MissionStatus.DecreaseCount();
			}
			else if (m_ActiveMission.type == EMissionType.NoUse)
			{
				SwitchState(EMissionState.FailedSetting);
			}
		}
	}

	public void EnemyDodged(EObstacleType type)
	{
		// Only car and train dodges count here, and only when they match the mission target.
		if (m_ActiveMission.type == EMissionType.Dodge)
		{
			if (m_ActiveMission.target == EMissionTarget.Car && type == EObstacleType.Car)
			{
				m_MissionStatus.DecreaseCount();
			}
			else if (m_ActiveMission.target == EMissionTarget.Train && type == EObstacleType.Train)
			{
				m_MissionStatus.DecreaseCount();
			}
		}
	}

	private void UpdateDodgeTargets()
	{
		if (m_ActiveMission.type == EMissionType.Dodge)
		{
			if (m_ActiveMission.target == EMissionTarget.Chaser)
			{
				List<Chaser> chasers = Game.EnemyManager.ActiveChasers;

				foreach (Chaser chaser in chasers)
				{
					// A chaser counts once, when it is striking below a height of 10. The
					// DangerDodged flag keeps later frames from counting it again.
					if (!chaser.DangerDodged && chaser.State == Chaser.EState.Strike)
					{
						if (chaser.MyTransform.position.y < 10f)
						{
							chaser.DangerDodged = true;
							m_MissionStatus.DecreaseCount();
						}
					}
				}
			}
			else if (m_ActiveMission.target == EMissionTarget.Interceptor)
			{
				List<Interceptor> interceptors = Game.EnemyManager.ActiveInterceptors;

				foreach (Interceptor interceptor in interceptors)
				{
					// An interceptor counts once, when it reaches its Exit state.
					if (!interceptor.DangerDodged && interceptor.State == Interceptor.EState.Exit)
					{
						interceptor.DangerDodged = true;
						m_MissionStatus.DecreaseCount();
					}
				}
			}
		}
	}

	/// <summary>
	/// Assigns each field into m_ActiveMission, which the states and event handlers read.
	/// </summary>
	private void SetActiveMission(Mission mission)
	{
		m_ActiveMission.type = mission.type;
		m_ActiveMission.target = mission.target;
		m_ActiveMission.count = mission.count;
		m_ActiveMission.reward = mission.reward;
		m_ActiveMission.powerUp = mission.powerUp;
	}

	private void StopActiveMission()
	{
		HideStripeText();
		m_MissionStatus.SetFade(false, false);

		// The current state must be saved before SwitchState overwrites it. Stopped has no entry
		// actions.
		m_PreviousState = m_CurrentState;
		SwitchState(EMissionState.Stopped);
	}

	private void HideStripeText()
	{
		// Fades out only the stripes still showing. Details and reward are matched by their stored
		// runtime text, since they have no fixed tid.
		if (TextStripe.IsShowingTid("TID_MISSION_INCOMING"))
		{
			TextStripe.FadeOutTid("TID_MISSION_INCOMING");
		}

		if (TextStripe.IsShowingTid("TID_MISSION_COMPLETED"))
		{
			TextStripe.FadeOutTid("TID_MISSION_COMPLETED");
		}

		if (TextStripe.IsShowingTid("TID_MISSION_FAILED"))
		{
			TextStripe.FadeOutTid("TID_MISSION_FAILED");
		}

		if (TextStripe.IsShowingText(m_DetailsText))
		{
			TextStripe.FadeOutText(m_DetailsText);
		}

		if (TextStripe.IsShowingText(m_RewardText))
		{
			TextStripe.FadeOutText(m_RewardText);
		}
	}

	/// <summary>
	/// Blocks the state machine in promo mode, while entering or exiting, during intro, pause or
	/// level change, in the tutorial, and after the player is killed.
	/// </summary>
	private bool CanUpdate()
	{
		if (Tuner.PromoMode)
			return false;

		if (Game.Entering || Game.Exiting)
			return false;

		if (Game.Intro || Game.Paused || Game.Level.LevelChange)
			return false;

		if (SaveManager.IsTutorial() || Game.Tutorial.Active)
			return false;

		if (Game.PlayerManager.PlayerKilled)
			return false;

		return true;
	}

	/// <summary>
	/// Listed in the order a mission normally moves through.
	/// </summary>
	private enum EMissionState
	{
		Stopped,
		Waiting,
		IncomingSetting,
		IncomingShow,
		DetailsSetting,
		DetailsShow,
		OnGoing,
		CompletedSetting,
		CompletedShow,
		FailedSetting,
		FailedShow,
	};

	/// <summary>
	/// Missions rolled by Activate; DetailsSetting removes them from the front.
	/// </summary>
	private System.Collections.Generic.List<Mission> m_MissionQueue;
	private Mission m_ActiveMission;
	/// <summary>
	/// The state saved by StopActiveMission, which ShowHud(true) resumes; Stopped means nothing to
	/// resume.
	/// </summary>
	private EMissionState m_PreviousState;
	private EMissionState m_CurrentState;

	[SerializeField]
	private HudMissionStatus m_MissionStatus;

	private Vector2 m_TempVector;

	private float m_Timer;

	/// <summary>
	/// The last shown details and reward texts, kept so HideStripeText can find them.
	/// </summary>
	private string m_DetailsText;
	private string m_RewardText;
	/// <summary>
	/// A two-slot buffer reused for two-parameter mission texts.
	/// </summary>
	private string[] m_Params;

	/// <summary>
	/// Display durations passed to TextStripe.FadeInText for each banner.
	/// </summary>
	private const float INCOMING_TIME = 1f;
	private const float DETAILS_TIME = 1f;
	private const float COMPLETED_TIME = 2.5f;
	private const float FAILED_TIME = 1.5f;

	#endregion
}
