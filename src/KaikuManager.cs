/*
 * While the queen is in any of six swoop states, each frame checks every registered obstacle of a
 * listed type and hits those whose world z lies within a margin of the queen's z. Hit obstacles
 * are marked to explode and auto-destroy, and pickups take damage instead. Other code registers
 * obstacles with AddObstacle and RemoveObstacle. The KaikuQueen setter must be assigned before
 * checks can run, since Update skips while no queen is set. In promo mode the obstacle list is
 * never created and every method returns early.
 */
using UnityEngine;

using System.Collections.Generic;

public class KaikuManager : MonoBehaviour
{
	#region Public Methods and Properties

	/// <summary>
	/// Write-only; caches the queen's transform and the hit margin. The queen needs a BoxCollider,
	/// and the margin is half its bounds depth: a depth of 8 gives a margin of 4, so obstacles
	/// within 4 units either side of the queen's z are hit.
	/// </summary>
	public KaikuQueen KaikuQueen
	{
		set
		{
			m_KaikuQueen = value;
			m_KaikuTransform = m_KaikuQueen.transform;

			BoxCollider collider = m_KaikuQueen.GetComponent<BoxCollider>();
			m_CollisionMargin = collider.bounds.size.z / 2f;
		}
	}

	#endregion

	//---------------------------------------------------------------------

	#region MonoBehaviour Methods

	private void Start()
	{
		if (Tuner.PromoMode)
			return;

		// The capacity of 30 is only a starting size. In promo mode the list stays null, which is
		// why AddObstacle and RemoveObstacle also return early there.
		m_SceneObstacles = new List<ObstacleScript>(DROP_COUNT);
	}

	private void Update()
	{
		if (Tuner.PromoMode)
			return;

		if (m_KaikuQueen != null)
		{
			EKaikuQueenState state = m_KaikuQueen.State;
			switch (state)
			{
				case EKaikuQueenState.OpenFieldBackSwoopCenter:
				case EKaikuQueenState.OpenFieldBackSwoopLeft:
				case EKaikuQueenState.OpenFieldBackSwoopRight:
				case EKaikuQueenState.OpenFieldFrontSwoopCenter:
				case EKaikuQueenState.OpenFieldFrontSwoopLeft:
				case EKaikuQueenState.OpenFieldFrontSwoopRight:
					CheckCollision();
					break;
			}
		}
	}

	#endregion

	//---------------------------------------------------------------------

	#region Public Methods

	public void AddObstacle(ObstacleScript enemy)
	{
		if (Tuner.PromoMode)
			return;

		m_SceneObstacles.Add(enemy);
	}

	public void RemoveObstacle(ObstacleScript enemy)
	{
		if (Tuner.PromoMode)
			return;

		// Only the first matching entry is removed, so an obstacle added twice stays listed once.
		for (int i = 0; i < m_SceneObstacles.Count; i++)
		{
			if (m_SceneObstacles[i] == enemy)
			{
				m_SceneObstacles.RemoveAt(i);
				break;
			}
		}
	}

	#endregion

	//---------------------------------------------------------------------

	#region Private Properties and Methods

	private void CheckCollision()
	{
		float kaikuZ = m_KaikuTransform.position.z;

		for (int i = 0; i < m_SceneObstacles.Count; i++)
		{
			EObstacleType type = m_SceneObstacles[i].ObstacleType;

			switch (type)
			{
				case EObstacleType.Car:
				case EObstacleType.Copter:
				case EObstacleType.Train:
				case EObstacleType.Interceptor:
				case EObstacleType.Chaser:
				case EObstacleType.Pillar:
				case EObstacleType.Pickup:
				case EObstacleType.Crate:
				case EObstacleType.CopterThief:

					// Obstacles already marked are skipped, so one hit is not processed again on
					// later frames.
					if (m_SceneObstacles[i].WaitingToExplode)
						break;

					Vector3 pos = m_SceneObstacles[i].gameObject.transform.position;

					float enemyZ = pos.z;

					// Both bounds are inclusive. With the queen at z 100 and a margin of 4, an
					// obstacle at 96 or 104 counts as hit.
					if (enemyZ <= kaikuZ + m_CollisionMargin && enemyZ >= kaikuZ - m_CollisionMargin)
					{
						// Only vehicle-like types are flagged for a reward; pillars, pickups and
						// crates are destroyed without one.
						switch (type)
						{
							case EObstacleType.Car:
							case EObstacleType.Copter:
							case EObstacleType.Train:
							case EObstacleType.Interceptor:
							case EObstacleType.Chaser:
							case EObstacleType.CopterThief:
								m_SceneObstacles[i].GiveReward = true;
								break;
						}

						if (type == EObstacleType.Pickup)
						{
							// Pickups take damage rather than being set to explode and
							// auto-destroy.
							m_SceneObstacles[i].AddDamage(500f, false);
						}
						else
						{
							m_SceneObstacles[i].SetWaitingToExplode();
							m_SceneObstacles[i].SetAutoDestroy(true);
						}
					}
					break;
			}
		}
	}

	private List<ObstacleScript> m_SceneObstacles;
	private KaikuQueen m_KaikuQueen;
	private Transform m_KaikuTransform;

	private float m_CollisionMargin;

	private const int DROP_COUNT = 30;

	#endregion
}
