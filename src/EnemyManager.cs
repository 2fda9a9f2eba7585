/*
 * Schedules hazard-zone phases and spawns their enemies from pools, keeping a list of every enemy
 * in play. Enable stores a phase's lane, depth, train length, spawn count, interval and wait time
 * in arrays indexed by the phase value. Update then counts that phase's timer down, calls Generate
 * at zero and rearms the timer through SetTimer until the count is used up. SetTimer and
 * UpdateChasers choose the next lane, height or slot before the spawn so warnings can lead it.
 * Chaser place flags and interceptor slots stop spawns from sharing a spot, and enemies leave the
 * lists through the Remove methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour
{
	/// <summary>
	/// Seconds left on the chaser spawn timer at which UpdateChasers picks height and lane, shows
	/// the side warning and reserves the place.
	/// </summary>
	const float CHASER_WARNING_TIME = 1.0f;
	/// <summary>
	/// Crates spawned per level before Generate refuses more; NextLevel resets the counter.
	/// </summary>
	const int MAX_CRATES_PER_LEVEL = 1;

	/// <summary>
	/// Back-train timer value, in seconds, at or below which UpdateTimer shows the lane and
	/// back-train warnings for the upcoming train.
	/// </summary>
	static float BACK_TRAIN_WARNING_TIME_MAX = 2.0f;

	/// <summary>
	/// Six chaser spots, one per height and side; Max is used only as the size of
	/// m_FreePlaceChaser, where true means the spot is free.
	/// </summary>
	enum EFreePlace
	{
		TopLeft,
		TopRight,
		MiddleLeft,
		MiddleRight,
		BottomLeft,
		BottomRight,
		Max,
	}

	/// <summary>
	/// The per-phase arrays below are all indexed by (int)EHazardZonePhase and allocated with one
	/// shared length in Start.
	/// </summary>
	bool[] m_ActiveTypes;
	// time
	bool[] m_FullWait;
	/// <summary>
	/// m_SpawnTimer counts down to the next spawn and is refilled from m_SpawnTime. m_FullWait
	/// marks a phase that ends only when its enemies are gone. m_WaitTimer counts down after the
	/// last spawn, and the value -1 means wait for the enemies instead.
	/// </summary>
	float[] m_SpawnTimer;
	float[] m_SpawnTime;
	float[] m_WaitTimer;
	// setup
	int[] m_Length;
	/// <summary>
	/// m_Count is the number of spawns still to come and m_Length the number of wagons behind each
	/// train engine; m_Path may be ELevelPath.Rand to let the pickers choose a lane.
	/// </summary>
	int[] m_Count;
	ELevelPath[] m_Path;
	ELevelDepth[] m_Depth;

	// Lists
	// cars
	List<Car> m_ActiveCars;
	// chaser
	List<Chaser> m_ActiveChasers;
	/// <summary>
	/// Chaser lane and height chosen in UpdateChasers shortly before the spawn and read by Generate
	/// when it builds the chaser.
	/// </summary>
	ELevelPath m_NextChaserPath;
	EChaserHeight m_NextChaserHeight;
	/// <summary>
	/// Set by SetTimer so that UpdateChasers picks the next chaser's spot only once per spawn
	/// interval.
	/// </summary>
	bool m_SetChaserLevelPath;
	/// <summary>
	/// True when SetNextChaserHeight found no allowed free spot; Generate then skips that chaser.
	/// </summary>
	bool m_SkipNextChaserSpawn;
	bool[] m_FreePlaceChaser;
	// copters
	List<Copter> m_ActiveCopters;
	// interceptors
	List<Interceptor> m_ActiveInterceptors;
	/// <summary>
	/// Slot and warning side chosen by SetTimer right after the previous spawn; a Taken slot makes
	/// Generate skip the interceptor.
	/// </summary>
	EInterceptorPosition m_NextInterceptorPosition;
	EInterceptorCurveSide m_NextInterceptorSide;
	/// <summary>
	/// Three slots indexed by the Left, Middle and Right position values, each holding Free or
	/// Taken.
	/// </summary>
	EInterceptorPosition[] m_OccupiedInterceptorPosition;
	/// <summary>
	/// Scratch list refilled on each GetFreeInterceptorPosition call.
	/// </summary>
	List<EInterceptorPosition> m_TempInterceptorPositions;
	// train
	List<Train> m_ActiveFrontTrains;
	// temp
	List<ELevelPath> m_AvailableFrontTrainPaths;
	// next
	ELevelPath m_NextFrontTrainPath;
	// tokens
	uint m_FrontTrainToken;

	/// <summary>
	/// Back trains mirror the front-train fields, but their tokens count down from a high start
	/// value instead of up from zero.
	/// </summary>
	List<Train> m_ActiveBackTrains;
	// temp
	List<ELevelPath> m_AvailableBackTrainPaths;
	/// <summary>
	/// Arms the one-time warning that UpdateTimer shows when the back-train timer drops to
	/// BACK_TRAIN_WARNING_TIME_MAX.
	/// </summary>
	bool m_ShowBackTrainWarning;
	// next
	ELevelPath m_NextBackTrainPath;
	// tokens
	uint m_BackTrainToken;
	// pillar
	List<Pillar> m_ActivePillars;
	/// <summary>
	/// Pillars handed over through AddSlicedPillar; ReturnAll returns them, but ActiveCount does
	/// not count them.
	/// </summary>
	List<Pillar> m_SlicedPillars;
	// roadblock
	List<Roadblock> m_ActiveRoadBlocks;
	// temp
	List<ELevelPath> m_TempRoadBlockPaths;
	// next 
	ELevelPath m_NextRoadBlockPath;
	// crates
	List<Crate> m_ActiveCrates;

	// crate count
	int m_CrateCounter;

	// Public Properties
	public List<Car> ActiveCars { get { return m_ActiveCars; } }
	/// <summary>
	/// The lists are handed out directly; removing an interceptor through RemoveActiveInterceptor
	/// also frees its slot, which a plain list removal would not.
	/// </summary>
	public List<Chaser> ActiveChasers { get { return m_ActiveChasers; } }
	public List<Copter> ActiveCopters { get { return m_ActiveCopters; } }
	public List<Interceptor> ActiveInterceptors { get { return m_ActiveInterceptors; } }
	public List<Train> ActiveFrontTrains { get { return m_ActiveFrontTrains; } }
	public List<Train> ActiveBackTrains { get { return m_ActiveBackTrains; } }
	public List<Pillar> ActivePillars { get { return m_ActivePillars; } }
	public List<Roadblock> ActiveRoadBlocks { get { return m_ActiveRoadBlocks; } }
	public List<Crate> ActiveCrates { get { return m_ActiveCrates; } }

	// Mono Methods
	void Start()
	{
		// Shared length of every per-phase array; Update and DisableEnemies cast each index below
		// it to EHazardZonePhase.
		var count = 15;
		m_ActiveTypes = new bool[count];
		// time
		m_FullWait = new bool[count];
		m_SpawnTimer = new float[count];
		m_SpawnTime = new float[count];
		m_WaitTimer = new float[count];
		// setup
		m_Length = new int[count];
		m_Count = new int[count];
		m_Path = new ELevelPath[count];
		m_Depth = new ELevelDepth[count];

		// Lists
		// cars
		m_ActiveCars = new List<Car>();
		// chaser
		m_ActiveChasers = new List<Chaser>();
		// copters
		m_ActiveCopters = new List<Copter>();
		// interceptors
		m_ActiveInterceptors = new List<Interceptor>();
		// train
		m_ActiveFrontTrains = new List<Train>();
		// train
		m_ActiveBackTrains = new List<Train>();
		// pillars
		m_ActivePillars = new List<Pillar>();
		m_SlicedPillars = new List<Pillar>();
		// roadblocks
		m_ActiveRoadBlocks = new List<Roadblock>();
		// crates
		if (!Tuner.PromoMode)
		{
			// In promo mode the crate list stays null; Generate never spawns crates there, and
			// ReturnAll skips null lists.
			m_ActiveCrates = new List<Crate>();
		}

		// Entries start false, so every chaser spot counts as taken until Enable for the Chaser
		// phase calls ResetChaserPlaces.
		m_FreePlaceChaser = new bool[(int)EFreePlace.Max];

		// temp cop positions
		m_TempInterceptorPositions = new List<EInterceptorPosition>();
		m_OccupiedInterceptorPosition = new EInterceptorPosition[3];
		// Marks all three interceptor slots Free.
		ResetOccupiedInterceptorPositions();

		m_AvailableFrontTrainPaths = new List<ELevelPath>();
		// next train path
		m_NextFrontTrainPath = ELevelPath.Count;
		// tokens
		m_FrontTrainToken = 0;

		m_AvailableBackTrainPaths = new List<ELevelPath>();
		// next train path
		m_NextBackTrainPath = ELevelPath.Count;
		// Back-train tokens start near the top of the uint range and are decremented per train,
		// while front tokens start at 0 and are incremented.
		m_ShowBackTrainWarning = false;
		// tokens
		m_BackTrainToken = 0xfffffffe; // 4294967294;

		// temp roadblock paths
		m_TempRoadBlockPaths = new List<ELevelPath>();
		// next roadblock path
		m_NextRoadBlockPath = ELevelPath.Count;
	}

	/// <summary>
	/// Runs only while CanUpdate allows. Example with SpeedPercentage at 1: count 2, spawn time 3 s
	/// and wait 4 s give spawns at 3 s and 6 s. The wait timer then runs down, and the phase is
	/// cleared by SetActive(false) at about 10 s.
	/// </summary>
	void Update()
	{
		if (!CanUpdate())
		{
			return;
		}

		for (int i = 0; i < m_ActiveTypes.Length; i++)
		{
			if (m_ActiveTypes[i])
			{
				EHazardZonePhase type = (EHazardZonePhase)i;

				if (IsEnabled(type))
				{
					if (m_Count[i] > 0)
					{
						// The timer is advanced before the check, so the spawn happens on the
						// first frame it reaches zero or below.
						UpdateTimer(type);

						if (m_SpawnTimer[i] <= 0.0f)
						{
							// The count drops before Generate, so Generate sees how many spawns
							// remain after this one; the back-train case uses this to rearm its
							// warning.
							m_Count[i]--;

							Generate(type);

							// After the last spawn no timer is set; with a wait time of -1 the
							// phase switches to waiting for its enemies to leave.
							if (m_Count[i] > 0)
							{
								SetTimer(type);
							}
							else if (m_WaitTimer[i] == -1)
							{
								m_FullWait[i] = true;
							}
						}

						// Runs on every frame the phase still has spawns left, including the frame
						// of the last spawn.
						UpdateEnemies(type);

					}
					else if (m_FullWait[i])
					{
						// ActiveCount shares one list between the Easy and Hard variants and among
						// the three interceptor phases, so such a phase also waits for enemies
						// spawned by its sibling phases.
						if (ActiveCount(type) == 0)
						{
							SetActive(type, false);
						}
					}
					else
					{
						// The wait timer uses plain frame time, unlike the spawn timer, which is
						// scaled by game speed.
						m_WaitTimer[i] -= Time.deltaTime;

						if (m_WaitTimer[i] <= 0.0f)
						{
							SetActive(type, false);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawn timers run faster or slower with the game's speed percentage: at 1.5, a 3-second
	/// interval ends after 2 seconds of frame time.
	/// </summary>
	void UpdateTimer(EHazardZonePhase type)
	{
		int index = (int)type;
		float speed = Game.SpeedManager.SpeedPercentage;

		m_SpawnTimer[index] -= Time.deltaTime * speed;

		switch (type)
		{
		case EHazardZonePhase.TrainBack:
			// Fires once per back train, when the remaining time first falls to 2 seconds or less.
			if (m_ShowBackTrainWarning && m_SpawnTimer[index] <= BACK_TRAIN_WARNING_TIME_MAX)
			{
				// The warning lasts the remaining spawn time plus 0.05 s; for example, 1.98 s left
				// gives a 2.03 s warning.
				float warningTime = m_SpawnTimer[index] + 0.05f;

				Game.LaneWarningManager.ShowLaneWarning(m_NextBackTrainPath, warningTime);
				Game.LaneWarningManager.ShowBackTrainWarning(m_NextBackTrainPath, warningTime);

				m_ShowBackTrainWarning = false;
			}
			break;
		}
	}

	/// <summary>
	/// Only the Chaser phase has per-frame work here.
	/// </summary>
	void UpdateEnemies(EHazardZonePhase type)
	{
		switch (type)
		{
		case EHazardZonePhase.Chaser:
			UpdateChasers();
			break;
		}
	}

	void UpdateChasers()
	{
		int index = (int)EHazardZonePhase.Chaser;

		// Runs once per spawn interval, when spawns remain and the timer is within
		// CHASER_WARNING_TIME of the spawn.
		if (m_Count[index] > 0 && m_SetChaserLevelPath && m_SpawnTimer[index] <= CHASER_WARNING_TIME)
		{
			m_SetChaserLevelPath = false;

			// Height comes first because the lane choice depends on which spots at that height are
			// free.
			SetNextChaserHeight();

			// When every allowed place is taken, no path, warning or place reservation is made.
			// Generate then skips this chaser spawn.
			if (!m_SkipNextChaserSpawn)
			{
				SetNextChaserLevelPath();

				ShowChaserWarning();

				// Reserving the spot now keeps later chasers off it; Generate frees it again if
				// the pool yields no chaser.
				TakeChaserPlace(m_NextChaserPath, m_NextChaserHeight);
			}
		}
	}

	// Public Methods
	public bool IsEnabled(EHazardZonePhase type)
	{
		return m_ActiveTypes[(int)type];
	}

	/// <summary>
	/// Deactivating also clears the phase's counters and timers through Disable, but enemies
	/// already spawned stay in play.
	/// </summary>
	public void SetActive(EHazardZonePhase type, bool active)
	{
		m_ActiveTypes[(int)type] = active;

		if (!active)
		{
			Disable(type);
		}
	}

	/// <summary>
	/// Crate and any phase not listed here are left running.
	/// </summary>
	public void DisableEnemies()
	{
		for (int i = 0; i < m_ActiveTypes.Length; i++)
		{
			EHazardZonePhase type = (EHazardZonePhase)i;

			switch (type)
			{
			case EHazardZonePhase.CarEasy:
			case EHazardZonePhase.CarHard:
			case EHazardZonePhase.CopterEasy:
			case EHazardZonePhase.CopterHard:
			case EHazardZonePhase.Pillar:
			case EHazardZonePhase.RoadBlock:
			case EHazardZonePhase.TrainFront:
			case EHazardZonePhase.TrainBack:
			case EHazardZonePhase.Interceptor1:
			case EHazardZonePhase.Interceptor2:
			case EHazardZonePhase.Interceptor3:
			case EHazardZonePhase.Chaser:
				SetActive(type, false);
				break;
			}
		}
	}

	/// <summary>
	/// Values are stored before SetTimer, because SetTimer and the path pickers it calls read
	/// m_Path and m_SpawnTime. The chaser places are reset only after the timer is set; the
	/// interceptor slots are reset before it, so the slot it reserves stays taken.
	/// </summary>
	public void Enable(EHazardZonePhase type, ELevelPath path, ELevelDepth depth, int length, int count, float spawnTime, float waitTime)
	{
		int index = (int)type;

		SetActive(type, true);

		m_Path[index] = path;
		m_Depth[index] = depth;
		m_SpawnTime[index] = spawnTime;
		// A wait time of -1 makes the phase end only after all its enemies are gone; any other
		// value is counted down after the last spawn.
		m_WaitTimer[index] = waitTime;
		m_Length[index] = length;
		m_Count[index] = count;

		if (type == EHazardZonePhase.Interceptor1 || type == EHazardZonePhase.Interceptor2 || type == EHazardZonePhase.Interceptor3)
		{
			ResetOccupiedInterceptorPositions();
		}

		SetTimer(type);

		switch (type)
		{
		case EHazardZonePhase.Chaser:
			ResetChaserPlaces();
			break;
		case EHazardZonePhase.TrainBack:
			// Arms the warning for the first back train; Generate rearms it for each later one.
			m_ShowBackTrainWarning = true;
			break;
		}
	}

	/// <summary>
	/// Leaves the phase's active flag alone; SetActive(false) calls this after clearing the flag.
	/// </summary>
	public void Disable(EHazardZonePhase type)
	{
		int index = (int)type;
		m_Count[index] = 0;
		m_SpawnTimer[index] = 0.0f;
		m_WaitTimer[index] = 0.0f;
		m_FullWait[index] = false;
	}

	/// <summary>
	/// Rearms the spawn timer and picks the next spawn's lane, slot or side now, so its warning can
	/// run ahead of it. Chasers only set a flag here, and their choice waits until UpdateChasers.
	/// </summary>
	void SetTimer(EHazardZonePhase type)
	{
		int index = (int)type;
		m_SpawnTimer[index] = m_SpawnTime[index];

		// set values before spawn
		switch (type)
		{
		case EHazardZonePhase.Chaser:
			m_SetChaserLevelPath = true;
			break;
		case EHazardZonePhase.Interceptor1:
		case EHazardZonePhase.Interceptor2:
		case EHazardZonePhase.Interceptor3:
		{
			SetNextInterceptorValues(type);

			// The warning is shown right after the slot is picked and lasts the full spawn
			// interval just set.
			ShowInterceptorWarning(type);
		}
		break;
		case EHazardZonePhase.TrainFront:
			SetNextFrontTrainPath();
			break;
		case EHazardZonePhase.TrainBack:
			SetNextBackTrainPath();
			break;
		case EHazardZonePhase.RoadBlock:
			SetNextRoadBlockPath();
			break;
		}
	}

	/// <summary>
	/// Easy and Hard variants share one list, as do the three interceptor phases; phases not listed
	/// report 0.
	/// </summary>
	public int ActiveCount(EHazardZonePhase type)
	{
		switch (type)
		{
		case EHazardZonePhase.CarEasy:
		case EHazardZonePhase.CarHard:
			return m_ActiveCars.Count;
		case EHazardZonePhase.Chaser:
			return m_ActiveChasers.Count;
		case EHazardZonePhase.CopterEasy:
		case EHazardZonePhase.CopterHard:
			return m_ActiveCopters.Count;
		case EHazardZonePhase.Interceptor1:
		case EHazardZonePhase.Interceptor2:
		case EHazardZonePhase.Interceptor3:
			return m_ActiveInterceptors.Count;
		case EHazardZonePhase.TrainFront:
			return m_ActiveFrontTrains.Count;
		case EHazardZonePhase.TrainBack:
			return m_ActiveBackTrains.Count;
		case EHazardZonePhase.Pillar:
			return m_ActivePillars.Count;
		case EHazardZonePhase.RoadBlock:
			return m_ActiveRoadBlocks.Count;
		case EHazardZonePhase.Crate:
			return m_ActiveCrates.Count;
		}
		return 0;
	}

	/// <summary>
	/// Each Remove method takes out the first matching entry only and does nothing when the object
	/// is not listed.
	/// </summary>
	public void RemoveActiveCar(Car car)
	{
		for (int i = 0; i < m_ActiveCars.Count; i++)
		{
			if (m_ActiveCars[i] == car)
			{
				m_ActiveCars.RemoveAt(i);
				break;
			}
		}
	}

	public void RemoveActiveChaser(Chaser chaser)
	{
		for (int i = 0; i < m_ActiveChasers.Count; i++)
		{
			if (m_ActiveChasers[i] == chaser)
			{
				m_ActiveChasers.RemoveAt(i);
				break;
			}
		}
	}

	public void RemoveActiveCopter(Copter copter)
	{
		for (int i = 0; i < m_ActiveCopters.Count; i++)
		{
			if (m_ActiveCopters[i] == copter)
			{
				// After one copter leaves, each copter still active gets RaiseVolumeCopterPassing
				// for its SoundIndex.
				m_ActiveCopters.RemoveAt(i);
				// volume
				foreach (var item in m_ActiveCopters)
				{
					int index = item.SoundIndex;
					Game.SoundManager.RaiseVolumeCopterPassing(index);
				}

				break;
			}
		}
	}

	public void RemoveActiveInterceptor(Interceptor interceptor)
	{
		// The slot is freed before the list search, even when the interceptor is not in the list.
		SetFreeInterceptorPosition(interceptor.Position);

		for (int i = 0; i < m_ActiveInterceptors.Count; i++)
		{
			if (m_ActiveInterceptors[i] == interceptor)
			{
				m_ActiveInterceptors.RemoveAt(i);
				break;
			}
		}
	}

	public void RemoveActiveFrontTrain(Train train)
	{
		for (int i = 0; i < m_ActiveFrontTrains.Count; i++)
		{
			if (m_ActiveFrontTrains[i] == train)
			{
				m_ActiveFrontTrains.RemoveAt(i);
				break;
			}
		}
	}

	public void RemoveActiveBackTrain(Train train)
	{
		for (int i = 0; i < m_ActiveBackTrains.Count; i++)
		{
			if (m_ActiveBackTrains[i] == train)
			{
				m_ActiveBackTrains.RemoveAt(i);
				break;
			}
		}
	}

	public void RemoveActivePillar(Pillar pillar)
	{
		for (int i = 0; i < m_ActivePillars.Count; i++)
		{
			if (m_ActivePillars[i] == pillar)
			{
				m_ActivePillars.RemoveAt(i);
				break;
			}
		}
	}

	public void RemoveSlicedPillar(Pillar pillar)
	{
		for (int i = 0; i < m_SlicedPillars.Count; i++)
		{
			if (m_SlicedPillars[i] == pillar)
			{
				m_SlicedPillars.RemoveAt(i);
				break;
			}
		}
	}

	public void RemoveActiveRoadBlock(Roadblock block)
	{
		for (int i = 0; i < m_ActiveRoadBlocks.Count; i++)
		{
			if (m_ActiveRoadBlocks[i] == block)
			{
				m_ActiveRoadBlocks.RemoveAt(i);
				break;
			}
		}
	}

	public void RemoveActiveCrate(Crate crate)
	{
		for (int i = 0; i < m_ActiveCrates.Count; i++)
		{
			if (m_ActiveCrates[i] == crate)
			{
				m_ActiveCrates.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Each loop keeps returning the first entry, so it ends only if ReturnObject takes the object
	/// out of this list, for example through the matching Remove method.
	/// </summary>
	public void ReturnAll()
	{
		// cars
		if (m_ActiveCars != null)
		{
			while (m_ActiveCars.Count > 0)
			{
				m_ActiveCars[0].ReturnObject();
			}
		}

		// chasers
		if (m_ActiveChasers != null)
		{
			while (m_ActiveChasers.Count > 0)
			{
				m_ActiveChasers[0].ReturnObject();
			}
		}

		// copters
		if (m_ActiveCopters != null)
		{
			while (m_ActiveCopters.Count > 0)
			{
				m_ActiveCopters[0].ReturnObject();
			}
		}

		// interceptors
		if (m_ActiveInterceptors != null)
		{
			while (m_ActiveInterceptors.Count > 0)
			{
				m_ActiveInterceptors[0].ReturnObject();
			}
		}

		// train
		if (m_ActiveFrontTrains != null)
		{
			while (m_ActiveFrontTrains.Count > 0)
			{
				m_ActiveFrontTrains[0].ReturnObject();
			}
		}

		// back train
		if (m_ActiveBackTrains != null)
		{
			while (m_ActiveBackTrains.Count > 0)
			{
				m_ActiveBackTrains[0].ReturnObject();
			}
		}

		// pillars 
		if (m_ActivePillars != null)
		{
			while (m_ActivePillars.Count > 0)
			{
				m_ActivePillars[0].ReturnObject();
			}
		}

		// sliced pillars 
		if (m_SlicedPillars != null)
		{
			while (m_SlicedPillars.Count > 0)
			{
				m_SlicedPillars[0].ReturnObject();
			}
		}

		// set block
		if (m_ActiveRoadBlocks != null)
		{
			while (m_ActiveRoadBlocks.Count > 0)
			{
				m_ActiveRoadBlocks[0].ReturnObject();
			}
		}

		// set crates
		if (m_ActiveCrates != null)
		{
			while (m_ActiveCrates.Count > 0)
			{
				m_ActiveCrates[0].ReturnObject();
			}
		}
	}

	/// <summary>
	/// Only the crate limit is per level; all other spawn state carries over.
	/// </summary>
	public void NextLevel()
	{
		// reset crate count
		m_CrateCounter = 0;
	}

	/// <summary>
	/// Only cars and front trains are told about the player's lane change.
	/// </summary>
	public void PlayerLaneChange(ELevelPath oldPath)
	{
		for (int i = 0; i < m_ActiveCars.Count; i++)
		{
			m_ActiveCars[i].PlayerLaneChange(oldPath);
		}

		for (int i = 0; i < m_ActiveFrontTrains.Count; i++)
		{
			m_ActiveFrontTrains[i].PlayerLaneChange(oldPath);
		}
	}

	public void FreezeBullets()
	{
		for (int i = 0; i < m_ActiveInterceptors.Count; i++)
		{
			m_ActiveInterceptors[i].FreezeBullets();
		}
	}

	public void UnfreezeBullets()
	{
		for (int i = 0; i < m_ActiveInterceptors.Count; i++)
		{
			m_ActiveInterceptors[i].UnfreezeBullets();
		}
	}

	/// <summary>
	/// Cars, copters, chasers, interceptors and trains are flagged to give a reward. Roadblocks and
	/// pillars only get the silent flag, and crates are not touched.
	/// </summary>
	public void DestroyActiveEnemies(bool immediate, bool silent)
	{
		for (int i = 0; i < m_ActiveCars.Count; i++)
		{
			m_ActiveCars[i].SilentExplosion = silent;
			m_ActiveCars[i].GiveReward = true;
			m_ActiveCars[i].SetAutoDestroy(immediate);
		}

		for (int i = 0; i < m_ActiveCopters.Count; i++)
		{
			m_ActiveCopters[i].SilentExplosion = silent;
			m_ActiveCopters[i].GiveReward = true;
			m_ActiveCopters[i].SetAutoDestroy(immediate);
		}

		for (int i = 0; i < m_ActiveChasers.Count; i++)
		{
			m_ActiveChasers[i].SilentExplosion = silent;
			m_ActiveChasers[i].GiveReward = true;
			m_ActiveChasers[i].SetAutoDestroy(immediate);
		}

		for (int i = 0; i < m_ActiveInterceptors.Count; i++)
		{
			m_ActiveInterceptors[i].SilentExplosion = silent;
			m_ActiveInterceptors[i].GiveReward = true;
			m_ActiveInterceptors[i].SetAutoDestroy(immediate);
		}

		for (int i = 0; i < m_ActiveFrontTrains.Count; i++)
		{
			m_ActiveFrontTrains[i].SilentExplosion = silent;
			m_ActiveFrontTrains[i].GiveReward = true;
			m_ActiveFrontTrains[i].SetAutoDestroy(immediate);
		}

		for (int i = 0; i < m_ActiveBackTrains.Count; i++)
		{
			m_ActiveBackTrains[i].SilentExplosion = silent;
			m_ActiveBackTrains[i].GiveReward = true;
			m_ActiveBackTrains[i].SetAutoDestroy(immediate);
		}

		for (int i = 0; i < m_ActiveRoadBlocks.Count; i++)
		{
			m_ActiveRoadBlocks[i].SilentExplosion = silent;
			m_ActiveRoadBlocks[i].SetAutoDestroy(immediate);
		}

		for (int i = 0; i < m_ActivePillars.Count; i++)
		{
			m_ActivePillars[i].SilentExplosion = silent;
			m_ActivePillars[i].SetAutoDestroy(immediate);
		}
	}

	// Generate Methods
	void Generate(EHazardZonePhase type)
	{
		// Builds one enemy for the phase from its pool, sets lane, depth and target state, places
		// it, activates it and adds it to its list. A null from a pool drops this spawn, and the
		// count has already been used.
		int index = (int)type;

		switch (type)
		{
		case EHazardZonePhase.CarEasy:
		case EHazardZonePhase.CarHard:
			Car car = null;

			switch (type)
			{
			case EHazardZonePhase.CarEasy:
				car = Game.PrefabCars.GetCar(EEnemyDifficulty.Easy);
				break;
			case EHazardZonePhase.CarHard:
				car = Game.PrefabCars.GetCar(EEnemyDifficulty.Hard);
				break;
			}

			if (car == null)
			{
				return;
			}

			ELevelPath carPath = ELevelPath.Count;
			ELevelDepth carDepth = m_Depth[index];

			// Rand picks a lane index from 0 up to but not including ELevelPath.Count for each
			// car; copters and crates do the same below.
			if (m_Path[index] == ELevelPath.Rand)
			{
				carPath = (ELevelPath)Random.Range(0, (int)ELevelPath.Count);
			}
			else
			{
				carPath = m_Path[index];
			}

			car.SetPathAndDepth(carPath, carDepth);

			car.SetAsTarget(false);

			// set position
			car.transform.position = Vector3.zero;
			// Spawns start at x and y zero and at the camera's z; every enemy type uses the same
			// placement.
			car.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

			// activate object
			car.Activate();

			// add car to list
			m_ActiveCars.Add(car);
			break;
		case EHazardZonePhase.Chaser:
			// Set in UpdateChasers when every allowed spot was taken.
			if (m_SkipNextChaserSpawn)
			{
				return;
			}

			Chaser chaser = Game.PrefabChasers.GetChaser();

			if (chaser == null)
			{
				// Gives back the spot that UpdateChasers reserved for this spawn.
				FreeChaserPlace(m_NextChaserPath, m_NextChaserHeight);
				return;
			}

			chaser.SetPath(m_NextChaserPath);
			chaser.SetHeight(m_NextChaserHeight);

			chaser.SetAsTarget(false);

			// set position
			chaser.transform.position = Vector3.zero;
			chaser.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

			// activate object
			chaser.Activate();

			// add chaser to list
			m_ActiveChasers.Add(chaser);
			break;
		case EHazardZonePhase.CopterEasy:
		case EHazardZonePhase.CopterHard:
			Copter copter = null;

			switch (type)
			{
			case EHazardZonePhase.CopterEasy:
				copter = Game.PrefabCopters.GetCopter(EEnemyDifficulty.Easy);
				break;
			case EHazardZonePhase.CopterHard:
				copter = Game.PrefabCopters.GetCopter(EEnemyDifficulty.Hard);
				break;
			}

			if (copter == null)
			{
				return;
			}

			ELevelPath copterPath = ELevelPath.Count;

			if (m_Path[index] == ELevelPath.Rand)
			{
				copterPath = (ELevelPath)Random.Range(0, (int)ELevelPath.Count);
			}
			else
			{
				copterPath = m_Path[index];
			}

			// Copters ignore the configured depth and always use the top layer.
			copter.SetPathAndDepth(copterPath, ELevelDepth.TopLayer);

			copter.SetAsTarget(false);

			// set position
			copter.transform.position = Vector3.zero;
			copter.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

			// activate object
			copter.Activate();

			// add copter to list
			m_ActiveCopters.Add(copter);
			break;
		case EHazardZonePhase.Interceptor1:
		case EHazardZonePhase.Interceptor2:
		case EHazardZonePhase.Interceptor3:

			// No free slot was left when SetTimer ran.
			if (m_NextInterceptorPosition == EInterceptorPosition.Taken)
			{
				return;
			}

			Interceptor interceptor = Game.PrefabInterceptors.Getinterceptor(type);

			interceptor.Position = m_NextInterceptorPosition;
			interceptor.CurveSide = m_NextInterceptorSide;

			interceptor.SetAsTarget(false);

			// set position
			interceptor.transform.position = Vector3.zero;
			interceptor.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

			// activate object
			interceptor.Activate();

			// add interceptor to list
			m_ActiveInterceptors.Add(interceptor);
			break;
		case EHazardZonePhase.TrainFront:

			Train engine = Game.PrefabTrains.GetEngine(false);

			if (engine == null)
			{
				return;
			}

			engine.ReverseTrain = false;
			// TrainLength counts the engine plus all m_Length wagons. For example, m_Length 3
			// gives an engine, a FirstCargo, an OtherCargo with line index 1 and a LastCargo with
			// line index 2, all with TrainLength 4.
			engine.TrainLength = m_Length[index] + 1;
			engine.SetPath(m_NextFrontTrainPath);

			engine.SetAsTarget(false);

			// set position
			engine.transform.position = Vector3.zero;
			engine.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

			// activate object
			engine.Activate();

			// activate trains
			engine.TrainToken = m_FrontTrainToken;

			// add engine to list
			m_ActiveFrontTrains.Add(engine);

			// With m_Length 1 the single wagon is a FirstCargo, and no LastCargo is made.
			if (m_Length[index] >= 1)
			{
				Train cargo = Game.PrefabTrains.GetCargo(false);

				if (cargo == null)
				{
					// On a pool miss the token still advances, so the parts already spawned keep a
					// token that no later train shares.
					m_FrontTrainToken++;

					return;
				}

				engine.NextTrainPart = cargo;

				cargo.ReverseTrain = false;
				cargo.TrainLength = m_Length[index] + 1;
				cargo.TrainPart = ETrainPart.FirstCargo;
				cargo.SetPath(m_NextFrontTrainPath);

				cargo.SetAsTarget(false);

				// set position
				cargo.transform.position = Vector3.zero;
				cargo.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

				// add engine to list
				m_ActiveFrontTrains.Add(cargo);

				// activate object
				cargo.Activate();

				// activate trains
				cargo.TrainToken = m_FrontTrainToken;

				// set train reference
				m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 2].NextTrainPart = m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 1];
				// Parts are linked through the last two list entries, so the wagons of one train
				// must be appended right after each other.
				m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 1].PreviousTrainPart = m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 2];
			}

			if (m_Length[index] > 1)
			{
				int cargoLength = m_Length[index] - 1;
				int lineIndex = 1;

				for (int i = 0; i < cargoLength; i++)
				{
					Train cargo = Game.PrefabTrains.GetCargo(false);

					if (cargo == null)
					{
						m_FrontTrainToken++;

						return;
					}

					cargo.ReverseTrain = false;
					cargo.TrainLength = m_Length[index] + 1;

					if (i == cargoLength - 1)
					{
						cargo.TrainPart = ETrainPart.LastCargo;
					}
					else
					{
						cargo.TrainPart = ETrainPart.OtherCargo;
					}

					cargo.SetPath(m_NextFrontTrainPath);
					cargo.SetLineIndex(lineIndex);

					cargo.SetAsTarget(false);

					// set position
					cargo.transform.position = Vector3.zero;
					cargo.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

					// add engine to list
					m_ActiveFrontTrains.Add(cargo);

					// activate object
					cargo.Activate();

					// activate trains
					cargo.TrainToken = m_FrontTrainToken;

					// set train reference
					m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 2].NextTrainPart = m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 1];
					m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 1].PreviousTrainPart = m_ActiveFrontTrains[m_ActiveFrontTrains.Count - 2];

					lineIndex++;
				}
			}

			// Every part of this train shares the token; advancing it gives the next train its
			// own.
			m_FrontTrainToken++;
			break;
		case EHazardZonePhase.TrainBack:

			// m_Count was decremented before this call, so a positive value means another back
			// train follows and its warning is armed.
			if (m_Count[index] > 0)
			{
				m_ShowBackTrainWarning = true;
			}

			Train frontHornEngine = Game.PrefabTrains.GetEngine(true);

			if (frontHornEngine == null)
			{
				return;
			}

			// Back trains are built like front trains, but every part is reversed and every pool
			// call passes true.
			frontHornEngine.ReverseTrain = true;
			frontHornEngine.TrainLength = m_Length[index] + 1;
			frontHornEngine.SetPath(m_NextBackTrainPath);

			frontHornEngine.SetAsTarget(false);

			// set position
			frontHornEngine.transform.position = Vector3.zero;
			frontHornEngine.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

			// activate object
			frontHornEngine.Activate();

			// activate trains
			frontHornEngine.TrainToken = m_BackTrainToken;

			// add engine to list
			m_ActiveBackTrains.Add(frontHornEngine);

			if (m_Length[index] >= 1)
			{
				Train cargo = Game.PrefabTrains.GetCargo(true);

				if (cargo == null)
				{
					// Back-train tokens move down, so a train that could not be completed also
					// uses up its token.
					m_BackTrainToken--;

					return;
				}

				cargo.ReverseTrain = true;
				cargo.TrainLength = m_Length[index] + 1;
				cargo.TrainPart = ETrainPart.FirstCargo;
				cargo.SetPath(m_NextBackTrainPath);

				cargo.SetAsTarget(false);

				// set position
				cargo.transform.position = Vector3.zero;
				cargo.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

				// add engine to list
				m_ActiveBackTrains.Add(cargo);

				// activate object
				cargo.Activate();

				// activate trains
				cargo.TrainToken = m_BackTrainToken;

				// set train reference
				m_ActiveBackTrains[m_ActiveBackTrains.Count - 2].NextTrainPart = m_ActiveBackTrains[m_ActiveBackTrains.Count - 1];
				m_ActiveBackTrains[m_ActiveBackTrains.Count - 1].PreviousTrainPart = m_ActiveBackTrains[m_ActiveBackTrains.Count - 2];
			}

			if (m_Length[index] > 1)
			{
				int cargoLength = m_Length[index] - 1;
				int lineIndex = 1;

				for (int i = 0; i < cargoLength; i++)
				{
					Train cargo = Game.PrefabTrains.GetCargo(true);

					if (cargo == null)
					{
						m_BackTrainToken--;

						return;
					}

					cargo.ReverseTrain = true;
					cargo.TrainLength = m_Length[index] + 1;

					if (i == cargoLength - 1)
					{
						cargo.TrainPart = ETrainPart.LastCargo;
					}
					else
					{
						cargo.TrainPart = ETrainPart.OtherCargo;
					}

					cargo.SetPath(m_NextBackTrainPath);
					cargo.SetLineIndex(lineIndex);

					cargo.SetAsTarget(false);

					// set position
					cargo.transform.position = Vector3.zero;
					cargo.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

					// add engine to list
					m_ActiveBackTrains.Add(cargo);

					// activate object
					cargo.Activate();

					// activate trains
					cargo.TrainToken = m_BackTrainToken;

					// set train reference
					m_ActiveBackTrains[m_ActiveBackTrains.Count - 2].NextTrainPart = m_ActiveBackTrains[m_ActiveBackTrains.Count - 1];
					m_ActiveBackTrains[m_ActiveBackTrains.Count - 1].PreviousTrainPart = m_ActiveBackTrains[m_ActiveBackTrains.Count - 2];

					lineIndex++;
				}
			}

			m_BackTrainToken--;
			break;

		case EHazardZonePhase.Pillar:

			// The configured path only selects the pillar prefab; the pillar itself is always set
			// on the middle lane.
			Generate(EHazardZonePhase.Pillar, m_Path[index]);

			break;

		case EHazardZonePhase.RoadBlock:

			// The prefab is fetched for the lane chosen by SetNextRoadBlockPath, and the block
			// sits on the middle depth layer.
			Roadblock pathBlock = Game.PrefabPillars.GetRoadBlock(m_NextRoadBlockPath);

			ELevelDepth pathBlockDepth = ELevelDepth.MiddleLayer;

			pathBlock.SetPathAndDepth(m_NextRoadBlockPath, pathBlockDepth);

			pathBlock.SetAsTarget(false);

			// set position
			pathBlock.transform.position = Vector3.zero;
			pathBlock.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

			// activate object
			pathBlock.Activate();

			// add roadblock to list
			m_ActiveRoadBlocks.Add(pathBlock);

			break;

		case EHazardZonePhase.Crate:
		{
			// dont generate crates at promo mode
			if (Tuner.PromoMode)
			{
				return;
			}

			// Generate Crate
			if (m_CrateCounter >= MAX_CRATES_PER_LEVEL) // Max counter reach
			{
				return;
			}

			// get next crate content
			CrateContent[] contents = CrateData.GetNextReward();

			CrateContent content;

			// At or past both level thresholds the first reward entry is used, otherwise the
			// second.
			if (Game.Level.CurrentLevel >= CrateData.UNCOMMON_MODS_FROM_LEVEL && Game.Level.CurrentLevel >= CrateData.CHARGED_MODS_FROM_LEVEL)
			{
				content = contents[0];
			}
			else
			{
				content = contents[1];
			}

			// set crate type 
			ECrateReward r = content.type;

			// Empty, and any reward other than orbs or cubes, spawns nothing and does not count
			// toward the level limit.
			if (r == ECrateReward.Empty)
			{
				return;
			}

			ECrateType crateType = ECrateType.Max;

			switch (r)
			{
			case ECrateReward.Orbs:
				crateType = ECrateType.Orbs;
				break;
			case ECrateReward.Cubes:
				crateType = ECrateType.Cubes;
				break;
			}

			if (crateType == ECrateType.Max)
			{
				return;
			}

			// get prefab crate
			Crate crate = Game.PrefabPickups.GetCrate(crateType);

			if (crate == null)
			{
				return;
			}

			// Counted only once a crate has actually been taken from the pool.
			m_CrateCounter++;

			ELevelPath cratePath = ELevelPath.Count;
			// Unlike copters, crates use the configured depth.
			ELevelDepth crateDepth = m_Depth[index];

			if (m_Path[index] == ELevelPath.Rand)
			{
				cratePath = (ELevelPath)Random.Range(0, (int)ELevelPath.Count);
			}
			else
			{
				cratePath = m_Path[index];
			}

			crate.SetPathAndDepth(cratePath, crateDepth);

			// set as target
			crate.SetAsTarget(false);

			// set content
			crate.Content = content;

			// set value
			crate.SetNextValue();

			// set position
			crate.transform.position = Vector3.zero;
			crate.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

			// activate object
			crate.Activate();

			// add crate to list
			m_ActiveCrates.Add(crate);
			break;
		}
		}
	}

	/// <summary>
	/// Spawns a pillar whose prefab depends on levelPath; the Pillar phase and
	/// GenerateTutorialPillar both call it.
	/// </summary>
	void Generate(EHazardZonePhase type, ELevelPath levelPath)
	{
		switch (type)
		{
		case EHazardZonePhase.Pillar:

			Pillar pillar = Game.PrefabPillars.GetHorizontalPillar(levelPath);

			ELevelPath path = ELevelPath.Middle;
			ELevelDepth depth = ELevelDepth.MiddleLayer;

			pillar.SetPathAndDepth(path, depth);

			pillar.SetAsTarget(false);

			// set position
			pillar.transform.position = Vector3.zero;
			pillar.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;

			// activate object
			pillar.Activate();

			// add pillar to list
			m_ActivePillars.Add(pillar);
			break;
		}
	}

	// Private Methods
	bool CanUpdate()
	{
		// Promo mode skips every game-state check below.
		if (Tuner.PromoMode)
		{
			return true;
		}

		if (Game.Entering || Game.Exiting)
		{
			return false;
		}

		if (Game.Intro || Game.IsGameOver() || Game.Paused || Game.Level.TravelBoost || Game.Level.LevelChange)
		{
			return false;
		}

		// Uses Unity's object truth test; nothing spawns or counts down without a live player.
		if (!Game.PlayerManager.Player)
		{
			return false;
		}

		return true;
	}

	// chaser methods
	void SetNextChaserHeight()
	{
		// Picks evenly among the heights that still have an allowed free spot, and flags the spawn
		// to be skipped when there is none. For example, with top and bottom free and middle
		// taken, Top and Bottom each come up half the time.
		m_SkipNextChaserSpawn = false;

		if (IsTopChaserPlaceFree() && IsMiddleChaserPlaceFree() && IsBottomChaserPlaceFree())
		{
			// Random.Range with ints excludes the upper bound, so this yields 1, 2 or 3.
			switch (Random.Range(1, 4))
			{
			case 1:
				m_NextChaserHeight = EChaserHeight.Top;
				break;
			case 2:
				m_NextChaserHeight = EChaserHeight.Middle;
				break;
			case 3:
				m_NextChaserHeight = EChaserHeight.Bottom;
				break;
			}
		}
		else if (IsTopChaserPlaceFree() && IsMiddleChaserPlaceFree())
		{
			switch (Random.Range(1, 3))
			{
			case 1:
				m_NextChaserHeight = EChaserHeight.Top;
				break;
			case 2:
				m_NextChaserHeight = EChaserHeight.Middle;
				break;
			}
		}
		else if (IsTopChaserPlaceFree() && IsBottomChaserPlaceFree())
		{
			switch (Random.Range(1, 3))
			{
			case 1:
				m_NextChaserHeight = EChaserHeight.Top;
				break;
			case 2:
				m_NextChaserHeight = EChaserHeight.Bottom;
				break;
			}
		}
		else if (IsMiddleChaserPlaceFree() && IsBottomChaserPlaceFree())
		{
			switch (Random.Range(1, 3))
			{
			case 1:
				m_NextChaserHeight = EChaserHeight.Middle;
				break;
			case 2:
				m_NextChaserHeight = EChaserHeight.Bottom;
				break;
			}
		}
		else if (IsTopChaserPlaceFree())
		{
			m_NextChaserHeight = EChaserHeight.Top;
		}
		else if (IsMiddleChaserPlaceFree())
		{
			m_NextChaserHeight = EChaserHeight.Middle;
		}
		else if (IsBottomChaserPlaceFree())
		{
			m_NextChaserHeight = EChaserHeight.Bottom;
		}
		else
		{
			m_SkipNextChaserSpawn = true;
		}
	}

	/// <summary>
	/// At the chosen height, a configured Left or Right lane is kept when both sides are free, and
	/// a random side is taken otherwise. When only one side is free, that side is used.
	/// SetNextChaserHeight only picks heights with an allowed free spot, so the final Right branch
	/// is reached with the right spot free.
	/// </summary>
	void SetNextChaserLevelPath()
	{
		int index = (int)EHazardZonePhase.Chaser;

		switch (m_NextChaserHeight)
		{
		case EChaserHeight.Top:
			if (m_FreePlaceChaser[(int)EFreePlace.TopLeft] && m_FreePlaceChaser[(int)EFreePlace.TopRight])
			{
				if (m_Path[index] == ELevelPath.Left || m_Path[index] == ELevelPath.Right)
				{
					m_NextChaserPath = m_Path[index];
				}
				else
				{
					if (Random.Range(1, 3) == 1)
					{
						m_NextChaserPath = ELevelPath.Left;
					}
					else
					{
						m_NextChaserPath = ELevelPath.Right;
					}
				}
			}
			else if (m_FreePlaceChaser[(int)EFreePlace.TopLeft])
			{
				m_NextChaserPath = ELevelPath.Left;
			}
			else
			{
				m_NextChaserPath = ELevelPath.Right;
			}
			break;
		case EChaserHeight.Middle:
			if (m_FreePlaceChaser[(int)EFreePlace.MiddleLeft] && m_FreePlaceChaser[(int)EFreePlace.MiddleRight])
			{
				if (m_Path[index] == ELevelPath.Left || m_Path[index] == ELevelPath.Right)
				{
					m_NextChaserPath = m_Path[index];
				}
				else
				{
					if (Random.Range(1, 3) == 1)
					{
						m_NextChaserPath = ELevelPath.Left;
					}
					else
					{
						m_NextChaserPath = ELevelPath.Right;
					}
				}
			}
			else if (m_FreePlaceChaser[(int)EFreePlace.MiddleLeft])
			{
				m_NextChaserPath = ELevelPath.Left;
			}
			else
			{
				m_NextChaserPath = ELevelPath.Right;
			}
			break;
		case EChaserHeight.Bottom:
			if (m_FreePlaceChaser[(int)EFreePlace.BottomLeft] && m_FreePlaceChaser[(int)EFreePlace.BottomRight])
			{
				if (m_Path[index] == ELevelPath.Left || m_Path[index] == ELevelPath.Right)
				{
					m_NextChaserPath = m_Path[index];
				}
				else
				{
					if (Random.Range(1, 3) == 1)
					{
						m_NextChaserPath = ELevelPath.Left;
					}
					else
					{
						m_NextChaserPath = ELevelPath.Right;
					}
				}
			}
			else if (m_FreePlaceChaser[(int)EFreePlace.BottomLeft])
			{
				m_NextChaserPath = ELevelPath.Left;
			}
			else
			{
				m_NextChaserPath = ELevelPath.Right;
			}
			break;
		}
	}

	void ShowChaserWarning()
	{
		if (Tuner.PromoMode)
		{
			return;
		}

		int index = (int)EHazardZonePhase.Chaser;

		switch (m_NextChaserPath)
		{
		case ELevelPath.Left:
			// The warning lasts the time left until the spawn, which is at most
			// CHASER_WARNING_TIME here.
			Game.SideWarningManager.ShowWarning(ESideWarningPosition.Left, m_SpawnTimer[index]);
			break;
		case ELevelPath.Right:
			Game.SideWarningManager.ShowWarning(ESideWarningPosition.Right, m_SpawnTimer[index]);
			break;
		}

	}

	/// <summary>
	/// Called from Enable for the Chaser phase, after SetTimer.
	/// </summary>
	void ResetChaserPlaces()
	{
		for (int i = 0; i < m_FreePlaceChaser.Length; i++)
		{
			m_FreePlaceChaser[i] = true;
		}
	}

	/// <summary>
	/// Public so chasers can give their spot back; paths other than Left and Right change nothing.
	/// </summary>
	public void FreeChaserPlace(ELevelPath path, EChaserHeight height)
	{
		switch (path)
		{
		case ELevelPath.Left:
			switch (height)
			{
			case EChaserHeight.Top:
				m_FreePlaceChaser[(int)EFreePlace.TopLeft] = true;
				break;
			case EChaserHeight.Middle:
				m_FreePlaceChaser[(int)EFreePlace.MiddleLeft] = true;
				break;
			case EChaserHeight.Bottom:
				m_FreePlaceChaser[(int)EFreePlace.BottomLeft] = true;
				break;
			}
			break;
		case ELevelPath.Right:
			switch (height)
			{
			case EChaserHeight.Top:
				m_FreePlaceChaser[(int)EFreePlace.TopRight] = true;
				break;
			case EChaserHeight.Middle:
				m_FreePlaceChaser[(int)EFreePlace.MiddleRight] = true;
				break;
			case EChaserHeight.Bottom:
				m_FreePlaceChaser[(int)EFreePlace.BottomRight] = true;
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Paths other than Left and Right reserve nothing.
	/// </summary>
	void TakeChaserPlace(ELevelPath path, EChaserHeight height)
	{
		switch (path)
		{
		case ELevelPath.Left:
			switch (height)
			{
			case EChaserHeight.Top:
				m_FreePlaceChaser[(int)EFreePlace.TopLeft] = false;
				break;
			case EChaserHeight.Middle:
				m_FreePlaceChaser[(int)EFreePlace.MiddleLeft] = false;
				break;
			case EChaserHeight.Bottom:
				m_FreePlaceChaser[(int)EFreePlace.BottomLeft] = false;
				break;
			}
			break;
		case ELevelPath.Right:
			switch (height)
			{
			case EChaserHeight.Top:
				m_FreePlaceChaser[(int)EFreePlace.TopRight] = false;
				break;
			case EChaserHeight.Middle:
				m_FreePlaceChaser[(int)EFreePlace.MiddleRight] = false;
				break;
			case EChaserHeight.Bottom:
				m_FreePlaceChaser[(int)EFreePlace.BottomRight] = false;
				break;
			}
			break;
		}
	}

	bool IsLeftChaserSideFree()
	{
		if (m_FreePlaceChaser[(int)EFreePlace.TopLeft] ||
			m_FreePlaceChaser[(int)EFreePlace.MiddleLeft] ||
			m_FreePlaceChaser[(int)EFreePlace.BottomLeft])
		{
			return true;
		}

		return false;
	}

	bool IsRightChaserSideFree()
	{
		if (m_FreePlaceChaser[(int)EFreePlace.TopRight] ||
			m_FreePlaceChaser[(int)EFreePlace.MiddleRight] ||
			m_FreePlaceChaser[(int)EFreePlace.BottomRight])
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// With a Rand chaser path either side counts; with a fixed path only the spot on that side
	/// counts, and any other path value counts as taken. The middle and bottom checks below follow
	/// the same rule.
	/// </summary>
	bool IsTopChaserPlaceFree()
	{
		int index = (int)EHazardZonePhase.Chaser;

		if (m_Path[index] == ELevelPath.Rand)
		{
			if (m_FreePlaceChaser[(int)EFreePlace.TopLeft] ||
				m_FreePlaceChaser[(int)EFreePlace.TopRight])
			{
				return true;
			}
		}
		else
		{
			if ((m_FreePlaceChaser[(int)EFreePlace.TopLeft] && m_Path[index] == ELevelPath.Left) ||
				(m_FreePlaceChaser[(int)EFreePlace.TopRight] && m_Path[index] == ELevelPath.Right))
			{
				return true;
			}
		}

		return false;
	}

	bool IsMiddleChaserPlaceFree()
	{
		int index = (int)EHazardZonePhase.Chaser;

		if (m_Path[index] == ELevelPath.Rand)
		{
			if (m_FreePlaceChaser[(int)EFreePlace.MiddleLeft] ||
				m_FreePlaceChaser[(int)EFreePlace.MiddleRight])
			{
				return true;
			}
		}
		else
		{
			if ((m_FreePlaceChaser[(int)EFreePlace.MiddleLeft] && m_Path[index] == ELevelPath.Left) ||
				(m_FreePlaceChaser[(int)EFreePlace.MiddleRight] && m_Path[index] == ELevelPath.Right))
			{
				return true;
			}
		}

		return false;
	}

	bool IsBottomChaserPlaceFree()
	{
		int index = (int)EHazardZonePhase.Chaser;

		if (m_Path[index] == ELevelPath.Rand)
		{
			if (m_FreePlaceChaser[(int)EFreePlace.BottomLeft] ||
				m_FreePlaceChaser[(int)EFreePlace.BottomRight])
			{
				return true;
			}
		}
		else
		{
			if ((m_FreePlaceChaser[(int)EFreePlace.BottomLeft] && m_Path[index] == ELevelPath.Left) ||
				(m_FreePlaceChaser[(int)EFreePlace.BottomRight] && m_Path[index] == ELevelPath.Right))
			{
				return true;
			}
		}

		return false;
	}

	void ShowInterceptorWarning(EHazardZonePhase type)
	{
		if (Tuner.PromoMode)
		{
			return;
		}

		int index = (int)type;

		switch (m_NextInterceptorSide)
		{
		case EInterceptorCurveSide.Left:
			Game.SideWarningManager.ShowWarning(ESideWarningPosition.Left, m_SpawnTimer[index]);
			break;
		case EInterceptorCurveSide.Right:
			Game.SideWarningManager.ShowWarning(ESideWarningPosition.Right, m_SpawnTimer[index]);
			break;
		}
	}

	/// <summary>
	/// The slot comes from GetFreeInterceptorPosition, which also reserves it, and the warning side
	/// is an even coin flip independent of the slot.
	/// </summary>
	void SetNextInterceptorValues(EHazardZonePhase type)
	{
		int index = (int)type;

		if (m_Path[index] == ELevelPath.Rand || m_Path[index] == ELevelPath.Left || m_Path[index] == ELevelPath.Middle || m_Path[index] == ELevelPath.Right)
		{
			m_NextInterceptorPosition = GetFreeInterceptorPosition(type);
		}
		else
		{
			switch (m_Path[index])
			{
			case ELevelPath.Left:
				m_NextInterceptorPosition = EInterceptorPosition.Left;
				break;
			case ELevelPath.Middle:
				m_NextInterceptorPosition = EInterceptorPosition.Middle;
				break;
			case ELevelPath.Right:
				m_NextInterceptorPosition = EInterceptorPosition.Right;
				break;
			}
		}

		// get next side
		if (Random.Range(1, 3) == 1)
		{
			m_NextInterceptorSide = EInterceptorCurveSide.Left;
		}
		else
		{
			m_NextInterceptorSide = EInterceptorCurveSide.Right;
		}
	}

	void SetFreeInterceptorPosition(EInterceptorPosition position)
	{
		int index = (int)position;
		// Called when an interceptor is removed, so later spawns can use its slot.
		m_OccupiedInterceptorPosition[index] = EInterceptorPosition.Free;
	}

	/// <summary>
	/// Takes the slot matching the configured lane if it is free, otherwise a random free one, and
	/// marks it Taken before returning. Returning Taken means no slot is free. Example: with Left
	/// taken and Middle and Right free, path Left yields Middle or Right at random, and path Middle
	/// returns Middle.
	/// </summary>
	EInterceptorPosition GetFreeInterceptorPosition(EHazardZonePhase type)
	{
		int index = (int)type;
		m_TempInterceptorPositions.Clear();

		// check if position is free, first check for set path then others available positions
		for (int i = 0; i < m_OccupiedInterceptorPosition.Length; i++)
		{
			EInterceptorPosition position = m_OccupiedInterceptorPosition[i];

			if (position == EInterceptorPosition.Free)
			{
				EInterceptorPosition curPosition = (EInterceptorPosition)i;

				if ((m_Path[index] == ELevelPath.Left && curPosition == EInterceptorPosition.Left) ||
					(m_Path[index] == ELevelPath.Middle && curPosition == EInterceptorPosition.Middle) ||
					(m_Path[index] == ELevelPath.Right && curPosition == EInterceptorPosition.Right))
				{
					// position taken, return position to the caller
					m_OccupiedInterceptorPosition[i] = EInterceptorPosition.Taken;
					return curPosition;
				}
				else
				{
					// add other positions tox list for futher use
					m_TempInterceptorPositions.Add(curPosition);
				}
			}
		}

		// position wasnt taken, but some position are still available
		if (m_TempInterceptorPositions.Count > 0)
		{
			// get random index
			int randomIndex = Random.Range(0, m_TempInterceptorPositions.Count);

			// get position from this index
			EInterceptorPosition newPosition = m_TempInterceptorPositions[randomIndex];

			// set new position to global array as taken
			m_OccupiedInterceptorPosition[(int)newPosition] = EInterceptorPosition.Taken;

			return newPosition;
		}

		return EInterceptorPosition.Taken;
	}

	/// <summary>
	/// Called at Start and whenever an interceptor phase is enabled.
	/// </summary>
	void ResetOccupiedInterceptorPositions()
	{
		for (int i = 0; i < m_OccupiedInterceptorPosition.Length; i++)
		{
			m_OccupiedInterceptorPosition[i] = EInterceptorPosition.Free;
		}
	}

	// train methods
	public bool IsFronTrainTokenAlive(Train ignoredTrain, uint token)
	{
		// True when any front-train part other than ignoredTrain still carries the token, meaning
		// some part of that train is still listed; a null ignoredTrain checks all parts.
		for (int i = 0; i < m_ActiveFrontTrains.Count; i++)
		{
			if (ignoredTrain == null || (ignoredTrain != null && m_ActiveFrontTrains[i] != ignoredTrain))
			{
				if (m_ActiveFrontTrains[i].TrainToken == token)
				{
					return true;
				}
			}
		}

		return false;
	}

	void SetNextFrontTrainPath()
	{
		int index = (int)EHazardZonePhase.TrainFront;

		// Rand never repeats the previous lane: after Middle it picks Left or Right, and after
		// Left it picks Right or Middle. The last pick carries over between phases, and only the
		// very first pick may use any lane.
		if (m_Path[index] == ELevelPath.Rand)
		{
			if (m_NextFrontTrainPath == ELevelPath.Count)
			{
				m_NextFrontTrainPath = (ELevelPath)Random.Range(0, (int)ELevelPath.Count);
			}
			else
			{
				m_AvailableFrontTrainPaths.Clear();

				switch (m_NextFrontTrainPath)
				{
				case ELevelPath.Middle:
					m_AvailableFrontTrainPaths.Add(ELevelPath.Left);
					m_AvailableFrontTrainPaths.Add(ELevelPath.Right);
					break;
				case ELevelPath.Left:
					m_AvailableFrontTrainPaths.Add(ELevelPath.Right);
					m_AvailableFrontTrainPaths.Add(ELevelPath.Middle);
					break;
				case ELevelPath.Right:
					m_AvailableFrontTrainPaths.Add(ELevelPath.Left);
					m_AvailableFrontTrainPaths.Add(ELevelPath.Middle);
					break;
				}

				int randIndex = Random.Range(0, m_AvailableFrontTrainPaths.Count);

				m_NextFrontTrainPath = m_AvailableFrontTrainPaths[randIndex];
			}
		}
		else
		{
			m_NextFrontTrainPath = m_Path[index];
		}
	}

	public bool IsBackTrainTokenAlive(Train ignoredTrain, uint token)
	{
		// Same check as IsFronTrainTokenAlive, over the back-train parts.
		for (int i = 0; i < m_ActiveBackTrains.Count; i++)
		{
			if (ignoredTrain == null || (ignoredTrain != null && m_ActiveBackTrains[i] != ignoredTrain))
			{
				if (m_ActiveBackTrains[i].TrainToken == token)
				{
					return true;
				}
			}
		}

		return false;
	}

	void SetNextBackTrainPath()
	{
		int index = (int)EHazardZonePhase.TrainBack;

		// Same lane rotation as SetNextFrontTrainPath, kept separately for back trains.
		if (m_Path[index] == ELevelPath.Rand)
		{
			if (m_NextBackTrainPath == ELevelPath.Count)
			{
				m_NextBackTrainPath = (ELevelPath)Random.Range(0, (int)ELevelPath.Count);
			}
			else
			{
				m_AvailableBackTrainPaths.Clear();

				switch (m_NextBackTrainPath)
				{
				case ELevelPath.Middle:
					m_AvailableBackTrainPaths.Add(ELevelPath.Left);
					m_AvailableBackTrainPaths.Add(ELevelPath.Right);
					break;
				case ELevelPath.Left:
					m_AvailableBackTrainPaths.Add(ELevelPath.Right);
					m_AvailableBackTrainPaths.Add(ELevelPath.Middle);
					break;
				case ELevelPath.Right:
					m_AvailableBackTrainPaths.Add(ELevelPath.Left);
					m_AvailableBackTrainPaths.Add(ELevelPath.Middle);
					break;
				}

				int randIndex = Random.Range(0, m_AvailableBackTrainPaths.Count);

				m_NextBackTrainPath = m_AvailableBackTrainPaths[randIndex];
			}
		}
		else
		{
			m_NextBackTrainPath = m_Path[index];
		}
	}

	// pillar methods
	public bool IsValidPillarToSlice(ObstacleScript script)
	{
		Pillar pillar = script as Pillar;

		// Only the oldest active pillar may be sliced, and not once it is auto-destroying; a
		// script that is not a Pillar gives false.
		if (pillar && m_ActivePillars.Count > 0 && m_ActivePillars[0] == pillar && !pillar.AutoDestroy)
		{
			return true;
		}

		return false;
	}

	public void AddSlicedPillar(Pillar pillar)
	{
		// Within this class the list is read by ReturnAll and RemoveSlicedPillar.
		m_SlicedPillars.Add(pillar);
	}

	public void GenerateTutorialPillar()
	{
		// The pillar prefab follows the player's current lane.
		ELevelPath path = Game.PlayerManager.Player.CurrentPath;

		Generate(EHazardZonePhase.Pillar, path);
	}

	// roadblock methods
	void SetNextRoadBlockPath()
	{
		int index = (int)EHazardZonePhase.RoadBlock;

		m_TempRoadBlockPaths.Clear();

		// A Rand roadblock can stay in its lane or move toward the middle, but never goes straight
		// from Left to Right. After Middle, or before any pick, all three lanes are possible.
		// Example: a last pick of Left gives Left or Middle half the time each.
		if (m_Path[index] == ELevelPath.Rand)
		{
			switch (m_NextRoadBlockPath)
			{
			case ELevelPath.Middle:
			case ELevelPath.Count:
				m_TempRoadBlockPaths.Add(ELevelPath.Left);
				m_TempRoadBlockPaths.Add(ELevelPath.Middle);
				m_TempRoadBlockPaths.Add(ELevelPath.Right);
				break;
			case ELevelPath.Left:
				m_TempRoadBlockPaths.Add(ELevelPath.Left);
				m_TempRoadBlockPaths.Add(ELevelPath.Middle);
				break;
			case ELevelPath.Right:
				m_TempRoadBlockPaths.Add(ELevelPath.Right);
				m_TempRoadBlockPaths.Add(ELevelPath.Middle);
				break;
			}

			// Range with an int count excludes the upper bound, so every listed lane can be
			// picked.
			m_NextRoadBlockPath = m_TempRoadBlockPaths[Random.Range(0, m_TempRoadBlockPaths.Count)];
		}
		else
		{
			m_NextRoadBlockPath = m_Path[index];
		}
	}
}
