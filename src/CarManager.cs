/*
 * Spawns car hazards for a hazard-zone phase on the spawn timer run by ManagerCoreScript, and
 * keeps a list of the cars currently on the road. Each Generate call picks an easy or hard car by
 * phase type, puts it on a lane at the camera's depth, activates it and records it. Cars leave the
 * list through RemoveActiveCar, and ReturnAll hands every tracked car back.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Runner-Core/Managers/Car Manager")]
public class CarManager : ManagerCoreScript {
	
	//each spawn is individual placement
	
	// ------------------------------------------
	// Cars
	// ------------------------------------------
	
	/// <summary>
	/// The current active cars.
	/// </summary>
	private List<Car> m_ActiveCars;
	
	// ------------------------------------------
	// Setters / Getters
	// ------------------------------------------
	
	public List<Car> ActiveCars {
		get {return m_ActiveCars;}
	}
	
	// ------------------------------------------
	// MonoBehaviour Functions
	// ------------------------------------------
	
	protected override void Start() {
		base.Start ();
		
		m_ActiveCars = new List<Car>();
	}
	
	// ------------------------------------------
	// ManagerCoreScript Functions
	// ------------------------------------------
	
	public override int ActiveCount() {
		return m_ActiveCars.Count;
	}
	
	/// <summary>
	/// Removes only the first matching entry. A car that is not in the list leaves the list
	/// unchanged.
	/// </summary>
	public void RemoveActiveCar(Car car) {
		for (int i = 0; i < m_ActiveCars.Count; i++) {
			if (m_ActiveCars[i] == car) {
				m_ActiveCars.RemoveAt(i);
				break;
			}
		}
	}
	
	// ------------------------------------------
	// Destroy Functions
	// ------------------------------------------
	
	public void ReturnAll() {
		if (m_ActiveCars != null) {
			// The loop ends only if each ReturnObject call takes the car out of m_ActiveCars, for
			// example through RemoveActiveCar. Otherwise index 0 never changes.
			while (m_ActiveCars.Count > 0) {
				m_ActiveCars[0].ReturnObject();
			}
		}
	}
	
	// ------------------------------------------
	// Player Lane Change
	// ------------------------------------------
	
	public void PlayerLaneChange(ELevelPath oldPath) {
		for (int i = 0; i < m_ActiveCars.Count; i++) {
			m_ActiveCars[i].PlayerLaneChange(oldPath);
		}
	}
	
	// ------------------------------------------
	// Generate Enemy Functions
	// ------------------------------------------
	
	protected override void Generate() {
		Car car = null;
		switch (m_Type) {
		case EHazardZonePhase.CarEasy:
				car = Game.PrefabCars.GetCar(EEnemyDifficulty.Easy);
				break;
		case EHazardZonePhase.CarHard:
				car = Game.PrefabCars.GetCar(EEnemyDifficulty.Hard);
				break;
		}
		
		// Phases other than CarEasy and CarHard leave car null. The base Update has already
		// decremented m_Count, so that spawn slot is used up with nothing placed.
		if (car == null) {
			return;
		}
		
		ELevelPath path = ELevelPath.Count;
		ELevelDepth depth = m_Depth;
		if (m_Path == ELevelPath.Rand) {
			// Random.Range with int bounds excludes the maximum, so this gives 0, 1 or 2, cast to
			// ELevelPath.
			path = (ELevelPath)Random.Range(0, 3);
		} else {
			path = m_Path;
		}
		
		car.SetPathAndDepth(path, depth);
		car.SetAsTarget(false);
		car.transform.position = Vector3.zero;
		// Setting the position to zero and then adding the camera's z leaves the car at x = 0, y =
		// 0, with z equal to the camera's z.
		car.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
		car.Activate();
		m_ActiveCars.Add(car);
	}
}
