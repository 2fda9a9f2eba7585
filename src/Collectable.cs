/*
 * Detects when a pickup reaches the player and calls the CollectReward hook, which subclasses
 * override. The test runs only after the base Update returns true and only while the player is
 * alive.
 */
using UnityEngine;

public class Collectable : ObstacleScript
{
	private static float MARGIN_X = 5f;
	private static float MARGIN_Z = 15f;

	private float m_PreviousPosZ;

	public override void Init()
	{
		base.Init();
	}

	public override void Activate()
	{
		base.Activate();
		m_PreviousPosZ = m_MyTransform.position.z;
	}

	protected override bool Update()
	{
		if (!base.Update())
			return false;

		if (Game.PlayerManager.PlayerKilled == false)
		{
			if (m_Magnetized)
			{
				if (m_MyTransform.position.z <= Collectable.MARGIN_Z)
				{
					CollectReward();
				}
			}

			else
			{
				// The first test catches an item that jumps from above 15 to below -15 in a single
				// frame (for example, from 20 to -30). The band test alone would miss that.
				if (((m_PreviousPosZ > Collectable.MARGIN_Z && m_MyTransform.position.z <= MARGIN_Z) ||
					m_MyTransform.position.z <= Collectable.MARGIN_Z && m_MyTransform.position.z >= -Collectable.MARGIN_Z))
				{
					float theZ = Game.PlayerManager.Player.GetTransform().position.x;
					if (m_MyTransform.position.x <= theZ + Collectable.MARGIN_X)
					{
						if (m_MyTransform.position.x >= theZ - Collectable.MARGIN_X)
						{
							CollectReward();
							// Returning here skips saving the previous z below.
							return false;
						}
					}
				}
			}
		}

		// Saves this frame's z so the next frame's crossing test has a starting point.
		m_PreviousPosZ = m_MyTransform.position.z;
		return true;
	}

	protected virtual void CollectReward()
	{}
}
