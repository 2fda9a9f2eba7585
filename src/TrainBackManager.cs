using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns trains that come from behind the player along one lane, each preceded by a lane warning
/// and a rear-train warning.
/// </summary>
public class TrainBackManager : ManagerCoreScript
{
	private List<Train> m_ActiveTrains;
	private List<ELevelPath> m_AvailablePaths;
	private bool m_ShowWarning;
	private ELevelPath m_NextPath;
	private uint m_TrainToken;
	private static float WARNING_TIME_MAX = 2f;

	public List<Train> ActiveTrains { get { return m_ActiveTrains; } }

	protected override void Start()
	{
		base.Start();

		m_ActiveTrains = new List<Train>();
		m_AvailablePaths = new List<ELevelPath>();
		m_NextPath = ELevelPath.Count;
		m_ShowWarning = false;
		// Rear tokens count down from here while front tokens count up from zero, so the two
		// managers' tokens stay apart until either has spawned billions of trains.
		m_TrainToken = 0xfffffffe;
	}

	protected override void UpdateTimer()
	{
		base.UpdateTimer();

		// The warning is shown once per spawn, when the remaining spawn time first drops to
		// WARNING_TIME_MAX seconds or less.
		if (m_ShowWarning && m_SpawnTimer <= WARNING_TIME_MAX)
		{
			// The warning lasts slightly longer than the time left, so it is still up when the
			// train appears; for example 1.2 seconds left gives a 1.25-second warning.
			float showWarningTime = m_SpawnTimer + 0.05f;
			Game.LaneWarningManager.ShowLaneWarning(m_NextPath, showWarningTime);
			Game.LaneWarningManager.ShowBackTrainWarning(m_NextPath, showWarningTime);
			m_ShowWarning = false;
		}
	}

	/// <summary>
	/// Enabling arms the warning for the first train.
	/// </summary>
	public override void Enable(EHazardZonePhase type, ELevelPath path, ELevelDepth depth, int length, int count, float spawnTime, float waitTime)
	{
		base.Enable(type, path, depth, length, count, spawnTime, waitTime);
		m_ShowWarning = true;
	}

	public override int ActiveCount()
	{
		return m_ActiveTrains.Count;
	}

	protected override void SetTimer()
	{
		base.SetTimer();

		// Set the next one
		SetNextPath();
	}

	/// <summary>
	/// Returns true if any active part other than ignoredTrain carries the token, meaning another
	/// part of that same train is still alive.
	/// </summary>
	public bool IsTokenAlive(Train ignoredTrain, uint token)
	{
		for(int i = 0; i < m_ActiveTrains.Count; ++i)
		{
			if ((ignoredTrain == null) || (ignoredTrain != null && m_ActiveTrains[i] != ignoredTrain))
			{
				if (m_ActiveTrains[i].TrainToken == token)
					return true;
			}
		}
		return false;
	}

	public void RemoveActiveTrain(Train train)
	{
		for(int i = 0; i < m_ActiveTrains.Count; ++i)
		{
			if (m_ActiveTrains[i] == train)
			{
				m_ActiveTrains.RemoveAt(i);
				break;
			}
		}
	}	

	//override return all to remove return trains that maybe overlapped
	public void ReturnAll()
	{
		// Return our list of ActiveTrains as a lot of them will already be in our PoolDictionary
		if (m_ActiveTrains != null)
		{
			// GameObject.Destroy ends up not destroying these objects until after the next Update cycle.
			// This causes issues with the return trains by reusing these objects duing their pool functions
			// I know it's bad to have an infinite loop, but I don't see anyway around this without hacks to
			// avoid destroying / deleting / returning objects that are already in our pools.
			while(m_ActiveTrains.Count > 0)
			{
				m_ActiveTrains[0].ReturnObject ();
			}
		}
	}

	protected override void Generate()
	{
		// Re-arms the warning for the next train while spawns remain in this phase.
		if (m_Count > 0)
		{
			m_ShowWarning = true;
		}

		// NOTE: No sections twix for returns.
		Train engine = Game.PrefabTrains.GetEngine(true);
		engine.ReverseTrain = true;
		// TrainLength counts the engine as well, so m_Length 3 gives an engine plus three cargo
		// cars and a TrainLength of 4.
		engine.TrainLength = m_Length + 1;
		engine.SetPath(m_NextPath);
		engine.SetAsTarget(false);
		engine.transform.position = Vector3.zero;
		engine.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
		engine.Activate();
		// Every car of one train shares a token, so IsTokenAlive can tell whether the train is
		// still partly alive.
		engine.TrainToken = m_TrainToken;
		m_ActiveTrains.Add(engine);

		if (m_Length >= 1)
		{
			Train cargo1 = Game.PrefabTrains.GetCargo(true);
			cargo1.ReverseTrain = true;
			cargo1.TrainLength = m_Length + 1;
			cargo1.TrainPart = ETrainPart.FirstCargo;
			cargo1.SetPath(m_NextPath);
			cargo1.SetAsTarget(false);
			cargo1.transform.position = Vector3.zero;
			cargo1.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
			m_ActiveTrains.Add(cargo1);
			cargo1.Activate();
			cargo1.TrainToken = m_TrainToken;

			// Connect the Trains
			m_ActiveTrains[m_ActiveTrains.Count - 2].NextTrainPart = m_ActiveTrains[m_ActiveTrains.Count - 1];
			m_ActiveTrains[m_ActiveTrains.Count - 1].PreviousTrainPart = m_ActiveTrains[m_ActiveTrains.Count - 2];
		}

		if (m_Length > 1)
		{
			// The first cargo car was added above, so only m_Length - 1 cars remain; the last of
			// them is marked LastCargo.
			int cargoCount = m_Length - 1;
			int lineIndex = 1;

			for (int i = 0; i < cargoCount; ++i)
			{
				Train cargoN = Game.PrefabTrains.GetCargo(true);
				cargoN.ReverseTrain = true;
				cargoN.TrainLength = m_Length + 1;
				if (i == cargoCount - 1)
				{
					cargoN.TrainPart = ETrainPart.LastCargo;
				}
				else
				{
					cargoN.TrainPart = ETrainPart.OtherCargo;
				}
				cargoN.SetPath(m_NextPath);
				cargoN.SetLineIndex(lineIndex);
				cargoN.SetAsTarget(false);
				cargoN.transform.position = Vector3.zero;
				cargoN.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
				m_ActiveTrains.Add(cargoN);
				cargoN.Activate();
				cargoN.TrainToken = m_TrainToken;

				// Connect the Trains
				m_ActiveTrains[m_ActiveTrains.Count - 2].NextTrainPart = m_ActiveTrains[m_ActiveTrains.Count - 1];
				m_ActiveTrains[m_ActiveTrains.Count - 1].PreviousTrainPart = m_ActiveTrains[m_ActiveTrains.Count - 2];

				++lineIndex;
			}
		}
		--m_TrainToken;
	}

	private void SetNextPath()
	{
		// With Rand, the first lane is uniform over three lanes and each later lane always differs
		// from the one before.
		if (m_Path == ELevelPath.Rand)
		{
			// Right on the bat
			if (m_NextPath == ELevelPath.Count)
			{
				// The cast assumes Left, Middle and Right are the enum values 0 to 2.
				m_NextPath = (ELevelPath)Random.Range(0, 3);
			}
			else
			{
				m_AvailablePaths.Clear();
				switch (m_NextPath)
				{
				case ELevelPath.Middle:
				{
					m_AvailablePaths.Add(ELevelPath.Left);
					m_AvailablePaths.Add(ELevelPath.Right);
					break;
				}
				case ELevelPath.Left:
				{
					m_AvailablePaths.Add(ELevelPath.Right);
					m_AvailablePaths.Add(ELevelPath.Middle);
					break;
				}
				case ELevelPath.Right:
				{
					m_AvailablePaths.Add(ELevelPath.Left);
					m_AvailablePaths.Add(ELevelPath.Middle);
					break;
				}
				}

				int index = Random.Range(0, m_AvailablePaths.Count);
				m_NextPath = m_AvailablePaths[index];
			}
		}
		else
		{
			m_NextPath = m_Path;
		}
	}
}
