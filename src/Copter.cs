/*
 * Drives a pooled helicopter obstacle along animation curves chosen from its lane, with a passing
 * sound that starts on activation and stops when it explodes. Each axis of its local position
 * follows its own curve over a timer scaled by game speed. It is removed once it passes z -250. On
 * return it unregisters from the enemy manager and goes back to the copter pool for its
 * difficulty.
 */
using UnityEngine;

public class Copter : ObstacleScript
{
	// Animation Curves
	[SerializeField] private AnimationCurve leftSideCurve1;
	[SerializeField] private AnimationCurve leftSideCurve2;
	[SerializeField] private AnimationCurve rightSideCurve1;
	[SerializeField] private AnimationCurve rightSideCurve2;
	[SerializeField] private AnimationCurve descendCurve;
	[SerializeField] private AnimationCurve approachCurve;

	private int m_SoundIndex;
	public int SoundIndex { get { return m_SoundIndex; } }


	protected override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}

		if (m_MyTransform.position.z <= -250.0f)
		{
			SetRemove();
		}

		return true;
	}

	
	// OBJECTPOOL: Interface

	public override void ReturnObject()
	{
		base.ReturnObject();

		Game.EnemyManager.RemoveActiveCopter(this);
		Game.PrefabCopters.ReturnCopter(gameObject, difficulty);
	}


	public override void Activate()
	{
		base.Activate();
		m_ShakeStrength = 0.8f;

		// play sound
		float timeSlow = Game.SpeedManager.SpeedPercentage;
		// The returned index is kept so StopCopterPassing can silence this exact sound on
		// explosion.
		m_SoundIndex = Game.SoundManager.PlayCopterPassing(timeSlow);
	}

	protected override void UpdateCurves(bool advance)
	{
		if (!advance)
		{
			base.UpdateCurves(advance);
			return;
		}

		float timeSlow = Game.SpeedManager.SpeedPercentage;
		// Curve time follows game speed, so slow motion slows the whole flight path.
		m_CurveTime += Time.deltaTime * timeSlow;

		Vector3 newPosition = m_MyTransform.localPosition;


		// An axis with no selected curve keeps its current value.
		if (m_SelectedCurveX != null)
		{
			newPosition.x = m_SelectedCurveX.Evaluate(m_CurveTime);
		}

		if (m_SelectedCurveY != null)
		{
			newPosition.y = m_SelectedCurveY.Evaluate(m_CurveTime);
		}

		if (m_SelectedCurveZ != null)
		{
			newPosition.z = m_SelectedCurveZ.Evaluate(m_CurveTime);
		}

		m_MyTransform.localPosition = newPosition;
	}


	// @Partner
	protected override void DestroyWithExplosion()
	{
		base.DestroyWithExplosion();

		// sounds, particles
		Game.ParticleManager.PlayExplosionShip(gameObject);
		Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);
		Game.SoundManager.StopCopterPassing(m_SoundIndex);

		SetRemove();
	}

	protected override void SetStartingPosition()
	{
		float x = 0.0f;
		float y = 0.0f;
		Vector3 plus = new Vector3(x, y, 0.0f);
		m_MyTransform.position += plus;
	}

	protected override void SetCurves()
	{
		m_SelectedCurveX = null;
		switch (m_ObjectPath)
		{
			case ELevelPath.Middle:

				// Integer Random.Range excludes the max, so this is 1 or 2, an even pick of side.
				if (Random.Range(1, 3) == 1)
				{
					m_SelectedCurveX = leftSideCurve1;
				}
				else
				{
					m_SelectedCurveX = rightSideCurve1;
				}
				break;


			case ELevelPath.Left:

				m_SelectedCurveX = leftSideCurve2;
				break;


			case ELevelPath.Right:

				m_SelectedCurveX = rightSideCurve2;
				break;
		}

		m_SelectedCurveY = descendCurve;
		m_SelectedCurveZ = approachCurve;
	}
}
