/*
 * Drives a pooled car obstacle along inspector curves. SetStartingPosition shifts it sideways onto
 * a lane, SetCurves picks the curves to follow, and UpdateCurves moves it along them at game speed
 * while turning it toward its motion. Update adds a single pass-by sound and flags the car for
 * removal once it is far behind. ReturnObject unregisters the car and hands it back to the car
 * pool by its difficulty.
 */
using UnityEngine;

public class Car : ObstacleScript
{
	private static float ROTATION_TURN_RATE = 20f;
	private static float PASSING_SOUND_DISTANCE = 70f;

	[SerializeField] private AnimationCurve leftSideCurve1;
	[SerializeField] private AnimationCurve leftSideCurve2;
	[SerializeField] private AnimationCurve rightSideCurve1;
	[SerializeField] private AnimationCurve rightSideCurve2;
	[SerializeField] private AnimationCurve riseCurve;
	[SerializeField] private AnimationCurve approachCurve;

	/// <summary>
	/// Set in Activate and cleared when the sound plays, when the player dies, or once the car is
	/// within a third of PASSING_SOUND_DISTANCE, so the sound fires at most once per activation.
	/// </summary>
	private bool m_PassBySound;

	protected override bool Update()
	{
		if (base.Update() == false) {
			return false;
		}

		PlayerScript player = Game.PlayerManager.Player;
		if (player != null && m_PassBySound) {
			if (Game.PlayerManager.PlayerKilled) {
				m_PassBySound = false;
			} else if (m_MyTransform.position.z <= PASSING_SOUND_DISTANCE / 3.0f) {
				m_PassBySound = false;
			}

			if (m_PassBySound) {
				bool playSound = false;
				if (m_MyTransform.position.z <= PASSING_SOUND_DISTANCE) {
					if (Game.PlayerManager.Player.IsNextToPlayer(this)) {
						playSound = true;
					}
				}

				if (playSound) {
					float speedPercentage = Game.SpeedManager.SpeedPercentage;
					Game.SoundManager.PlayCarPassing(speedPercentage);
					m_PassBySound = false;
				}
			}
		}
		
		// At z -250 or less the car is flagged for removal.
		if (m_MyTransform.position.z <= -250.0f) {
			SetRemove();
		}

		return true;
	}

	public override void ReturnObject() {
		base.ReturnObject();

		Game.EnemyManager.RemoveActiveCar(this);
		Game.PrefabCars.ReturnCar(gameObject, difficulty);
	}

	public override void Activate() {
		base.Activate();
		
		m_ShakeStrength = 0.6f;

		m_PassBySound = true;
	}

	protected override void UpdateCurves(bool advance) {
		if (advance == false) {
			base.UpdateCurves(advance);
			return;
		}

		float speedPercentage = Game.SpeedManager.SpeedPercentage;
		// Curve time advances by time scaled with game speed, so at a speed percentage of 0.5 the
		// car covers its curves half as fast.
		m_CurveTime += Time.deltaTime * speedPercentage;
		
		Vector3 newPos = m_MyTransform.localPosition;
		// A null curve leaves that axis as it is, which is how cars outside the middle layer keep
		// their y.
		if (m_SelectedCurveX != null) {newPos.x = m_SelectedCurveX.Evaluate(m_CurveTime);}
		if (m_SelectedCurveY != null) {newPos.y = m_SelectedCurveY.Evaluate(m_CurveTime);}
		if (m_SelectedCurveZ != null) {newPos.z = m_SelectedCurveZ.Evaluate(m_CurveTime);}

		// The delta must be taken before localPosition is overwritten, or it would always be zero;
		// RotateTowards limits the turn toward it to ROTATION_TURN_RATE radians per second.
		Vector3 delta = newPos - m_MyTransform.localPosition;
		float deltaAngle = ROTATION_TURN_RATE * Time.deltaTime;
		Vector3 forward = Vector3.RotateTowards(m_MyTransform.forward, delta, deltaAngle, 0);
		m_MyTransform.rotation = Quaternion.LookRotation(forward);
		
		m_MyTransform.localPosition = newPos;
	}

	protected override void DestroyWithExplosion() {
		base.DestroyWithExplosion();
		
		Game.ParticleManager.PlayExplosionShip(gameObject);
		Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);

		SetRemove();
	}

	protected override void SetStartingPosition() {
		float x = 0.0f;
		switch (m_ObjectDepth) {
		case ELevelDepth.MiddleLayer:
			
			switch (m_ObjectPath) {
			case ELevelPath.Left: x = Game.Level.GetLevelPathX(ELevelPath.Left); break;
			case ELevelPath.Right: x = Game.Level.GetLevelPathX(ELevelPath.Right); break;
			}
			
			break;
		}
		
		float y = 0.0f;
		
		Vector3 startingOffsetPos = new Vector3(x, y, 0.0f);
		m_MyTransform.position += startingOffsetPos;
	}

	protected override void SetCurves() {
		m_SelectedCurveX = null;
		m_SelectedCurveY = null;

		switch (m_ObjectDepth) {
		case ELevelDepth.MiddleLayer:
			switch (m_ObjectPath) {
			case ELevelPath.Middle:
				// Integer Random.Range excludes the upper bound, so this is an even choice between
				// 1 and 2.
				if (Random.Range(1, 3) == 1) {
					m_SelectedCurveX = leftSideCurve1;
				} else {
					m_SelectedCurveX = rightSideCurve1;
				}
				break;
					
			case ELevelPath.Left: m_SelectedCurveX = leftSideCurve2; break;
			case ELevelPath.Right: m_SelectedCurveX = rightSideCurve2; break;
			}
			break;
		}

		switch (m_ObjectDepth) {
		case ELevelDepth.MiddleLayer:
			m_SelectedCurveY = riseCurve;
			break;
		}

		m_SelectedCurveZ = approachCurve;
	}
}
