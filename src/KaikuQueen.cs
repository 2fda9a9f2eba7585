/*
 * Animates a scripted flying creature through an intro and then recurring swoops across the open
 * field. Init parks it in WaitingFront. Once initialized and outside pause or promo mode, Update
 * registers it with the Kaiku manager, then updates animation speed, random intro noises, curve
 * position and state, in that order, each frame. The intro states are entered from outside through
 * SetIntroIdle and SetIntroSwoop. After the intro swoop it alternates between waiting and
 * swooping: each finished front swoop leads to WaitingBack and each back swoop to WaitingFront.
 */
using UnityEngine;

public class KaikuQueen : MonoBehaviour {

	private static float OPEN_FIELD_FRONT_SWOOP_SOUND_PAUSE;

	private static float OPEN_FIELD_BACK_SWOOP_SOUND_PAUSE;

	private static float ANIMATION_SPEED_INTRO_IDLE			= 1.0f;
	private static float ANIMATION_SPEED_INTRO_SWOOP			= 2.5f;
	private static float ANIMATION_SPEED_OPEN_FIELD_SWOOP	= 1.5f;

	private static float RANDOM_SOUND_TIME_MIN				= 4;
	private static float RANDOM_SOUND_TIME_MAX				= 16;

	private static float RANDOM_GOOSE_SOUND_TIME_MIN			= 1.5f;
	private static float RANDOM_GOOSE_SOUND_TIME_MAX			= 10;

	private static float OPEN_FIELD_SWOOP_TIME_MIN			= 15f;
	private static float OPEN_FIELD_SWOOP_TIME_MAX			= 50f;

//***************************************************

	[SerializeField] private AnimationCurve curveIntroSwoopY;
	[SerializeField] private AnimationCurve curveIntroSwoopZ;

	[SerializeField] private AnimationCurve curveOpenFieldFrontSwoopZ;
	[SerializeField] private AnimationCurve curveOpenFieldBackSwoopZ;
	[SerializeField] private AnimationCurve curveOpenFieldFrontSwoopY;
	[SerializeField] private AnimationCurve curveOpenFieldBackSwoopY;
	[SerializeField] private AnimationCurve curveOpenFieldSwoopLeft;
	[SerializeField] private AnimationCurve curveOpenFieldSwoopRight;

	[SerializeField] private float introSwoopTime;
	[SerializeField] private float openFieldSwoopTime;

	[SerializeField] private Vector3 introIdlePosition;

	private EKaikuQueenState m_State;

	private Transform m_MyTransform;

	/// <summary>
	/// Seconds into the current state's curves, reset by SwitchState so each swoop starts from the
	/// beginning of its curves.
	/// </summary>
	private float m_CurveTime;

	/// <summary>
	/// Seconds since the current state began, compared with introSwoopTime and openFieldSwoopTime.
	/// </summary>
	private float m_StateTimer;

	private Vector3 m_TempVector;

	/// <summary>
	/// Only the x components of the start and target vectors are used, holding the animation speed
	/// ramp.
	/// </summary>
	private Vector3 m_StartVector;

	private Vector3 m_TargetVector;

	private float m_VectorTimer;

	private float m_VectorTime;

	private float m_AnimationSpeed;

	private float m_RandomSoundTimer;
	private float m_IntroWarningTimer;
	/// <summary>
	/// Countdown to the next open-field swoop, decreased only while the level allows swoops.
	/// </summary>
	private float m_OpenFieldSwoopTimer;
	private float m_OpenFieldSwoopSoundTimer;

	/// <summary>
	/// One-shot flags: the intro scream, the intro text and the swoop noise each play at most once
	/// after the state that sets them is entered.
	/// </summary>
	private bool m_IntroSound;
	private bool m_IntroMessage;
	private bool m_SwoopSound;

	/// <summary>
	/// Set once the creature has registered itself with the Kaiku manager, so registration happens
	/// only once.
	/// </summary>
	private bool m_SetToManager;
	private bool m_Initialized;

//***************************************************

	public EKaikuQueenState State {
		get {
			return m_State;
		}
	}

	public float CurveTime {
		get {
			return m_CurveTime;
		}
	}

//***************************************************

	public void Init() {
		// Guarded so that repeated calls keep the current state; until the first call, Update does
		// nothing.
		if (m_Initialized == false) {
			m_MyTransform = gameObject.transform;

			m_TempVector = new Vector3();

			m_StartVector = new Vector3();
			m_TargetVector = new Vector3();

			SwitchState(EKaikuQueenState.WaitingFront);
			
			m_Initialized = true;
		}
	}

	void Update() {
		if (Game.Entering || Game.Exiting) { return; } // stops update overload
		if (m_Initialized == false) { return; }

		if (Tuner.PromoMode) { return; }

		// Registration waits until a Game instance exists, so it may happen several frames after
		// Init.
		if (m_SetToManager == false && Game.Instance != null) {
			Game.KaikuManager.KaikuQueen = this;
			
			m_SetToManager = true;
		}

		if (CanUpdate() == false) { return; }

		UpdateAnimationSpeed();
		
		// Random intro noises are held back while the level fades in.
		if (Game.Level.FadingIn == false) {
			UpdateRandomSound();
		}
		
		UpdateCurves();
		
		UpdateState();
	}

//***************************************************

	public void SetIntroIdle() {
		SwitchState(EKaikuQueenState.IntroHovering);
	}

	public void SetIntroSwoop() {
		SwitchState(EKaikuQueenState.IntroSwoop);
	}

	private void SetOpenFieldSwoopTime() {
		// The swoop delay is 15 to 50 seconds. The sound pause is chosen from m_State, which
		// SwitchState sets before calling here, so the new waiting side decides it.
		m_OpenFieldSwoopTimer = Random.Range(OPEN_FIELD_SWOOP_TIME_MIN, OPEN_FIELD_SWOOP_TIME_MAX);
		if (m_State == EKaikuQueenState.WaitingFront) {
			m_OpenFieldSwoopSoundTimer = OPEN_FIELD_FRONT_SWOOP_SOUND_PAUSE;
		} else if (m_State == EKaikuQueenState.WaitingBack) {
			m_OpenFieldSwoopSoundTimer = OPEN_FIELD_BACK_SWOOP_SOUND_PAUSE;
		}
		m_SwoopSound = true;
	}

	private void SetOpenFieldSwoop() {
		// Integer Random.Range excludes the upper bound, so swoopChoice is 2 or 3, giving the left
		// or right swoop for the side currently waiting; any state other than the two waiting
		// states falls back to WaitingFront.
		int swoopChoice = Random.Range(2, 4);
		EKaikuQueenState targetSwoopState = EKaikuQueenState.WaitingFront;
		
//**********************************************
		
		switch (swoopChoice) {
			case 1:
				switch (m_State) {
					case EKaikuQueenState.WaitingFront:
						targetSwoopState = EKaikuQueenState.OpenFieldFrontSwoopCenter;
						break;
						
					case EKaikuQueenState.WaitingBack:
						targetSwoopState = EKaikuQueenState.OpenFieldBackSwoopCenter;
						break;
				}
				break;
				
			case 2:
				switch (m_State) {
					case EKaikuQueenState.WaitingFront:
						targetSwoopState = EKaikuQueenState.OpenFieldFrontSwoopLeft;
						break;
					
					case EKaikuQueenState.WaitingBack:
						targetSwoopState = EKaikuQueenState.OpenFieldBackSwoopLeft;
						break;
				}
				break;
				
			case 3:
				switch (m_State) {
					case EKaikuQueenState.WaitingFront:
						targetSwoopState = EKaikuQueenState.OpenFieldFrontSwoopRight;
						break;
						
					case EKaikuQueenState.WaitingBack:
						targetSwoopState = EKaikuQueenState.OpenFieldBackSwoopRight;
						break;
				}
				break;
		}
		
		SwitchState(targetSwoopState);
	}

//***************************************************

	private void SwitchState(EKaikuQueenState state) {
		m_CurveTime = 0.0f;
		m_StateTimer = 0.0f;

		m_State = state;

		switch (state) {
		case EKaikuQueenState.IntroHovering:
			m_MyTransform.position = introIdlePosition;
			SetAnimationSpeed(ANIMATION_SPEED_INTRO_IDLE);
			
			if (Tuner.EnableKaikuEasterEgg) {
				m_RandomSoundTimer = Random.Range(RANDOM_GOOSE_SOUND_TIME_MIN, RANDOM_GOOSE_SOUND_TIME_MAX);
			} else {
				m_RandomSoundTimer = Random.Range(RANDOM_SOUND_TIME_MIN, RANDOM_SOUND_TIME_MAX);
			}
			
			m_IntroSound = true;
			
			m_IntroMessage = true;
			break;
			
		case EKaikuQueenState.IntroSwoop:
			Game.BlinkingText.HideText(TextData.GetText("TID_INTRO"));

			// The animation speed ramps from its current value to 2.5 across the three level intro
			// phases combined.
			float swoopingTime = Level.LEVEL_INTRO_TIME_SWOOPING
							+ Level.LEVEL_INTRO_TIME_BACK
							+ Level.LEVEL_INTRO_TIME_BACK_PAUSE;
			SetAnimationSpeedChange(ANIMATION_SPEED_INTRO_SWOOP, swoopingTime);
			
			// Screams only if the hover state's scream has not played yet and the fade is not
			// complete; once fully faded in, it plays the swoop sound instead.
			if (m_IntroSound && BlackScreenFaderPopUp.FullFadedIn == false) {
				Game.SoundManager.PlayKaikuIntroScream();
			} else if (BlackScreenFaderPopUp.FullFadedIn) {
				Game.SoundManager.PlayKaikuIntroSwoop();
			}
			break;
			
		case EKaikuQueenState.OpenFieldFrontSwoopCenter:
		case EKaikuQueenState.OpenFieldFrontSwoopLeft:
		case EKaikuQueenState.OpenFieldFrontSwoopRight:
		case EKaikuQueenState.OpenFieldBackSwoopCenter:
		case EKaikuQueenState.OpenFieldBackSwoopLeft:
		case EKaikuQueenState.OpenFieldBackSwoopRight:
			
			float yRotation = 0.0f;
			// Front swoops turn the creature 180 degrees about the y axis; back swoops use no
			// rotation.
			if (state == EKaikuQueenState.OpenFieldFrontSwoopCenter
			||	state == EKaikuQueenState.OpenFieldFrontSwoopLeft
			||	state == EKaikuQueenState.OpenFieldFrontSwoopRight) {
				yRotation = 180f;
			}
			m_MyTransform.rotation = Quaternion.Euler(0f, yRotation, 0f);

			SetAnimationSpeed(ANIMATION_SPEED_OPEN_FIELD_SWOOP);
			// Evaluates the curves at time zero without advancing them, so the creature jumps to
			// the swoop's start position in the same frame.
			UpdateCurves(false);
			
			SaveManager.ResetKaikuSwoopSessions();
			break;
			
		case EKaikuQueenState.WaitingFront:
		case EKaikuQueenState.WaitingBack:
			// Waiting parks the creature at y -5000, far below the playfield, until the next
			// swoop.
			m_TempVector = Vector3.zero;
			m_TempVector.y = -5000.0f;
			m_MyTransform.position = m_TempVector;

			SetOpenFieldSwoopTime();
			break;
		}
	}

//***************************************************

	private void UpdateState() {
		m_StateTimer += Time.deltaTime;

		switch (m_State) {
		case EKaikuQueenState.IntroHovering:
			if (m_IntroSound && BlackScreenFaderPopUp.QuarterFadedIn) {
				Game.SoundManager.PlayKaikuIntroScream();
				Game.CameraShake.SetIntroKaikuEnterShake();
				
				m_IntroSound = false;
			}
			
			if (m_IntroMessage && BlackScreenFaderPopUp.FullFadedIn) {
				Vector3 goosePos = gameObject.transform.position;
				Game.BlinkingText.ShowText(TextData.GetText("TID_INTRO"), goosePos);
				
				m_IntroMessage = false;
			}
			break;
			
		case EKaikuQueenState.IntroSwoop:
			if (m_StateTimer >= introSwoopTime) {
				SwitchState(EKaikuQueenState.WaitingFront);
			}
			break;
			
		case EKaikuQueenState.WaitingFront:
		case EKaikuQueenState.WaitingBack:
			// While KaikuSwoopSessions is above zero, no swoop is counted down; entering a swoop
			// state calls ResetKaikuSwoopSessions.
			if (SaveManager.KaikuSwoopSessions > 0) {
				return;
			}

			// The countdown runs only in normal play: not during the intro, game over, a level
			// change or the level end, and only with no tunnel active and no tunnel pieces left.
			if (Game.Intro == false && !Game.IsGameOver()
			&&	Game.Level.LevelChange == false && Game.Level.LevelEndReached == false
			&&	Game.TunnelSegments.Active == false && Game.TunnelSegments.ActiveTunnelPieceCount == 0) {
				m_OpenFieldSwoopTimer -= Time.deltaTime;
				if (m_OpenFieldSwoopTimer <= 0.0f) {
					float speedPercentage = Game.SpeedManager.SpeedPercentage;
					// Compares the tunnel main timer with five times the speed percentage. At 1.2,
					// for example, a swoop needs a timer of at least 6; otherwise it is retried
					// after 1 to 6 seconds.
					float timeUntilHardSpeedMode = 5 * speedPercentage;

					if (Game.TunnelSegments.MainTimer >= timeUntilHardSpeedMode) {
						SetOpenFieldSwoop();
					} else {
						m_OpenFieldSwoopTimer = Random.Range(1f, 6f);
					}
				}
			}
			break;
			
		case EKaikuQueenState.OpenFieldFrontSwoopCenter:
		case EKaikuQueenState.OpenFieldFrontSwoopLeft:
		case EKaikuQueenState.OpenFieldFrontSwoopRight:
		case EKaikuQueenState.OpenFieldBackSwoopCenter:
		case EKaikuQueenState.OpenFieldBackSwoopLeft:
		case EKaikuQueenState.OpenFieldBackSwoopRight:
			
			// The swoop noise is delayed by the pause set in SetOpenFieldSwoopTime when the
			// waiting state began.
			if (m_SwoopSound) {
				m_OpenFieldSwoopSoundTimer -= Time.deltaTime;
				
				if (m_OpenFieldSwoopSoundTimer <= 0.0f) {
					Game.SoundManager.PlayKaikuSwoopNoise();
					
					m_SwoopSound = false;
				}
			}

			// Level music resumes only if the game is still running, with no level change or level
			// end.
			if (m_StateTimer >= openFieldSwoopTime) {
				if (!Game.IsGameOver() && Game.Level.LevelChange == false && Game.Level.LevelEndReached == false) {
					Game.SoundManager.ResumeLevelMusic(true);
				}
				
				switch (m_State) {
				case EKaikuQueenState.OpenFieldFrontSwoopCenter:
				case EKaikuQueenState.OpenFieldFrontSwoopLeft:
				case EKaikuQueenState.OpenFieldFrontSwoopRight:
					SwitchState(EKaikuQueenState.WaitingBack);
					break;
					
				case EKaikuQueenState.OpenFieldBackSwoopCenter:
				case EKaikuQueenState.OpenFieldBackSwoopLeft:
				case EKaikuQueenState.OpenFieldBackSwoopRight:
					SwitchState(EKaikuQueenState.WaitingFront);
					break;
				}
			}
			break;
		}
	}

	private void UpdateCurves() {
		UpdateCurves(true);
	}
	private void UpdateCurves(bool advance) {
		// Only the axes the current state's curves set are changed: the intro swoop keeps x, the
		// center swoops force x to 0, and the waiting states leave the parked position untouched.
		if (advance) {m_CurveTime += Time.deltaTime;}

		Vector3 pos = m_MyTransform.position;
	
		switch (m_State) {
		case EKaikuQueenState.IntroSwoop:
			pos.y = curveIntroSwoopY.Evaluate(m_CurveTime);
			pos.z = curveIntroSwoopZ.Evaluate(m_CurveTime);
			break;

		case EKaikuQueenState.OpenFieldFrontSwoopCenter:
		case EKaikuQueenState.OpenFieldFrontSwoopLeft:
		case EKaikuQueenState.OpenFieldFrontSwoopRight:
			
			pos.y = curveOpenFieldFrontSwoopY.Evaluate(m_CurveTime);
			pos.z = curveOpenFieldFrontSwoopZ.Evaluate(m_CurveTime);
			if (m_State == EKaikuQueenState.OpenFieldFrontSwoopLeft) {
				pos.x = curveOpenFieldSwoopLeft.Evaluate(m_CurveTime);
			} else if (m_State == EKaikuQueenState.OpenFieldFrontSwoopRight) {
				pos.x = curveOpenFieldSwoopRight.Evaluate(m_CurveTime);
			} else {
				pos.x = 0f;
			}
			break;
			
		case EKaikuQueenState.OpenFieldBackSwoopCenter:
		case EKaikuQueenState.OpenFieldBackSwoopLeft:
		case EKaikuQueenState.OpenFieldBackSwoopRight:
			
			pos.y = curveOpenFieldBackSwoopY.Evaluate(m_CurveTime);
			pos.z = curveOpenFieldBackSwoopZ.Evaluate(m_CurveTime);
			if (m_State == EKaikuQueenState.OpenFieldBackSwoopLeft) {
				pos.x = curveOpenFieldSwoopLeft.Evaluate(m_CurveTime);
			} else if (m_State == EKaikuQueenState.OpenFieldBackSwoopRight) {
				pos.x = curveOpenFieldSwoopRight.Evaluate(m_CurveTime);
			} else {
				pos.x = 0f;
			}
			break;
		}
		
		m_MyTransform.position = pos;
	}

//***************************************************

	private void SetAnimationSpeed(float speed) {
		m_AnimationSpeed = speed;
		
		// Applies the speed to every state of the legacy Animation component and stores it as the
		// starting point for the next ramp.
		foreach (AnimationState state in animation) {
			state.speed = speed;
		}
	}

	private void SetAnimationSpeedChange(float targetSpeed, float duration) {
		// Only records the ramp; UpdateAnimationSpeed applies it each frame during IntroSwoop.
		m_StartVector.x = m_AnimationSpeed;
		m_TargetVector.x = targetSpeed;
		m_VectorTime = duration;
		m_VectorTimer = 0.0f;
	}

	private void UpdateAnimationSpeed() {
		switch (m_State) {
		case EKaikuQueenState.IntroSwoop:
			// The positive-duration check avoids a division by zero, and the timer is clamped so
			// the ramp ends exactly at the target. For example, ramping from 1.0 to 2.5, the
			// halfway point gives 1.75.
			if (m_VectorTime > 0.0f && m_VectorTimer < m_VectorTime) {
				m_VectorTimer += Time.deltaTime;
				if (m_VectorTimer > m_VectorTime) {
					m_VectorTimer = m_VectorTime;
				}
				
				float percent = m_VectorTimer / m_VectorTime;
				Vector3 animationVector = Vector3.Lerp(m_StartVector, m_TargetVector, percent);
				float animationSpeed = animationVector.x;
				
				SetAnimationSpeed(animationSpeed);
			}
			break;
		}
	}

//***************************************************

	private void UpdateRandomSound() {
		// Random noises play only while hovering in the intro and are rescheduled after each one:
		// 1.5 to 10 seconds with the easter egg enabled, 4 to 16 seconds otherwise.
		switch (m_State) {
		case EKaikuQueenState.IntroHovering:
			m_RandomSoundTimer -= Time.deltaTime;
			if (m_RandomSoundTimer <= 0.0f) {
				Game.SoundManager.PlayKaikuIntroNoise();
				
				if (Tuner.EnableKaikuEasterEgg) {
					m_RandomSoundTimer = Random.Range(RANDOM_GOOSE_SOUND_TIME_MIN, RANDOM_GOOSE_SOUND_TIME_MAX);
				} else {
					m_RandomSoundTimer = Random.Range(RANDOM_SOUND_TIME_MIN, RANDOM_SOUND_TIME_MAX);
				}
			}
			break;
		}
	}

//***************************************************

	private bool CanUpdate() {
		// While paused, all timers stand still, because Update returns before any of them advance.
		if (Game.Paused) {
			return false;
		} else if (gameObject == null) {
			return false;
		}
		
		return true;
	}

}
