/*
 * Runs a pooled chasing enemy through a timed state machine. It enters from behind the player
 * along inspector curves, circles while a lane warning shows, then strikes in a straight line
 * toward the lane it locked onto at activation, and is removed on arrival. On game over it
 * switches to a leave state that drifts it forward instead. SetHeight picks the fixed height that
 * SetStartingPosition reads, and the manager place it holds is freed both at strike start and on
 * return.
 */
using UnityEngine;
using System.Collections.Generic;

public class Chaser : CirclingEnemy
{
	private static float CIRCLE_TIME_MIN = 3f;
	private static float CIRCLE_TIME_MAX = 4f;
	
	[SerializeField] private float enterDuration;
	[SerializeField] private float strikeDuration;

	[SerializeField] private AnimationCurve leftSideCurve;
	[SerializeField] private AnimationCurve rightSideCurve;

	[SerializeField] private AnimationCurve approachCurve1;
	[SerializeField] private AnimationCurve approachCurve2;
	[SerializeField] private AnimationCurve approachCurve3;

	[SerializeField] private LayerMask endPointLayer;

	/// <summary>
	/// Scratch list shared by all chasers, rebuilt in each SetCurves call.
	/// </summary>
	private static List<int> s_ValidApproachIndexes = new List<int>();
	
	private WarningFader m_LaneWarning;
	
	private float m_CircleDuration;
	private float m_StrikeDuration;

	private EState m_State;

	private EChaserHeight m_Height;
	private ELevelPath m_AttackLane;
	private Vector3 m_AttackTarget;
	
	private Vector3 m_CurrentPos;
	private Vector3 m_StartPos;
	private Vector3 m_EndPos;

	private float m_MoveTimer;
	private float m_MoveTime;

	/// <summary>
	/// Shared by all chasers, so two approach curves chosen one after another are never the same;
	/// Init resets it to -1, which leaves all three open.
	/// </summary>
	private static int s_LastApproachIndex;
	
	public EState State {
		get {
			return m_State;
		}
	}
	
	/// <summary>
	/// True when the lane locked at activation matches the player's current lane; always false in
	/// promo mode.
	/// </summary>
	public bool ValidTargetHit {
		get {
			if (Tuner.PromoMode) { return false; }
			return (m_AttackLane == Game.PlayerManager.Player.CurrentPath);
		}
	}

	public override void Init() {
		base.Init();
		
		m_AttackTarget = new Vector3();
		m_StartPos = new Vector3();
		m_EndPos = new Vector3();

		s_LastApproachIndex = -1;
	}
	
	protected override bool Update()
	{
		if (Game.IsGameOver()) {
			base.Update();
			// During game over, base.Update's result is ignored so the chaser keeps moving; unless
			// it auto-destroys, it is switched to Leave once.
			if (m_AutoDestroy == false && m_State != EState.Leave) {
				SwitchState(EState.Leave);
			}
		} else if (base.Update() == false) {
			return false;
		}
		UpdateMovement();

		return true;
	}

	public override void ReturnObject() {
		base.ReturnObject();
		
		Game.EnemyManager.FreeChaserPlace(m_ObjectPath, m_Height);
		Game.EnemyManager.RemoveActiveChaser(this);
		Game.PrefabChasers.ReturnChaser(gameObject);
	}
	
	public override void Activate() {
		gameObject.transform.rotation = Quaternion.identity;
	
		base.Activate();
		
		m_ShakeStrength = 0.4f;
		
		SetTargets();

		// Durations are divided by the speed percentage, and UpdateMovement also scales its timer
		// by it. For example, a circle time of 3.5 at percentage 2 becomes 1.75 timer units,
		// reached after about 0.875 seconds.
		m_CircleDuration = Random.Range(CIRCLE_TIME_MIN, CIRCLE_TIME_MAX);
		m_CircleDuration /= Game.SpeedManager.SpeedPercentage;
		
		m_StrikeDuration = strikeDuration / Game.SpeedManager.SpeedPercentage;

		SwitchState(EState.Enter);
	}

	private void SetTargets() {
		// The lane is locked here, so if the player changes lane afterwards ValidTargetHit becomes
		// false. Without a player, the target is the chaser's own position moved to z 10.
		if (Tuner.PromoMode || Game.PlayerManager.Player != null) {
			m_AttackTarget.y = 0.0f;

			ELevelPath attackLane;
			if (Tuner.PromoMode) {
				attackLane = (ELevelPath)Random.Range(0, 3);
			} else {
				attackLane = Game.PlayerManager.Player.CurrentPath;
			}
			m_AttackLane = attackLane;
			switch (attackLane) {
			case ELevelPath.Middle: m_AttackTarget.x = 0.0f; break;
			case ELevelPath.Left: m_AttackTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left); break;
			case ELevelPath.Right: m_AttackTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right); break;
			}
		} else {
			m_AttackTarget = m_MyTransform.position;
			m_AttackTarget.z = 10.0f;
		}
	}

	public void SetHeight(EChaserHeight height) {
		m_Height = height;
	}

	protected override void SetStartingPosition() {
		float x = 0.0f;
		
		float y = 0.0f;
		switch (m_Height) {
		case EChaserHeight.Top: y = 22.0f; break;
		case EChaserHeight.Middle: y = 17.5f; break;
		case EChaserHeight.Bottom: y = 13.0f; break;
		}

		// Starts 50 units behind the player in z, at one of three fixed heights, with no x offset.
		float z = -50.0f;

		if (Tuner.PromoMode) {
			m_MyTransform.position = Vector3.zero;
		} else {
			Transform playerTransform = Game.PlayerManager.Player.GetTransform();
			m_MyTransform.position = playerTransform.position;
		}
		
		Vector3 startingOffsetPos = new Vector3(x, y, z);
		m_MyTransform.position += startingOffsetPos;
	}

	protected override void SetCurves() {
		if (m_ObjectPath == ELevelPath.Right) {
			m_SelectedCurveX = rightSideCurve;
		} else {
			m_SelectedCurveX = leftSideCurve;
		}

		s_ValidApproachIndexes.Clear();
		// Excluding the last index leaves two candidates, or three after Init; for example, a last
		// index of 2 gives a choice between 1 and 3.
		if (s_LastApproachIndex != 1) { s_ValidApproachIndexes.Add(1); }
		if (s_LastApproachIndex != 2) { s_ValidApproachIndexes.Add(2); }
		if (s_LastApproachIndex != 3) { s_ValidApproachIndexes.Add(3); }

		int randomIndex = Random.Range(0, s_ValidApproachIndexes.Count);
		int approachIndex = s_ValidApproachIndexes[randomIndex];

		s_LastApproachIndex = approachIndex;

		switch (approachIndex) {
		case 1: m_SelectedCurveZ = approachCurve1; break;
		case 2: m_SelectedCurveZ = approachCurve2; break;
		case 3: m_SelectedCurveZ = approachCurve3; break;
		}
	}

	protected override void DestroyWithExplosion() {
		base.DestroyWithExplosion();
		
		Game.ParticleManager.PlayExplosionShip(gameObject);
		Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);

		if (m_LaneWarning != null && m_LaneWarning.gameObject.activeSelf) {
			m_LaneWarning.FadeOut();
		}
		
		SetRemove();
	}

	protected override void UpdateEvadeScore() {
		if (Tuner.PromoMode) { return; }

		// Scores only once, during Strike, when the chaser has dropped below y -4 and the player
		// object still exists.
		if (m_EvadeScore == 0 && (bool)Game.PlayerManager.Player && m_State == EState.Strike) {
			if (m_MyTransform.position.y < -4) {
				m_EvadeScore = Game.ScoreManager.AddScore(m_Type, EScoreType.Evade);
			}
		}
	}

	private void SwitchState(EState state) {
		switch (state) {
		case EState.Enter:
			m_MoveTime = enterDuration;
			Game.SoundManager.PlayChaserEnter();
			break;

		case EState.Circle:
			m_CurrentPos = m_MyTransform.localPosition;
			m_MoveTime = m_CircleDuration;
			
			// The warning outlasts the circling by a quarter of the strike time; for example,
			// circle 2 and strike 1 give 2.25.
			float warningTime = m_CircleDuration + (m_StrikeDuration / 4.0f);
			m_LaneWarning = Game.LaneWarningManager.ShowLaneWarning(m_AttackLane, warningTime);
			
			EnableCircling(m_MoveTime);
			break;

		case EState.Strike:
			m_StartPos = m_MyTransform.position;
			m_MoveTime = m_StrikeDuration;
			SetStrikeEndPos();

			// The place is released as the strike begins; ReturnObject releases it again later.
			Game.EnemyManager.FreeChaserPlace(m_ObjectPath, m_Height);
			break;
			
		case EState.Leave:
			if (m_LaneWarning != null) {
				m_LaneWarning.gameObject.SetActive(false);
			}
			break;
		}

		// Every state starts with a zeroed timer.
		m_MoveTimer = 0.0f;
		m_State = state;
	}

	/// <summary>
	/// Curve motion drives only the Enter state; the later states are positioned in UpdateMovement.
	/// </summary>
	protected override void UpdateCurves() {
		switch (m_State) {
		case EState.Enter: base.UpdateCurves(); break;
		}
	}

	private void UpdateMovement() {
		float speedPercentage = Game.SpeedManager.SpeedPercentage;
		m_MoveTimer += Time.deltaTime * speedPercentage;
		// The clamp is what lets the exact equality test below detect that the time is up.
		if (m_MoveTimer > m_MoveTime) {
			m_MoveTimer = m_MoveTime;
		}

		switch (m_State) {
		case EState.Circle:
			AddCircling();
			break;

		case EState.Strike:
			m_CurrentPos = Vector3.Lerp(m_StartPos, m_EndPos, m_MoveTimer / m_MoveTime);
			m_MyTransform.position = m_CurrentPos;
			break;

		case EState.Leave:
			// Leave has no timed exit here; it drifts forward from the last current position at 20
			// units per second, scaled by game speed.
			m_CurrentPos += (Vector3.forward * Time.deltaTime * speedPercentage * 20f);
			m_MyTransform.position = m_CurrentPos;
			break;
		}

		if (m_MoveTimer == m_MoveTime) {
			switch (m_State) {
			case EState.Enter:
				SwitchState(EState.Circle);
				break;
				
			case EState.Circle:
				// Circling ends only once the base class clears m_CirclingActive, even after the
				// circle time is up.
				if (m_CirclingActive == false) {
					SwitchState(EState.Strike);
				}
				break;

			case EState.Strike:
				SetRemove();
				break;
			}
		}
	}

	private void SetStrikeEndPos() {
		Vector3 origin = m_MyTransform.position;
		Vector3 direction = (m_AttackTarget - m_MyTransform.position).normalized;

		// Casts up to 2000 units toward the target against endPointLayer and takes the first hit
		// in the returned array; with no hit, m_EndPos keeps its previous value.
		RaycastHit[] hitArray = Physics.RaycastAll(origin, direction, 2000f, endPointLayer);
		if (hitArray != null && hitArray.Length > 0) {
			m_EndPos = hitArray[0].point;
		}
	}

	public override bool CanBeTargeted() {
		if (base.CanBeTargeted()) {
			switch (State) {
			case EState.Enter:
				// While entering, the chaser can only be targeted within 3 units outside the left
				// and right lane positions.
				if (m_MyTransform.position.x < Game.Level.GetLevelPathX(ELevelPath.Left) - 3.0f
				||	m_MyTransform.position.x > Game.Level.GetLevelPathX(ELevelPath.Right) + 3.0f) {
					return false;
				}
				return true;
				
			default: return true;
			}
		}
		
		return false;
	}

	public enum EState {
		Enter,
		Circle,
		Strike,
		Leave
	}
}
