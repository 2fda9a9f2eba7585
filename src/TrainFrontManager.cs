using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns trains that come toward the player from ahead; this mirrors TrainBackManager but shows no
/// warning, and its tokens count up from zero.
/// </summary>
public class TrainFrontManager : ManagerCoreScript
{
	private List<Train> m_ActiveTrains;
	private List<ELevelPath> m_AvailablePaths;
	private ELevelPath m_NextPath;
	private uint m_TrainToken;

	public List<Train> ActiveTrains { get { return m_ActiveTrains; } }

	protected override void Start()
	{
		base.Start();
		m_ActiveTrains = new List<Train>();
		m_AvailablePaths = new List<ELevelPath>();
		m_NextPath = ELevelPath.Count;
		m_TrainToken = 0;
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
	/// Returns true if any active part other than ignoredTrain carries the token.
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
				m_ActiveTrains[0].ReturnObject();
			}
		}
	}

	/// <summary>
	/// Every active part, not only engines, is told which lane the player left.
	/// </summary>
	public void PlayerLaneChange(ELevelPath oldPath)
	{
		for (int i = 0; i < m_ActiveTrains.Count; ++i)
		{
			m_ActiveTrains[i].PlayerLaneChange(oldPath);
		}
	}

	protected override void Generate()
	{
		Train engine = Game.PrefabTrains.GetEngine(false);
		engine.ReverseTrain = false;
		// TrainLength includes the engine: m_Length 2 gives an engine and two cargo cars.
		engine.TrainLength = m_Length + 1;
		engine.SetPath(m_NextPath);
		engine.SetAsTarget(false);
		engine.transform.position = Vector3.zero;
		engine.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
		engine.Activate();
		engine.TrainToken = m_TrainToken;
		m_ActiveTrains.Add(engine);

		if (m_Length >= 1)
		{
			Train cargo1 = Game.PrefabTrains.GetCargo(false);
			// This link is also set again by the generic linking step below, which produces the
			// same result.
			engine.NextTrainPart = cargo1;
			cargo1.ReverseTrain = false;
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
			// One cargo car is already added, so m_Length - 1 more are added, and the last of them
			// is LastCargo.
			int cargoCount = m_Length - 1;
			int lineIndex = 1;

			for (int i = 0; i < cargoCount; ++i)
			{
				Train cargoN = Game.PrefabTrains.GetCargo(false);
				cargoN.ReverseTrain = false;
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

		// Increments after the whole train is built, so all of its cars share one token.
		++m_TrainToken;
	}

	private void SetNextPath()
	{
		// With Rand, each lane after the first always differs from the previous lane.
		if (m_Path == ELevelPath.Rand)
		{
			// Right on the bat
			if (m_NextPath == ELevelPath.Count)
			{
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
