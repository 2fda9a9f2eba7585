/*
 * Runs the level flow of a tunnel run as a per-frame state machine. Activate() must come first:
 * Init() runs once per object, Reset() clears the run, and m_Start is then consumed by the next
 * Update() once the black fader is initialized and a player exists. The boolean flags act as
 * states, and Update() checks them in a fixed else-if order, so the first flag set wins each
 * frame. Each level goes through start reached, title, start, travel until the cumulative distance
 * target, end, and reward. Virtual hooks with empty bodies (speed, dust mode, phase, encounter)
 * are left for subclasses. Promo mode takes a separate branch that only cycles random levels,
 * colors and music.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Level : MonoBehaviour {

	/// <summary>
	/// Seconds to wait after the start before the fade-in is requested; Reset() loads it into
	/// m_PauseTimer.
	/// </summary>
	private static float FADE_IN_PAUSE_TIME = 0.5f;
	/// <summary>
	/// Pause after the intro ends, loaded into m_PauseTimer when the intro reaches its Normal state
	/// and no tutorial is due.
	/// </summary>
	private static float LEVEL_START_PAUSE_TIME = 0.5f;

	/// <summary>
	/// The intro timings chain together: the swoop lasts 0.5 s, then the Back state counts down
	/// from 1.0 + 0.5 = 1.5 s. The background is removed once that timer is at or below 1.5, so it
	/// happens on the first counting frame. The break speed is applied once 0.5 s remain, which is
	/// after the 1.0 s pan back.
	/// </summary>
	public static float LEVEL_INTRO_TIME_SWOOPING = 0.5f;
	public static float LEVEL_INTRO_TIME_BACK = 1.0f;
	public static float LEVEL_INTRO_TIME_BACK_PAUSE = 0.5f;
	public static float LEVEL_INTRO_TIME_BACKGROUND_REMOVE = 1.5f;
	protected static float LEVEL_INTRO_TIME_NORMAL = 1.0f;

	public static float LEVEL_TUTORIAL_BREAK_TIME = 1.8f;

	/// <summary>
	/// Also used by SetColors() as the color blend duration between a level and the next.
	/// </summary>
	protected static float LEVEL_SPEED_CHANGE_TIME = 1.0f;
	protected static float PROMO_SPEED_CHANGE_TIME = 1.0f;
	protected static float LEVEL_END_BREAK_TIME = 1.0f;
	/// <summary>
	/// Bounds of the random gray value rolled per color during a warp. 245 is also the lower bound
	/// of the explosion flash range.
	/// </summary>
	private const float WARP_COLOR_MIN = 50.0f;
	private const float WARP_COLOR_MAX = 245.0f;
	/// <summary>
	/// Seconds between warp color re-rolls in UpdateWarpColors().
	/// </summary>
	private static float WARP_COLOR_TIME = 0.15f;

	/// <summary>
	/// Inclusive promo level range; callers pass MAX + 1 because the integer Random.Range excludes
	/// its upper bound.
	/// </summary>
	protected static int PROMO_LEVEL_MIN = 1;
	protected static int PROMO_LEVEL_MAX = 14;

	//LEVEL SPEED
	protected ELevelSpeedType m_LevelSpeedType;

	//LEVEL PATH X
	private float[] m_LevelPathX;

    //LEVEL DUST MODE
	protected ELevelDustMode m_DustMode;

	//TIMER AND PAUSES
	private float m_PauseTimer;

	//COLORS
	private Color m_BackgroundColor;
	private Color m_ForegroundColor;
	private Color m_StructureColor;
	private Color m_EffectColor;

	/// <summary>
	/// Raw color values that ColorUtils converts into Colors. Current is interpolated from From to
	/// To by m_ColorTimer / m_ColorTime.
	/// </summary>
	private Vector3 m_BackgroundColorCurrent;
	private Vector3 m_BackgroundColorFrom;
	private Vector3 m_BackgroundColorTo;
	private Vector3 m_ForegroundColorCurrent;
	private Vector3 m_ForegroundColorFrom;
	private Vector3 m_ForegroundColorTo;
	private Vector3 m_StructureColorCurrent;
	private Vector3 m_StructureColorFrom;
	private Vector3 m_StructureColorTo;
	private Vector3 m_EffectColorCurrent;
	private Vector3 m_EffectColorFrom;
	private Vector3 m_EffectColorTo;
	/// <summary>
	/// Scratch vector reused for each random gray value during a warp.
	/// </summary>
	private Vector3 m_WarpColor;

	private bool m_GradientEnabled;

	/// <summary>
	/// Color blend progress; the lerp fraction is m_ColorTimer / m_ColorTime, clamped at 1 by
	/// capping the timer.
	/// </summary>
	private float m_ColorTimer;
	private float m_ColorTime;
	private float m_WarpColorTimer;

	//STATES
	protected bool m_Active;
	/// <summary>
	/// State flags checked in Update()'s else-if chain; several of them also feed LevelChange and
	/// CanIncreaseDistance().
	/// </summary>
	protected bool m_FadeInPause;
	protected bool m_FadingIn;
	protected bool m_LevelStartPause;
	protected bool m_IntroLevelStart;
	protected bool m_LevelStartReached;
	protected bool m_LevelTitle;
	protected bool m_LevelStart;
	protected bool m_LevelEndReached;
	protected bool m_LevelEnd;
	protected bool m_LevelReward;
	protected bool m_ExtremeSpeed;

	//SPEED TIMER
	protected float m_LevelSpeedTimer;
	/// <summary>
	/// m_LevelSpeedTimer is reset to zero when a level title appears; LevelSpeedTimerActive
	/// compares it with m_LevelSpeedTime.
	/// </summary>
	protected float m_LevelSpeedTime;
	protected bool m_LevelSpeedChanging;

	//SPEED BOOST
	protected bool m_LevelStartBoost;
	protected bool m_TravelBoost;
	protected bool m_CheatBoost;
	/// <summary>
	/// Rounded distance at which a travel boost ends, unless the cheat boost is also on.
	/// </summary>
	protected int m_TravelBoostDistance;

	//LEVEL
	protected int m_PreviousLevel;
	protected int m_CurrentLevel;
	/// <summary>
	/// Pending warp target, or -1 when no warp is pending; Reset() and the level start step set it
	/// back to -1.
	/// </summary>
	protected int m_WarpLevel;

	//TRAVEL DISTANCE
	protected int m_DistanceRounded;
	/// <summary>
	/// m_DistanceValue accumulates over the whole run and is never reset between levels.
	/// m_DistanceTarget is therefore cumulative too, covering levels 1 through the current one.
	/// </summary>
	protected float m_DistanceValue;
	/// <summary>
	/// Holds the previous target each time CalculateSpeed(true) rebuilds the target; the debug
	/// level log writes it out.
	/// </summary>
	private float m_DistancePrevious;
	protected float m_DistanceTarget;
	private float m_DistanceIncrease;
	private float m_LevelTimer;

	/// <summary>
	/// Set by Activate() and consumed by the first Update() that can start the level.
	/// </summary>
	private bool m_Start;
	/// <summary>
	/// Guards Init() so the lane table, the promo color pool and the reward lookup happen only once
	/// per object.
	/// </summary>
	private bool m_Init = true;

	protected bool m_TutorialStart;
	private LevelEndReward m_LevelRewardScript;

	private string m_LevelTitleText;

	/// <summary>
	/// Valid only after Init() has built the table.
	/// </summary>
	public float GetLevelPathX(ELevelPath path) {
		return m_LevelPathX[(int)path];
	}

	public int CurrentLevel { get { return m_CurrentLevel; } }
	public bool GradientEnabled { get { return m_GradientEnabled; } }
	public bool Active { get { return m_Active; } set { m_Active = value; } }
	public bool FadingIn { get { return m_FadingIn; } }
	public bool IntroPhase { get { return m_IntroPhase; } }

	public bool LevelReward { get { return m_LevelReward; } }

	/// <summary>
	/// True during any transition, or once the distance target has been reached but the end phase
	/// has not started yet.
	/// </summary>
	public bool LevelChanging { get { return LevelChange || LevelEndReached; } }

	/// <summary>
	/// Update() checks this before advancing travel distance. An open warp or resurrect popup, an
	/// inactive level, or any transition flag all count as changing.
	/// </summary>
	public bool LevelChange {
		get {
			if (Game.PopUpManager.Visible(EPopupType.LevelWarp)) {
				return true;
			}

			if (Game.PopUpManager.Visible(EPopupType.Resurrect)) {
				return true;
			}

			return !m_Active ||
				m_Start ||
				m_FadingIn ||
				m_FadeInPause ||
				m_LevelStartReached ||
				m_LevelReward ||
				m_LevelSpeedChanging ||
				m_LevelTitle ||
				m_LevelStart ||
				m_LevelEnd;
		}
	}

	public bool LevelEndReached { get { return m_LevelEndReached; } }

	//AI:クイーン用に「近いか」のチェック
	public bool NearLevelEnd {
		get {	
			// For example, with a target of 3000 this turns true from 2900 on; CloseToLevelMark()
			// uses a 50 unit margin instead.
			return (m_DistanceValue >= (m_DistanceTarget - 100.0f));
		}
	}

	//AI:クイーン用に現在の距離をが取得！
	public float DistanceValue { get {	return (m_DistanceValue); } }

	public float DistanceTarget { get { return (m_DistanceTarget); } }

	public void NormalDust() {
		SwitchDustMode(ELevelDustMode.Normal);
	}

	public void BlackWarpDust() {
		SwitchDustMode(ELevelDustMode.BlackWarp);
	}

	public void GameOverDust() {
		SwitchDustMode(ELevelDustMode.GameOver);
	}

	public Color BackgroundColor { get { return m_BackgroundColor; } }
	public Color ForegroundColor { get { return m_ForegroundColor; } }
	public Color StructureColor { get { return m_StructureColor; } }
	public Color EffectColor { get { return m_EffectColor; } }

	public Vector3 ForegroundColorCurrent { get { return m_ForegroundColorCurrent; } }

	public bool TravelBoost { get { return m_TravelBoost; } }
	public int TraveledDistance { get { return m_DistanceRounded; } }
	public float CurrentDistance { get { return m_DistanceValue; } }

	public ELevelSpeedType LevelSpeedType { get { return m_LevelSpeedType; } }
	/// <summary>
	/// True only while a speed change is flagged and its timer has not reached the set duration.
	/// </summary>
	public bool LevelSpeedTimerActive { get { return m_LevelSpeedChanging && (m_LevelSpeedTimer < m_LevelSpeedTime); } }

    protected virtual void Start() {
    }

	/// <summary>
	/// Init() must precede Reset(), because in promo mode Reset() calls SetPromoColors(), which
	/// uses the index pool that Init() creates.
	/// </summary>
	public virtual void Activate() {
		Init();
		Reset();
		m_Start = true;
	}

	/// <summary>
	/// Promo mode never fetches the level reward script, so m_LevelRewardScript stays unset there.
	/// Update()'s promo branch returns before any code that uses it.
	/// </summary>
	public void Init() {
		if (m_Init) {
			m_LevelPathX = new float[(int)ELevelPath.Count];
			m_LevelPathX[(int)ELevelPath.Left] = -9.95f;
			m_LevelPathX[(int)ELevelPath.Middle] = 0.0f;
			m_LevelPathX[(int)ELevelPath.Right] = 9.95f;

			if (Tuner.PromoMode) {
				m_ColorIndexes = new List<int>();
				m_ColorIndex = -1;
			}
			else {
				m_LevelRewardScript = Game.PrefabPickups.GetLevelReward();
			}

			m_WarpColor = new Vector3();
			m_Init = false;
		}
	}

	/// <summary>
	/// Returns every counter and state flag to the start of a run and restores the default level
	/// speed; the warp and resurrect selection flags are not touched here.
	/// </summary>
	private void Reset() {
		// default level
		m_PreviousLevel = 0;
		m_CurrentLevel = 0;
		m_WarpLevel = -1;

		// default travel distance
		m_DistanceValue = 0;
		m_DistanceRounded = 0;

		m_DistancePrevious = 0.0f;
		m_DistanceTarget = 0;
		m_DistanceIncrease = 0;

		m_LevelTimer = 0.0f;

		Game.SpeedManager.SetDefaultLevelSpeed();

		m_GradientEnabled = true;

		m_Active = false;
		m_FadeInPause = false;
		m_FadingIn = false;

		m_LevelStartPause = false;
		m_IntroLevelStart = false;

		m_LevelStartReached = false;
		m_LevelEndReached = false;
		m_LevelTitle = false;
		m_LevelStart = false;
		m_LevelEnd = false;
		m_LevelReward = false;
		m_IntroPhase = false;
		m_ExtremeSpeed = false;
		m_IntroState = EIntroState.Invalid;

		// The first countdown after Activate() is the fade-in pause.
		m_PauseTimer = FADE_IN_PAUSE_TIME;

		if (Tuner.PromoMode) {
			m_PromoMusicTimer = Tuner.PromoMusicTime;
			SetPromoColors();

			//プロモではHUDを非表示
			Game.PlayerManager.ShowHud(false, true);
		}
	}

	/// <summary>
	/// Returns false when CanUpdate() blocks the frame or the tutorial is active, and true
	/// otherwise.
	/// </summary>
	protected virtual bool Update() {

		if (!CanUpdate()) {
			return false;
		}

		//プロモでは色と音楽だけ設定
		if (Tuner.PromoMode) {
			// Promo start: picks a random level, then waits out the fade-in pause before starting
			// the fade and music.
			if (m_Start && BlackScreenFaderPopUp.Initialized) {
				m_CurrentLevel = 0;
				ChangePromoLevel();
				m_Start = false;
				m_Active = true;
				m_FadeInPause = true;
			}
			else if (m_Active) {
				if (m_FadeInPause) {
					m_PauseTimer -= Time.deltaTime;
					if (m_PauseTimer <= 0.0f) {
						// When background objects are enabled, the fade waits until they report
						// available, so the pause can run past zero.
						if (!Tuner.EnableBackgroundObjects || (Tuner.EnableBackgroundObjects && Game.PrefabBackgroundObjects.IsAvailable())) {
							BlackScreenFaderPopUp.CreditsFadeOutDuration();
							BlackScreenFaderPopUp.CreateFade(EFade.In);
							Game.SoundManager.PlayEndlessPromoMusic();
							Game.BackgroundEffect.Active = true;
							m_FadeInPause = false;
							m_FadingIn = true;
						}
					}
				}
				else if (m_FadingIn) {
					UpdatePromoColors(false);
					if (!BlackScreenFaderPopUp.IsFading) {
						m_FadingIn = false;
					}
				}
				else {
					// After the fade, colors keep cycling, and every PromoMusicTime seconds the
					// music restarts and a new random level is chosen.
					UpdatePromoColors(false);
					m_PromoMusicTimer -= Time.deltaTime;
					if (m_PromoMusicTimer <= 0.0f) {
						m_PromoMusicTimer = Tuner.PromoMusicTime;
						Game.SoundManager.PlayEndlessPromoMusic();
						ChangePromoLevel();
					}
				}
			}
			return true;
		}

		// Colors and overdrive dust are updated on every allowed frame, before and regardless of
		// the state checks below.
		UpdateColors(false);
		UpdateOverdrive();

		if (m_Start && BlackScreenFaderPopUp.Initialized && (Game.PlayerManager.Player != null)) {
			// Level 1 is set only to compute its speed and first distance section. The level goes
			// back to 0 afterwards so the start-reached step's increment lands on 1.
			m_CurrentLevel = 1;
			SetLevelValues();
			CalculateSpeed();

			if (!Game.Intro && SaveManager.IsTutorial()) {
				Game.SpeedManager.SetTutorialSpeed();
			}
			m_CurrentLevel = 0;

			if (Game.Intro) {
				Game.SpeedManager.SetIntroSpeed();
				m_IntroState = EIntroState.Chasing;

				m_IntroPhase = true;
				m_IntroTimer = 0.0f;

				// The reward object is hidden for the intro; the intro's Normal state turns it
				// back on.
				m_LevelRewardScript.gameObject.SetActive(false);
				Game.PrefabKaiku.GetQueen().SetIntroIdle();
			}

			BlackScreenFaderPopUp.SceneLoadFadeDuration();
			m_Start = false;
			m_Active = true;
			m_FadeInPause = true;
		}
		else if (m_Active) {
			// Re-shows the current level title whenever the text stripe is ready with the same
			// text.
			if (TextStripe.IsStripeReadyWithText(m_LevelTitleText)) {
				TextStripe.ShowStripeWithText(m_LevelTitleText);
			}

			if (m_FadeInPause) {
				m_PauseTimer -= Time.deltaTime;
				if (m_PauseTimer <= 0.0f) {
					if (!Tuner.EnableBackgroundObjects || (Tuner.EnableBackgroundObjects && Game.PrefabBackgroundObjects.IsAvailable())) {
						BlackScreenFaderPopUp.CreateFade(EFade.In);

						if (Game.Intro) {
							Game.SoundManager.PlayMusicIntro();
							m_IntroLevelStart = true;
						}

						m_FadeInPause = false;
						m_FadingIn = true;
					}
				}
			}
			else {
				if (m_FadingIn) {
					if (!BlackScreenFaderPopUp.IsFading) {
						m_FadingIn = false;
						// The intro and the tutorial take over the start themselves, so only a
						// plain run goes straight to start reached; with level 0 this may open the
						// warp popup first.
						if (!Game.Intro && !m_IntroLevelStart) {
							if (SaveManager.IsTutorial()) {
								ActivateTutorial();
							}
							else {
								SetLevelStartReached();	
							}
						}
					}
				}
			}

			// During the intro only the intro machine and the warp popup timer run; the level
			// chain below is skipped.
			if (m_IntroPhase) {
				UpdateIntro();

				if (m_LevelWarpSelection) {
					m_LevelStartPause = false;
					m_LevelWarpSelecTimer -= Time.deltaTime;
					if (m_LevelWarpSelecTimer <= 0.0f) {
						HideLevelWarpSelection(false);
					}
				}

				return true;
			}

			if (Game.Tutorial.Active) {
				return false;
			}

			// Only the first matching branch runs each frame. Priority goes: warp popup, resurrect
			// popup, start pause, start reached, title, start, end, then travel.
			if (m_LevelWarpSelection) {
				m_LevelStartPause = false;
				m_LevelWarpSelecTimer -= Time.deltaTime;
				if (m_LevelWarpSelecTimer <= 0.0f) {
					HideLevelWarpSelection(false);
				}
			}
			else if (m_ResurrectSelection) {
				// When the resurrect timer expires, HideResurrectSelection(false) ends the game.
				m_ResurrectSelecTimer -= Time.deltaTime;

				if (m_ResurrectSelecTimer <= 0.0f) {
					HideResurrectSelection(false);
				}
			}
			else if (m_LevelStartPause) {
				m_PauseTimer -= Time.deltaTime;
				if (m_PauseTimer <= 0.0f) {
					m_LevelStartPause = false;	
				}
			}
			else if (m_LevelStartReached) {

				// Waits until the reward HUD is gone. A pending warp overrides the usual
				// increment, so a warp from level 2 to 5 starts level 5 directly.
				if (!Game.HudLevelReward.gameObject.activeSelf) {
					m_CurrentLevel++;
					if (m_WarpLevel != -1) {
						m_CurrentLevel = m_WarpLevel;
					}

					m_LevelTitleText = TextData.GetText("TID_STAGE_LEVEL");
					m_LevelTitleText = TextUtils.SetParameter(m_LevelTitleText, m_CurrentLevel.ToString());
					TextStripe.FadeInText(m_LevelTitleText, ETextStripeColor.Black, TextColor.White, 1, ETextStripePosition.Center, ETextStripeSize.Big, EStripeIcon.None, false, false);

					m_LevelSpeedTimer = 0.0f;
					m_LevelStartReached = false;
					m_LevelTitle = true;

					LevelTitleShown();

					// Sets the colors to blend from the new level toward the next one and advances
					// the enemy set.
					SetLevelValues();
					Game.EnemyManager.NextLevel();
					Game.BackgroundEffect.Hide = false;
				}
			}
			else if (m_LevelTitle) {
				// The title step ends once the stripe starts fading out, and the start step
				// follows on the next frame.
				if (TextStripe.IsFadingOutText(m_LevelTitleText)) {
					m_LevelTitle = false;
					m_LevelStart = true;
				}
			}
			else if (m_LevelStart) {
				// Warped levels skip this, since SetWarp() already computed the target. Level 1
				// was computed at the run start, so only later levels recompute speed and target
				// here.
				if (m_WarpLevel == -1) {
					if (m_CurrentLevel > 1) {
						CalculateSpeed();
					}

					if (m_CurrentLevel > SaveManager.BestStage) {
						SaveManager.BestStage = m_CurrentLevel;
						SaveManager.SaveBestStage();
					}
				}

				m_WarpLevel = -1;

				// Debug timing restarts at one frame's delta for the new level.
				if (Tuner.DebugLevelTime) {
					m_LevelTimer = 0.0f;
					m_LevelTimer += Time.deltaTime;
				}

				// Level 1 stays in the first pocket; each later level moves on and lets the
				// subclass switch its phase.
				if (m_CurrentLevel > 1) {
					PocketData.Instance.MoveToNextPocket();
					SwitchPhase();
				}

				m_LevelStart = false;
			}
			else if (m_LevelEnd) {
				// Waits for the reward sequence to finish. Setting m_LevelReward then blocks
				// travel, because it also makes LevelChange true.
				if (!m_LevelRewardScript.Active) {
					Game.SceneCameraScript.ResetPanning();

					m_LevelEnd = false;
					m_LevelReward = true;
				}
			}
			else if (!Game.PlayerManager.PlayerKilled && !m_LevelWarpSelection && !m_LevelReward && !LevelChange) {
				if (Tuner.DebugLevelTime) {
					m_LevelTimer += Time.deltaTime;
				}

				UpdateTravelDistance();

				if (m_LevelEndReached) {
					// CanChangeLevel() is a subclass hook that can hold the level end; the base
					// version always allows it.
					if (CanChangeLevel()) {
						SetNormalSpeed();
						Game.ScoreManager.AddScore(Tuner.ScoreFinishLevel);

						m_IntroLevelStart = false;
						m_LevelEndReached = false;
						SetLevelEndPhase();
					}
				}
				else if (!m_TravelBoost && (m_DistanceValue >= m_DistanceTarget)) {
					m_LevelEndReached = true;
				}
			}

			// Checked on every active frame after the chain, so a non-cheat boost stops as soon as
			// the rounded distance reaches its goal.
			if (m_TravelBoost && !m_CheatBoost && (m_DistanceRounded >= m_TravelBoostDistance)) {
				SetNormalSpeed();
			}
		}

		return true;
	}

	/// <summary>
	/// Once overcharge is over and the dust is still in Overdrive mode, a non-extreme level returns
	/// the dust to Normal.
	/// </summary>
	private void UpdateOverdrive() {
		if (Game.PlayerManager.OverCharge) {
			//none
		}
		else {
			if (m_DustMode == ELevelDustMode.Overdrive) {
				if (m_ExtremeSpeed) {
					if (m_DustMode == ELevelDustMode.WhiteWarp) {
						SwitchDustMode(ELevelDustMode.BlackWarp);
					}
				}
				else {
					SwitchDustMode(ELevelDustMode.Normal);
				}
			}	
		}
	}

	private void UpdateTravelDistance() {
		
		float normalSpeed = DifficultyData.LevelSpeedDefault;
		float currentSpeed = Game.SpeedManager.CurrentLevelSpeed;

		// normalSpeed cancels out, provided it is non-zero, so the step equals deltaTime ×
		// CurrentLevelSpeed. For example, 0.02 s at speed 40 adds 0.8 units.
		m_DistanceIncrease = (Time.deltaTime * normalSpeed * currentSpeed) / normalSpeed;
		m_DistanceValue += m_DistanceIncrease;
		m_DistanceRounded = Mathf.RoundToInt(m_DistanceValue);
	}

	/// <summary>
	/// Touches matter only during the intro.
	/// </summary>
	public void UpdateTouch(InputHandler.TouchE touch) {
		if (m_IntroPhase) {
			UpdateIntroTouch(touch);
		}
	}

	private void IntroTapAction() {
		//黒い画面が半分以上フェードインしていないと擦り抜けるため
		bool fullyLoaded = false;
		// A tap is accepted only when the fader is not fading in or has already reached its
		// quarter or half mark; the existing note gives the reason.
		if(!BlackScreenFaderPopUp.IsFadingIn) {
			fullyLoaded = true;
		} else {
			if(BlackScreenFaderPopUp.QuarterFadedIn || BlackScreenFaderPopUp.HalfFadedIn) {
				fullyLoaded = true;
			}
		}

		if(fullyLoaded) {
			// The swoop duration doubles as the camera pan time, and UpdateIntro() counts it down.
			m_IntroTimer = Level.LEVEL_INTRO_TIME_SWOOPING;
			Game.SceneCameraScript.IntroPanToFrontSide(m_IntroTimer);

			//異星人機逃げる
			Game.PrefabKaiku.GetQueen().SetIntroSwoop();

			Game.SoundManager.SetFadeOutMain(EMusicFade.Slow);

			m_IntroState = EIntroState.Swooping;

			//パイソン機の移動開始
			if(Game.SceneCameraScript.IntroPanSide == EIntroPanSide.Right) {
				Game.PlayerManager.Player.NextLaneToLeft();
			}else {
				Game.PlayerManager.Player.NextLaneToRight();
			}
		}
	}

	private void UpdateIntroTouch(InputHandler.TouchE touch) {
		// Only a finished touch counts, and only in the Chasing state, so taps after the swoop
		// starts are ignored.
		if(!touch.isEnded) { return; }

		switch (m_IntroState) {
			case EIntroState.Chasing:
				if(m_Active) {
					IntroTapAction();
				}
				break;
		}
	}

	/// <summary>
	/// Runs the intro one state at a time: Chasing waits for a tap, and Swooping, Back and Normal
	/// each count down m_IntroTimer before moving on.
	/// </summary>
	private void UpdateIntro() {
		switch (m_IntroState) {

			case EIntroState.Chasing:

				// With the easter egg enabled, the swoop starts by itself once the fader is half
				// in, music is on, and the main music is not playing.
				if(Tuner.EnableKaikuEasterEgg) {
					if(BlackScreenFaderPopUp.HalfFadedIn && SaveManager.Music && !Game.SoundManager.IsPlayingMusicMain) {
						IntroTapAction();
					}
				}
				
				break;

			case EIntroState.Swooping:

				if (m_IntroTimer <= 0.0f)
				{
					m_IntroTimer = Level.LEVEL_INTRO_TIME_BACK;
					Game.SceneCameraScript.IntroPanToBack(m_IntroTimer);
					// The Back countdown covers the pan plus a pause, 1.5 s in total;
					// m_IntroRemoveBackground arms the one-time background removal.
					m_IntroTimer += Level.LEVEL_INTRO_TIME_BACK_PAUSE;
					m_IntroState = EIntroState.Back;
					m_IntroRemoveBackground = true;
				}
				else
				{
					m_IntroTimer -= Time.deltaTime;
				}
				break;

			case EIntroState.Back:

				if (m_IntroTimer <= 0.0f)
				{
					m_IntroTimer = Level.LEVEL_INTRO_TIME_NORMAL;
					Game.SceneCameraScript.IntroPanToNormal(m_IntroTimer);

					Game.TunnelSegments.ShowOrHide();

					m_IntroState = EIntroState.Normal;

					//パイソン機の移動開始
					if(Game.SceneCameraScript.IntroPanSide == EIntroPanSide.Right) {
						Game.PlayerManager.Player.NextLaneToRight();
					}else {
						Game.PlayerManager.Player.NextLaneToLeft();
					}
				}
				else
				{
					m_IntroTimer -= Time.deltaTime;

					//ここからはじける
					if (m_IntroRemoveBackground && (m_IntroTimer <= Level.LEVEL_INTRO_TIME_BACKGROUND_REMOVE)) {
						m_IntroRemoveBackground = false;
						Game.SceneBackground.RemoveBeforeSwitch();
					}
					//パンが戻る途中で、スピードをもとに戻す
					if (m_IntroTimer <= Level.LEVEL_INTRO_TIME_BACK_PAUSE && !m_LevelSpeedChanging) {
						SetIntroBreakSpeed();
						SwitchDustMode(ELevelDustMode.Normal);
					}
				}
				break;

			case EIntroState.Normal:

				// Also waits for the fade-in to finish, then hands over either to the tutorial or
				// to the level start pause.
				if (m_IntroTimer <= 0.0f && !BlackScreenFaderPopUp.IsFadingIn) {
					m_LevelRewardScript.gameObject.SetActive(true);
					m_IntroPhase = false;
					Game.Intro = false;
					if (SaveManager.IsTutorial()) {
						ActivateTutorial();
					}
					else {
						m_LevelStartPause = true;
						m_PauseTimer = LEVEL_START_PAUSE_TIME;
					}
				}
				else {
					m_IntroTimer -= Time.deltaTime;
				}
				break;
			}
	}

	/// <summary>
	/// Blends from the current level's palette to the next level's palette over
	/// LEVEL_SPEED_CHANGE_TIME. The forced update applies progress 0, so the From colors show at
	/// once.
	/// </summary>
	private void SetColors() {
		//色情報を設定
		int tempColorIndex = m_CurrentLevel;
		
		m_BackgroundColorFrom = ColorData.Instance.GetColorGameBackground(tempColorIndex);
		m_BackgroundColorTo = ColorData.Instance.GetColorGameBackground(tempColorIndex + 1);
		
		m_ForegroundColorFrom = ColorData.Instance.GetColorGameForeground(tempColorIndex);
		m_ForegroundColorTo = ColorData.Instance.GetColorGameForeground(tempColorIndex + 1);
		
		m_StructureColorFrom = ColorData.Instance.GetColorGameStructure(tempColorIndex);
		m_StructureColorTo = ColorData.Instance.GetColorGameStructure(tempColorIndex + 1);

		m_EffectColorFrom = ColorData.Instance.GetColorGameEffect(tempColorIndex);
		m_EffectColorTo = ColorData.Instance.GetColorGameEffect(tempColorIndex + 1);

		m_ColorTimer = 0.0f;
		m_ColorTime = LEVEL_SPEED_CHANGE_TIME;

		UpdateColors(true);
    }

	/// <summary>
	/// BlackWarp dust and the extreme flag are set only when the flag was clear and the warp level
	/// is at or above ExtremeSpeedStartLevel. Every other case, including a flag already set, takes
	/// Normal dust and clears the flag.
	/// </summary>
	protected void SetAfterWarpSpeed() {
		m_CurrentLevel = m_WarpLevel;
		CalculateSpeed();

		if (!m_ExtremeSpeed && m_CurrentLevel >= Tuner.ExtremeSpeedStartLevel) {
			SwitchDustMode(ELevelDustMode.BlackWarp);
			m_ExtremeSpeed = true;
		}
		else {
			SwitchDustMode(ELevelDustMode.Normal);
			m_ExtremeSpeed = false;
		}
	}

	/// <summary>
	/// Snaps all four colors straight to the warp level's palette with no blending, and sets the
	/// skybox tint unconditionally.
	/// </summary>
	protected void SetAfterWarpColors() {
		int tempColorIndex = m_WarpLevel;
		
		m_BackgroundColorCurrent = ColorData.Instance.GetColorGameBackground(tempColorIndex);
		m_BackgroundColor = ColorUtils.GetGameColorFromValue(EGameColor.Background, m_BackgroundColorCurrent);
		RenderSettings.skybox.SetColor("_Tint", m_BackgroundColor);
		
		m_ForegroundColorCurrent = ColorData.Instance.GetColorGameForeground(tempColorIndex);
		m_ForegroundColor = ColorUtils.GetGameColorFromValue(EGameColor.Foreground, m_ForegroundColorCurrent);
		
		m_StructureColorCurrent = ColorData.Instance.GetColorGameStructure(tempColorIndex);
		m_StructureColor = ColorUtils.GetGameColorFromValue(EGameColor.Structure, m_StructureColorCurrent);
		
		m_EffectColorCurrent = ColorData.Instance.GetColorGameEffect(tempColorIndex);
		m_EffectColor = ColorUtils.GetGameColorFromValue(EGameColor.Effect, m_EffectColorCurrent);
	}

	/// <summary>
	/// A forced call applies the current progress without advancing it. Otherwise progress advances
	/// only while a NextLevel speed change runs; for example, a timer of 0.25 over 1.0 s means 25%
	/// of the way.
	/// </summary>
	private void UpdateColors(bool forced) {
		if (forced ||
			(m_LevelSpeedChanging && (m_LevelSpeedType == ELevelSpeedType.NextLevel))) {

			if (!forced) {
				m_ColorTimer += Time.deltaTime;
				if (m_ColorTimer > m_ColorTime) {
					m_ColorTimer = m_ColorTime;
				}
			}
			//背景
			m_BackgroundColorCurrent = Vector3.Lerp(m_BackgroundColorFrom, m_BackgroundColorTo, m_ColorTimer / m_ColorTime);
			m_BackgroundColor = ColorUtils.GetGameColorFromValue(EGameColor.Background, m_BackgroundColorCurrent);

			// The skybox tint is left alone while a bomb is active; the stored background color
			// still updates.
			if (!Game.BombManager.Active){
				RenderSettings.skybox.SetColor("_Tint", m_BackgroundColor);
			}


			//前景
			m_ForegroundColorCurrent = Vector3.Lerp(m_ForegroundColorFrom, m_ForegroundColorTo, m_ColorTimer / m_ColorTime);
			m_ForegroundColor = ColorUtils.GetGameColorFromValue(EGameColor.Foreground, m_ForegroundColorCurrent);

			//構造(ゲートとか肉球)
			m_StructureColorCurrent = Vector3.Lerp(m_StructureColorFrom, m_StructureColorTo, m_ColorTimer / m_ColorTime);
			m_StructureColor = ColorUtils.GetGameColorFromValue(EGameColor.Structure, m_StructureColorCurrent);

			//effect
			m_EffectColorCurrent = Vector3.Lerp(m_EffectColorFrom, m_EffectColorTo, m_ColorTimer / m_ColorTime);
			m_EffectColor = ColorUtils.GetGameColorFromValue(EGameColor.Effect, m_EffectColorCurrent);
		}
	}

	/// <summary>
	/// Every WARP_COLOR_TIME seconds, each of the four colors gets its own random gray between 50
	/// and 245. SetWarp() zeroes the timer so the first roll happens immediately.
	/// </summary>
	protected void UpdateWarpColors() {
		m_WarpColorTimer -= Time.deltaTime;
		if (m_WarpColorTimer <= 0.0f) {
			m_WarpColorTimer = WARP_COLOR_TIME;

			float value = UnityEngine.Random.Range(WARP_COLOR_MIN, WARP_COLOR_MAX);
			m_WarpColor.x = value;
			m_WarpColor.y = value;
			m_WarpColor.z = value;
			m_BackgroundColor = ColorUtils.GetGameColorFromValue(EGameColor.Background, m_WarpColor);
			RenderSettings.skybox.SetColor("_Tint", m_BackgroundColor);

			value = UnityEngine.Random.Range(WARP_COLOR_MIN, WARP_COLOR_MAX);
			m_WarpColor.x = value;
			m_WarpColor.y = value;
			m_WarpColor.z = value;
			m_ForegroundColor = ColorUtils.GetGameColorFromValue(EGameColor.Foreground, m_WarpColor);

			value = UnityEngine.Random.Range(WARP_COLOR_MIN, WARP_COLOR_MAX);
			m_WarpColor.x = value;
			m_WarpColor.y = value;
			m_WarpColor.z = value;
			m_StructureColor = ColorUtils.GetGameColorFromValue(EGameColor.Structure, m_WarpColor);

			value = UnityEngine.Random.Range(WARP_COLOR_MIN, WARP_COLOR_MAX);
			m_WarpColor.x = value;
			m_WarpColor.y = value;
			m_WarpColor.z = value;
			m_EffectColor = ColorUtils.GetGameColorFromValue(EGameColor.Effect, m_WarpColor);
		}
	}

	/// <summary>
	/// Picks the next promo palette pair from a pool with no repeats. The pool is refilled, minus
	/// the current index, when fewer than two remain; for example, with 4 palettes and current 2,
	/// the pool is {0, 1, 3}. The first call draws both ends from the pool, and later calls start
	/// from the previous To index. With one palette or none, both ends are 0.
	/// </summary>
	private void SetPromoColors() {
		int tempColorIndexFrom = 0;
		int tempColorIndexTo = 0;

		int colorIndexCount = ColorData.Instance.GamePocketCount;
		if (colorIndexCount > 1) {
			if (m_ColorIndexes.Count < 2) {
				m_ColorIndexes.Clear();
				for (int i = 0; i <= colorIndexCount - 1; i++) {
					if (i == m_ColorIndex) {
						continue;
					}
					m_ColorIndexes.Add(i);
				}
			}

			int random = 0;
			if (m_ColorIndex == -1) {
				random = UnityEngine.Random.Range(0, m_ColorIndexes.Count);
				tempColorIndexFrom = m_ColorIndexes[random];
				m_ColorIndexes.RemoveAt(random);
			}
			else {
				tempColorIndexFrom = m_ColorIndex;
			}

			random = UnityEngine.Random.Range(0, m_ColorIndexes.Count);
			tempColorIndexTo = m_ColorIndexes[random];
			m_ColorIndexes.RemoveAt(random);
		}
		
		//色情報を設定
		m_ColorIndex = tempColorIndexTo;

		m_BackgroundColorFrom = ColorData.Instance.GetColorGameBackgroundWithIndex(tempColorIndexFrom);
		m_BackgroundColorTo = ColorData.Instance.GetColorGameBackgroundWithIndex(tempColorIndexTo);

		m_ForegroundColorFrom = ColorData.Instance.GetColorGameForegroundWithIndex(tempColorIndexFrom);
		m_ForegroundColorTo = ColorData.Instance.GetColorGameForegroundWithIndex(tempColorIndexTo);

		m_StructureColorFrom = ColorData.Instance.GetColorGameStructureWithIndex(tempColorIndexFrom);
		m_StructureColorTo = ColorData.Instance.GetColorGameStructureWithIndex(tempColorIndexTo);

		m_EffectColorFrom = ColorData.Instance.GetColorGameEffectWithIndex(tempColorIndexFrom);
		m_EffectColorTo = ColorData.Instance.GetColorGameEffectWithIndex(tempColorIndexTo);

		m_ColorTimer = 0.0f;
		m_ColorTime = Tuner.PromoColorTime;

		UpdatePromoColors(true);
	}
	private void UpdatePromoColors(bool forced) {
		if (!forced) {
			// Promo color progress runs faster or slower with TunnelSpeedMultiplier.
			m_ColorTimer += (Tuner.TunnelSpeedMultiplier) * Time.deltaTime;
			if (m_ColorTimer > m_ColorTime) {
				m_ColorTimer = m_ColorTime;
			}
		}
		//背景
		m_BackgroundColorCurrent = Vector3.Lerp(m_BackgroundColorFrom, m_BackgroundColorTo, m_ColorTimer / m_ColorTime);
		m_BackgroundColor = ColorUtils.GetGameColorFromValue(EGameColor.Background, m_BackgroundColorCurrent);
		RenderSettings.skybox.SetColor("_Tint", m_BackgroundColor);

		//前景
		m_ForegroundColorCurrent = Vector3.Lerp(m_ForegroundColorFrom, m_ForegroundColorTo, m_ColorTimer / m_ColorTime);
		m_ForegroundColor = ColorUtils.GetGameColorFromValue(EGameColor.Foreground, m_ForegroundColorCurrent);

		//構造(ゲートとか肉球)
		m_StructureColorCurrent = Vector3.Lerp(m_StructureColorFrom, m_StructureColorTo, m_ColorTimer / m_ColorTime);
		m_StructureColor = ColorUtils.GetGameColorFromValue(EGameColor.Structure, m_StructureColorCurrent);

		//effect
		m_EffectColorCurrent = Vector3.Lerp(m_EffectColorFrom, m_EffectColorTo, m_ColorTimer / m_ColorTime);
		m_EffectColor = ColorUtils.GetGameColorFromValue(EGameColor.Effect, m_EffectColorCurrent);

		// The clamp assigns m_ColorTime exactly, so equality reliably marks the end; the next pair
		// is then chosen and the colors cycle without stopping.
		if (m_ColorTimer == m_ColorTime) {
			SetPromoColors();
		}
	}

	//プロモ用ステージ切り替え
	private void ChangePromoLevel() {
		// Level 0 marks the first promo pick, which sets speed without a distance target. Later
		// picks redraw until the new level is at least 4 away; for example, from 7 only 1–3 or
		// 11–14 qualify, and every level in 1–14 leaves some choice.
		bool init = (m_CurrentLevel == 0) ? true : false;

		if (init) {
			m_CurrentLevel = UnityEngine.Random.Range(PROMO_LEVEL_MIN, PROMO_LEVEL_MAX + 1);
			CalculateSpeed(false);
		}
		else {
			int oldLevel = m_CurrentLevel;
			while (m_CurrentLevel >= (oldLevel - 3) && m_CurrentLevel <= (oldLevel + 3)) {
				m_CurrentLevel = UnityEngine.Random.Range(PROMO_LEVEL_MIN, PROMO_LEVEL_MAX + 1);
			}
			SetPromoSpeedChange();
		}

		SetLevelValues();
	}

	private int m_ColorIndex;
	private List<int> m_ColorIndexes;
	private float m_PromoMusicTimer;
	private int m_PromoLevel;

	/// <summary>
	/// Allows orb zones for the level; colors come from the level table only outside promo mode,
	/// which keeps its own cycle.
	/// </summary>
	private void SetLevelValues() {
		Game.OrbManager.AllowOrbZone = true;
		if (!Tuner.PromoMode) {
			SetColors();	
		}
	}

	/// <summary>
	/// A plain level 1 starts the background effect and music unless the tutorial already did. A
	/// warp starts the music of the warp level.
	/// </summary>
	private void LevelTitleShown() {
		if (m_WarpLevel == -1) { //ワープしていない場合
			if (m_CurrentLevel == 1) {
				if (!m_TutorialStart) {
					Game.BackgroundEffect.Active = true;
					Game.SoundManager.StartLevelMusic(1);
				}
				ShowHud();
			}
			else if (m_CurrentLevel > 1) {
				Game.BackgroundEffect.Active = true;
			}
		}
		else {//ワープした場合

			Game.BackgroundEffect.Active = true;
			Game.SoundManager.StartLevelMusic(m_WarpLevel);
			ShowHud();
		}
	}

	protected void CalculateSpeed() {
		CalculateSpeed(true);
	}

	/// <summary>
	/// Speed is rebuilt from the default in m_CurrentLevel steps. Step 0 keeps the default, and
	/// each later step adds (levelCount + increase) / levelCount, with levelCount starting at 2.
	/// For example, default 10, increase 1 and level 3 give 10, then 11.5, then about 12.83. With
	/// setTargetDistance, the target is zeroed and one section is added per step at that step's
	/// speed. Level 0 gives the default speed and a target of 0.
	/// </summary>
	protected void CalculateSpeed(bool setTargetDistance) {

		if (setTargetDistance) {
			m_DistancePrevious = m_DistanceTarget;
			m_DistanceTarget = 0.0f;
		}

		float normalSpeed = DifficultyData.LevelSpeedDefault;
		float increaseValue = DifficultyData.LevelSpeedIncrease;

		float currentSpeed = normalSpeed;
		Game.SpeedManager.SetLevelSpeed(currentSpeed);
		int levelCount = 2;
		for (int i = m_CurrentLevel, steps = 0; steps < i; steps++) {
			if (steps == 0) {
				if (setTargetDistance) {
					IncreaseTargetDistance();
				}
			}
			else {
				float currentSpeedIncrease = (levelCount + increaseValue) / levelCount;

				currentSpeed += currentSpeedIncrease;
				Game.SpeedManager.SetLevelSpeed(currentSpeed);

				if (setTargetDistance) {
					IncreaseTargetDistance();
				}
				levelCount++;
			}
		}
	}

	//テーブルの値が密接の場合は減らしました
	private void IncreaseTargetDistance() {
		// Section time is MaxLevelTime / SpeedPercentage, floored at MinLevelTime. For example, 30
		// / 1.5 = 20 s floored to 25 s, at speed 12, adds 300 units.
		float speedPercentage = Game.SpeedManager.SpeedPercentage;
		float currentSpeed = Game.SpeedManager.CurrentLevelSpeed;
		
		//テーブルの値で速度配合
		float maxSectionTime = DifficultyData.MaxLevelTime / speedPercentage;
		if (maxSectionTime < DifficultyData.MinLevelTime) {
			maxSectionTime = DifficultyData.MinLevelTime;
		}
		m_DistanceTarget += (maxSectionTime * currentSpeed);
	}

	public void SetLevelChangeEffect() {
		// No boost at level 0, before the first level has started.
		if (m_CurrentLevel >= 1) {
			SetLevelChangeBoost(true);
			Game.SoundManager.PlayAfterburnPlayer(false);
		}
	}

	protected virtual void SetIntroBreakSpeed() {
		//none
	}

	public virtual void SetTutorialBreakSpeed() {
		//none
	}

	public virtual void SetLevelSpeed(bool gameOver) {
		//none	
	}

	public virtual void SetNormalSpeed() {
		//none
	}

	public virtual void SetCheatBoost() {
		//none
	}

	//シールドワープ画面の有無で条件変更
	protected void SetLevelStartReached() {
		if (m_CurrentLevel == 0) {
			ShowLevelWarpSelection();
		}

		if (!m_LevelWarpSelection) {
			m_LevelStartReached = true;
		}
	}

	//ステージワープ
	private void ShowLevelWarpSelection() {
		// Tutorial is playing or player is broke, skip Level Warp menu
		if (!m_TutorialStart && Game.PopUpManager.LevelWarp.CanAfford()) {
			// Update() counts m_LevelWarpSelecTimer down, and when it expires it closes the popup
			// as not warping.
			StartCoroutine(Game.PopUpManager.Show(EPopupType.LevelWarp));
			m_LevelWarpSelecTimer = Tuner.LevelWarpSelectTime;
			m_LevelWarpSelection = true;
		}
	}

	/// <summary>
	/// Not warping sets start reached with a pause. Because the pause branch comes first in
	/// Update(), the pause runs out before the level title begins. The rounded distance display is
	/// reset either way.
	/// </summary>
	public void HideLevelWarpSelection(bool warping) {
		Game.PopUpManager.Hide(EPopupType.LevelWarp);
		TextStripe.FadeOut();

		m_LevelWarpSelection = false;
		m_LevelStartReached = !warping;
		m_DistanceRounded = 0;

		if (m_LevelStartReached) {
			m_LevelStartPause = true;
			m_PauseTimer = Tuner.PauseAfterLevelWarpClosed;
		}
	}

	//プレイヤー死亡時に

	public void SetResurrectMenu(bool skip) {
		//ゲームオーバーに入るためのシートを飛び越えるパラメーター
		//スキップの場合は強制でゲームオーバー入り
		m_ResurrectSkip = skip;

		// The coroutine is started by name.
		StartCoroutine("ShowResurrectSelection");
	}

	/// <summary>
	/// Hides the HUD, then waits for any speed shift to finish before showing the resurrect popup
	/// or going to game over. The popup appears only when its stats allow it and skip was not
	/// requested.
	/// </summary>
	private IEnumerator ShowResurrectSelection() {
		Game.PlayerManager.ShowHud(false, false);
		if (!m_ResurrectSkip) {

			yield return StartCoroutine(Game.PopUpManager.Resurrect.SetStats());
			yield return new WaitForFixedUpdate();

			if (Game.PopUpManager.Resurrect.CanBeShown) {

				while (Game.SpeedManager.SpeedShift) {
					yield return new WaitForFixedUpdate();
				}

				TextStripe.FadeOut();
				yield return StartCoroutine(Game.PopUpManager.Show(EPopupType.Resurrect));
				yield return new WaitForFixedUpdate();

				m_ResurrectSelecTimer = Tuner.ResurrectSelectTime;
				m_ResurrectSelection = true;
			}
			else {
				while (Game.SpeedManager.SpeedShift) {
					yield return new WaitForFixedUpdate();
				}

				Game.Instance.ActivateGameOver();
			}
		}
		else {
			while (Game.SpeedManager.SpeedShift) {
				yield return new WaitForFixedUpdate();
			}

			Game.Instance.ActivateGameOver();
		}
	}

	/// <summary>
	/// Closes the popup and either revives the player or ends the game; Update() also calls this
	/// with false when the timer runs out.
	/// </summary>
	public void HideResurrectSelection(bool resurrected) {
		Game.PopUpManager.Hide(EPopupType.Resurrect);
		TextStripe.FadeOut();

		m_ResurrectSelection = false;

		if (resurrected) {
			Game.PlayerManager.ActivateSecondChance();
		} else {
			Game.Instance.ActivateGameOver();
		}
	}

	/// <summary>
	/// Both branches show the HUD. The tutorial branch clears m_TutorialStart instead of resetting
	/// the distance, because ActivateTutorial() already reset it.
	/// </summary>
	private void ShowHud() {
		if (m_TutorialStart) {
			Game.PlayerManager.ShowHud(true, false);
			m_TutorialStart = false;
		}
		else {
			Game.PlayerManager.ShowHud(true, false);
			Game.HudDistances.ResetShownDistance();
		}
	}

	/// <summary>
	/// Only forward warps apply, and the call returns false otherwise. The target is built through
	/// level warp−1, so its sections are counted, and then the speed is reset to level 1's without
	/// touching the target. For example, level 2 to 5 sums the sections for levels 1–4 and plays
	/// the warp sound with a value of 3.
	/// </summary>
	public virtual bool SetWarp(int nextLevel) {
		bool warp = false;
		if (m_CurrentLevel < nextLevel) {
			m_PreviousLevel = m_CurrentLevel;
			m_WarpLevel = nextLevel;
			m_CurrentLevel = m_WarpLevel - 1;
			CalculateSpeed(true);
			m_CurrentLevel = 1;
			CalculateSpeed(false);

			StopEncounter();

			int value = m_WarpLevel - m_PreviousLevel;
			Game.SoundManager.PlayWarp(value);

			m_WarpColorTimer = 0.0f;
			UpdateWarpColors();

			SwitchDustMode(ELevelDustMode.WhiteWarp);

			warp = true;
		}
		return warp;
	}

	public virtual void SetSpeedBoost(int distance) {
		//none
	}

	/// <summary>
	/// Disabling reaches extreme speed once the level is at or above ExtremeSpeedStartLevel, with
	/// the dust left as it was. It then triggers start reached for the next level.
	/// </summary>
	protected virtual void SetLevelChangeBoost(bool enable) {
		if (enable) {
			Game.SceneCameraScript.PanOutLevelChange();

			if (!m_ExtremeSpeed) {
				SwitchDustMode(ELevelDustMode.BlackWarp);
			}
		}
		else {
			Game.SceneCameraScript.ResetPanning();

			if (!m_ExtremeSpeed && m_CurrentLevel >= Tuner.ExtremeSpeedStartLevel) {
				m_ExtremeSpeed = true;
			}
			else {
				SwitchDustMode(ELevelDustMode.Normal);
			}
			
			SetLevelStartReached();
		}
	}

	protected virtual void SetPromoSpeedChange() {
		//none
	}

	public virtual void SwitchDustMode(ELevelDustMode mode) {
		//none
	}

	protected virtual void SwitchPhase() {
		//none
	}

	public bool CloseToLevelMark() {
		if (m_DistanceValue >= m_DistanceTarget - 50)
		{
			return (true);
		}

		return (false);        
	}

	/// <summary>
	/// m_TutorialStart tells LevelTitleShown() not to restart level 1 music, and tells ShowHud() to
	/// skip the distance reset done here.
	/// </summary>
	private void ActivateTutorial() {
		m_TutorialStart = true;
		Game.Tutorial.Activate();
		Game.PlayerManager.ShowHud(true, false);
		Game.HudDistances.ResetShownDistance();

		Game.SoundManager.StopFadeOutMain();

		Game.BackgroundEffect.Active = true;
		Game.SoundManager.StartLevelMusic(1);
	}

	/// <summary>
	/// Update()'s m_LevelEnd branch waits for the reward activated here to finish. The debug log
	/// records the previous target and the level time.
	/// </summary>
	protected void SetLevelEndPhase() {
		m_LevelEnd = true;
		m_LevelRewardScript.Activate();
		Game.HudDistances.ResetShownDistance();

		if (Tuner.DebugLevelTime) {
			float levelSpeed = Game.SpeedManager.CurrentLevelSpeed;
			LevelDataWriter.WriteLevelDistanceAndTime(m_CurrentLevel, levelSpeed, m_DistancePrevious, m_LevelTimer);
		}
	}

	public void DisableHazards() {
		Game.EnemyManager.DisableEnemies();
	}

	/// <summary>
	/// Freezing goes through the global Game.Level instance, while Unfreeze() calls this object's
	/// own methods.
	/// </summary>
	public void Freeze() {
		Game.Level.FreezeDustParticles();
		Game.Level.FreezeBullets();
	}

	public void Unfreeze() {
		UnfreezeDustParticles();
		UnfreezeBullets();
	}

	public void FreezeBullets() {
		Game.PlayerManager.Player.FreezeBullets();
		Game.EnemyManager.FreezeBullets();
	}

	public void UnfreezeBullets() {
		Game.PlayerManager.Player.UnfreezeBullets();
		Game.EnemyManager.UnfreezeBullets();
	}

	protected virtual void UnfreezeDustParticles() {
		//none
	}

	public void ExplosionFlash() {
		if (Tuner.EnableExplosionFlash) {
			Game.PlayerManager.ShowBackgroundFlash();
			if (!Game.PlayerManager.OverCharge) {
				// Flash strength is random between 245 and 255; the material flashes are skipped
				// during overcharge.
				float value = UnityEngine.Random.Range(WARP_COLOR_MAX, 255.0f);
				Game.ForegroundMaterial.SetFlash(value);

				value = UnityEngine.Random.Range(WARP_COLOR_MAX, 255.0f);
				Game.StructureMaterial.SetFlash(value);
			}
		}
	}

	/// <summary>
	/// Promo mode always runs. Otherwise frames are skipped while the game is entering, exiting,
	/// paused or over.
	/// </summary>
	protected bool CanUpdate() {
		if (Tuner.PromoMode) {
			return true;
		}
		else {
			if (Game.Entering || Game.Exiting) {
				return false;
			}

			if (Game.IsGameOver() || Game.Paused) {
				return false;
			}

			return true;
		}
	}

	/// <summary>
	/// Follows the same gates as Update()'s travel step. During the start step, only a visible text
	/// stripe blocks distance.
	/// </summary>
	public bool CanIncreaseDistance() {
		if (Game.PlayerManager.PlayerKilled) {
			return false;
		}

		if (Game.Intro || Game.Tutorial.Active) {
			return false;
		}

		if (m_LevelWarpSelection) {
			return false;
		}

		if (m_FadingIn || m_FadeInPause || m_LevelReward || m_LevelStartPause || m_LevelSpeedChanging || m_LevelTitle || m_LevelEnd) {
			return false;
		}

		if (m_LevelStart) {
			if (TextStripe.IsShowing()) {
				return false;
			}
		}

		return true;
	}

	protected virtual bool CanChangeLevel() {
		return (true);
	}

	protected virtual void StopEncounter() {
		//none
	}

	//intro
	public EIntroState IntroState { get { return m_IntroState; } }
	public bool ExtremeSpeed { get { return m_ExtremeSpeed; } }
	public bool LevelSpeedChanging { get { return m_LevelSpeedChanging; } }
	/// <summary>
	/// Intro machine state; m_IntroTimer holds the countdown of whichever state is current.
	/// </summary>
	private EIntroState m_IntroState;
	private bool m_IntroPhase;
	private bool m_IntroRemoveBackground;
	private float m_IntroTimer;

	//level warp
	private float m_LevelWarpSelecTimer = 0.0f;
	private bool m_LevelWarpSelection = false;

	//Resurrect
	private float m_ResurrectSelecTimer = 0.0f;
	private bool m_ResurrectSelection = false;
	private bool m_ResurrectSkip = false; // Force Game Over screen
}
