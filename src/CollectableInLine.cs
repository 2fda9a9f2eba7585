/*
 * Runs the same pickup test as the plain collectable, but on the line obstacle base. A magnetized
 * item is collected once its z is 15 or less. Any other item must be inside or crossing the z band
 * of plus or minus 15, and within 5 units of the player's x.
 */
using UnityEngine;

public class CollectableInLine : LineObstacle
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
				if (m_MyTransform.position.z <= MARGIN_Z)
				{
					CollectReward();
				}
			}

			else
			{
				if (((m_PreviousPosZ > MARGIN_Z && m_MyTransform.position.z <= MARGIN_Z) ||
					m_MyTransform.position.z <= MARGIN_Z && m_MyTransform.position.z >= -MARGIN_Z))
				{
					// theZ holds the player's x. With x = 2, the two checks below accept an item x
					// from -3 to 7.
					float theZ = Game.PlayerManager.Player.GetTransform().position.x;
					if (m_MyTransform.position.x <= theZ + MARGIN_X)
					{
						if (m_MyTransform.position.x >= theZ - MARGIN_X)
						{
							CollectReward();
							return false;
						}
					}
				}
			}
		}

		m_PreviousPosZ = m_MyTransform.position.z;
		return true;
	}

	protected virtual void CollectReward()
	{}
}
