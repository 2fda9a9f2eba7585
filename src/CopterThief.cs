/*
 * Flies a pooled copter that carries a pickup bubble along one of two random X curves and fixed Y
 * and Z curves, toward positive z until it is removed at z 1380. Shooting it down frees the
 * pickup, while returning it unharmed also returns the pickup.
 */
using UnityEngine;

public class CopterThief : ObstacleScript
{
	// Animation Curves
	[SerializeField] private AnimationCurve curveX_1;
	[SerializeField] private AnimationCurve curveX_2;

	[SerializeField] private AnimationCurve curveY;
	[SerializeField] private AnimationCurve curveZ;


	private Pickup m_Pickup;
	public Pickup Pickup
	{
		get { return m_Pickup; }
		set { m_Pickup = value; }
	}

	private bool m_HasBubble;
	private bool m_AppearSound;



	protected override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

		if (m_MyTransform.position.z >= 1380.0f)
		{
			SetRemove();
		}

		if (m_AppearSound)
		{
			// The appear sound plays once, on the first frame the copter reaches z -70.
			if (m_MyTransform.position.z >= -70.0f)
			{
				Game.SoundManager.PlayConsumableAppear();
				m_AppearSound = false;
			}
		}

		return true;
	}

	

	// OBJECTPOOL: Interface
	public override void ReturnObject()
	{
		base.ReturnObject();

		// stop bubble
		if (m_HasBubble)
		{
			m_Pickup.ReturnObject();
		}

		Game.PickupManager.RemoveActiveThief(this);
		Game.PrefabPickups.ReturnCopterThief(gameObject);
	}



	// OBJECTPOOLY: Implementation

	public override void Activate()
	{
		base.Activate();
		m_ShakeStrength = 0.8f;
		m_HasBubble = true;
		m_AppearSound = true;
	}


	protected override void SetHealth()
	{
		// Health comes from the Copter entry of the difficulty table, not from its own type.
		m_Health = DifficultyData.GetEnemyHealth(EObstacleType.Copter, difficulty);
		m_PredictedHealth = m_Health;
	}


	protected override void DestroyWithExplosion()
	{
		base.DestroyWithExplosion();

		// sounds, particles
		Game.ParticleManager.PlayExplosionShip(gameObject);
		Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);

		// remove bubble (and score bonus)
		if (m_HasBubble)
		{
			m_HasBubble = false;
			m_Pickup.SetFree();
		}

		SetRemove();
	}
	


	protected override void SetCurves()
	{
		int index = Random.Range(1, 3);
		switch(index)
		{
			case 1:
				m_SelectedCurveX = curveX_1;
				break;

			case 2:
				m_SelectedCurveX = curveX_2;
				break;
		}

		m_SelectedCurveY = curveY;
		m_SelectedCurveZ = curveZ;
	}
}
