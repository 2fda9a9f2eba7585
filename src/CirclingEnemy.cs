/*
 * Adds a side-to-side swing on top of an obstacle's base position. A subclass calls EnableCircling
 * to capture its current local position and start the swing, and calls AddCircling each frame to
 * apply the offset that UpdateCircling computes from the base Update. Each leg runs from the last
 * goal to a new goal at plus or minus m_Margin on x. The first leg leaves the center in a straight
 * line, and later legs arc slightly up or down. Legs get shorter as the overall timer runs, and a
 * Chaser stops after that timer ends on a leg whose side depends on its path.
 */
using UnityEngine;

public class CirclingEnemy : ObstacleScript
{
	private float m_Margin;

	private Vector3 m_DistanceStart;
	private Vector3 m_DistanceGoal;

	private Vector2 m_DistanceTimeMin;
	private Vector2 m_DistanceTimeMax;

	private float m_DistanceTime;
	private float m_DistanceTimer;

	private float m_MainTime;
	private float m_MainTimer;

	private Vector3 m_NormalPosition;
	private Vector3 m_CurrentPosition;

	protected bool m_CirclingActive;
	private bool m_LoopFinished;


	public override void Init()
	{
		m_DistanceStart = new Vector3();
		m_DistanceGoal = new Vector3();

		switch (m_Type)
		{
			case EObstacleType.Chaser:
				// Chaser legs start at 1 second and shorten toward 0.5 second as the main timer
				// nears the total time; only the x of these vectors is read.
				m_Margin = Random.Range(2.0f, 5.0f);
				m_DistanceTimeMin.x = 1.0f;
				m_DistanceTimeMax.x = 0.5f;
				break;
		}

		base.Init();
	}


	// OBJECTPOOL: Interface

	public override void Activate()
	{
		m_CirclingActive = false;

		base.Activate();
	}


	// @Inherited
	protected override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

		UpdateCircling();

		return true;
	}

	protected void EnableCircling(float totalTime)
	{
		m_MainTime = totalTime;
		m_MainTimer = 0.0f;

		// The offset is added to this captured position, so the object must be in its base place
		// when this is called.
		m_NormalPosition = m_MyTransform.localPosition;
		m_CurrentPosition = Vector3.zero;

		m_DistanceStart = Vector3.zero;
		m_DistanceGoal = Vector3.zero;
		SetNextDistance();

		m_CirclingActive = true;
	}

	/// <summary>
	/// UpdateCircling only computes m_CurrentPosition and never moves the transform, so the offset
	/// shows only when a subclass calls this.
	/// </summary>
	protected void AddCircling()
	{
		m_TempVector = m_NormalPosition;
		m_TempVector.x += m_CurrentPosition.x;
		m_TempVector.y += m_CurrentPosition.y;
		m_TempVector.z += m_CurrentPosition.z;

		m_MyTransform.localPosition = m_TempVector;
	}

	private void UpdateCircling()
	{
		if (!m_CirclingActive)
		{
			return;
		}

		float timeSlow = Game.SpeedManager.SpeedPercentage;
		m_MainTimer += Time.deltaTime * timeSlow;
		if (m_MainTimer > m_MainTime)
		{
			m_MainTimer = m_MainTime;
		}

		// At the end of a leg the offset snaps to the goal with y dropped. It then starts the next
		// leg, or, for a Chaser whose total time is up, it may stop.
		if (m_LoopFinished)
		{
			m_TempVector = m_DistanceGoal;
			m_TempVector.y = 0.0f;
			m_CurrentPosition.x = m_TempVector.x;
			m_CurrentPosition.y = m_TempVector.y;
			m_CurrentPosition.z = m_TempVector.z;

			if (m_MainTimer == m_MainTime)
			{
				if (m_Type == EObstacleType.Chaser)
				{
					// On the Left path the stop waits for a leg ending at +m_Margin; a leg ending
					// at -m_Margin starts one more swing.
					if (m_ObjectPath == ELevelPath.Left && m_DistanceGoal.x > 0)
					{
						m_CirclingActive = false;
					}
					else if (m_ObjectPath == ELevelPath.Right && m_DistanceGoal.x < 0)
					{
						m_CirclingActive = false;
					}
					else
					{
						SetNextDistance();
					}
				}
			}
			else
			{
				SetNextDistance();
			}
		}
		else
		{
			// Duration follows overall progress: halfway through the main time, a Chaser leg lasts
			// 0.75 seconds.
			m_TempVector = Vector2.Lerp(m_DistanceTimeMin, m_DistanceTimeMax, m_MainTimer / m_MainTime);
			m_DistanceTime = m_TempVector.x;
			float distanceTime = m_DistanceTime;

			// The first leg from the center covers only half the distance, so it gets half the
			// time.
			if (m_DistanceStart.x == 0)
			{
				distanceTime /= 2.0f;
			}

			m_DistanceTimer += Time.deltaTime * timeSlow;

			if (m_DistanceTimer > distanceTime)
			{
				m_DistanceTimer = distanceTime;
			}

			// Slerp swings around the origin in an arc. The ±0.1 y set by SetSlerpHeight keeps
			// start and goal from being exact opposites, and its sign chooses which way the arc
			// bows.
			if (m_DistanceStart.x == 0)
			{
				m_TempVector = Vector3.Lerp(m_DistanceStart, m_DistanceGoal, m_DistanceTimer / distanceTime);
			}
			else
			{
				m_TempVector = Vector3.Slerp(m_DistanceStart, m_DistanceGoal, m_DistanceTimer / distanceTime);
			}

			m_CurrentPosition.x = m_TempVector.x;
			m_CurrentPosition.y = m_TempVector.y;
			m_CurrentPosition.z = m_TempVector.z;

			if (m_DistanceTimer == distanceTime)
			{
				m_LoopFinished = true;
			}
		}
	}

	private void SetNextDistance()
	{
		m_LoopFinished = false;
		m_DistanceTimer = 0.0f;
		// Only x carries over, and SetSlerpHeight resets y and z. With a margin of 3 on the Left
		// path, the legs run 0→3, then 3→-3, then -3→3, and so on.
		m_DistanceStart.x = m_DistanceGoal.x;

		if (m_DistanceStart.x == 0)
		{
			if (m_Type == EObstacleType.Chaser)
			{
				if (m_ObjectPath == ELevelPath.Left)
				{
					m_DistanceGoal.x = m_Margin;
				}
				else if (m_ObjectPath == ELevelPath.Right)
				{
					m_DistanceGoal.x = -m_Margin;
				}
			}
		}
		else
		{
			if (m_DistanceGoal.x < 0)
			{
				m_DistanceGoal.x = m_Margin;
			}
			else
			{
				m_DistanceGoal.x = -m_Margin;
			}
		}

		SetSlerpHeight();
	}

	private void SetSlerpHeight()
	{
		if (m_DistanceStart.x == 0)
		{
			m_DistanceStart.y = 0.0f;
			m_DistanceGoal.y = 0.0f;
		}
		else
		{
			if (m_Type == EObstacleType.Chaser)
			{
				if (m_ObjectPath == ELevelPath.Left)
				{
					if (m_DistanceGoal.x > 0)
					{
						m_DistanceStart.y = 0.1f;
						m_DistanceGoal.y = 0.1f;
					}
					else
					{
						m_DistanceStart.y = -0.1f;
						m_DistanceGoal.y = -0.1f;
					}
				}
				else if (m_ObjectPath == ELevelPath.Right)
				{
					if (m_DistanceGoal.x > 0)
					{
						m_DistanceStart.y = -0.1f;
						m_DistanceGoal.y = -0.1f;
					}
					else
					{
						m_DistanceStart.y = 0.1f;
						m_DistanceGoal.y = 0.1f;
					}
				}
			}
		}

		m_DistanceStart.z = 0.0f;
		m_DistanceGoal.z = 0.0f;
	}
}
