/*
 * Acts as the in-game scene's hub and runs one play session from start to finish. The inspector
 * fills its fields with managers, prefab sets, cameras and HUD parts, and static properties hand
 * them out through the single instance that Start registers. Start sets s_Activate, and the next
 * Update calls StartGame. StartGame runs FadeToGame, which sets up pools and managers, resets the
 * per-run flags, fades and enables cameras, and only then clears s_Entering so Update's per-frame
 * logic can run. After ActivateGameOver, UpdatePendingGameOver works out the results and queues
 * the NewRecord, LevelUp and GameOver popups, and Update shows them one at a time. Restart and
 * GoToMainMenu share the static s_ flags with Update: each fades out, disables cameras and shows
 * the loading screen. A restart then returns pooled objects and calls StartGame again, while going
 * to the menu clears the pools and loads "Menus".
 */
using System;
using System.Collections;
using UnityEngine;

public class Game : MonoBehaviour 
{
	/// <summary>
	/// Handed to LoadingScreen in GoToMainMenuTransition before the menu scene starts loading.
	/// </summary>
	[SerializeField] private SceneLoader sceneLoader;
	[SerializeField] private SceneCameraScript sceneCameraScript;
	[SerializeField] private SharedAssets sharedAssets;
	[SerializeField] private CameraShake cameraShake;

	/// <summary>
	/// The intro and game cameras are only handed out through the static accessors; this class
	/// never changes them itself.
	/// </summary>
	[SerializeField] private Camera m_BackgroundCameraIntroFront;
	[SerializeField] private Camera m_BackgroundCameraGame;
	[SerializeField] private Camera m_SceneCameraIntroFront;
	[SerializeField] private Camera m_SceneCameraIntroFrontLeft;
	[SerializeField] private Camera m_SceneCameraIntroFrontRight;
	[SerializeField] private Camera m_SceneCameraIntroBack;
	[SerializeField] private Camera m_SceneCameraGame;

	/// <summary>
	/// EnableCameras and DisableCameras switch these cameras' culling masks, and Init caches
	/// cameraBackground's transform.
	/// </summary>
	[SerializeField] private Camera cameraBackground;   
	[SerializeField] private Camera cameraOrtho;  
	[SerializeField] private Camera cameraScene; 
	[SerializeField] private Camera cameraMusicBeat;
	[SerializeField] private Camera cameraSkybox;

	/// <summary>
	/// DisableCameras sets scene, background and beat cameras to emptyLayers and the ortho camera
	/// to fadeLayers. EnableCameras restores each camera to its own mask below.
	/// </summary>
	[SerializeField] private LayerMask emptyLayers;
	[SerializeField] private LayerMask fadeLayers;
	[SerializeField] private LayerMask orthoLayers;
	[SerializeField] private LayerMask sceneLayers;
	[SerializeField] private LayerMask backgroundLayers;
	[SerializeField] private LayerMask musicBeatLayers;

	[SerializeField] private InputHandler inputHandler;
	[SerializeField] private SwipeFilter touchControlScript;

	[SerializeField] private PrefabCars prefabCars;
	[SerializeField] private PrefabCopters prefabCopters;
	[SerializeField] private PrefabChasers prefabChasers;
	[SerializeField] private PrefabInterceptors prefabInterceptors;
	[SerializeField] private PrefabTrains prefabTrains;
	[SerializeField] private PrefabPillars prefabPillars;
	[SerializeField] private PrefabKaiku prefabKaiku;
	[SerializeField] private PrefabShips prefabShips;
	[SerializeField] private PrefabWeapons prefabWeapons;
	[SerializeField] private PrefabPickups prefabPickups;
	[SerializeField] private PrefabTunnelPieces prefabTunnelPieces;
	[SerializeField] private PrefabStructures prefabStructures;
	[SerializeField] private PrefabBackgroundObjects prefabBackgroundObjects;
	[SerializeField] private PrefabParticles prefabParticles;
	[SerializeField] private PrefabTouchEffects prefabTouchEffects;

	[SerializeField] private SoundManager soundManager;
	[SerializeField] private EnemyManager enemyManager;
	[SerializeField] private OrbManager orbManager;
	[SerializeField] private PickupManager pickupManager;
	[SerializeField] private PlayerManager playerManager;
	[SerializeField] private StructureManager structureManager;
	[SerializeField] private KaikuManager kaikuManager;
	[SerializeField] private LaneWarningManager laneWarningManager;
	[SerializeField] private SideWarningManager sideWarningManager;
	[SerializeField] private ParticleManager particleManager;
	[SerializeField] private ScoreManager scoreManager;
	[SerializeField] private ShakeManager shakeManager;
	[SerializeField] private SpeedManager speedManager;
	[SerializeField] private PopupManager popUpManager;
	[SerializeField] private MissionManager missionManager;
	[SerializeField] private BombManager bombManager;

	[SerializeField] private Material plainSky;   
	[SerializeField] private Material gradientSky;
	[SerializeField] private MaterialScript backgroundMaterial;    
	[SerializeField] private MaterialScript foregroundMaterial;    
	[SerializeField] private MaterialScript structureMaterial;  

	[SerializeField] private InGameBackground inGameBackground;    
	[SerializeField] private TunnelSegments tunnelSegments;    
	[SerializeField] private Tutorial tutorial;    

	[SerializeField] private LineNova backgroundEffect;

	/// <summary>
	/// Passed to LevelPhase.SetParticleAttributes once, when Init creates the level.
	/// </summary>
	[SerializeField] private float normalDustSize;
	[SerializeField] private float warpDustSize;
	[SerializeField] private float warpDustSpeedMultiplier;
	[SerializeField] private float overdriveDustSpeedMultiplier;

	[SerializeField] private HudScore hudScore;
	[SerializeField] private HudOrbs hudOrbs;
	[SerializeField] private HudOrbAdder hudOrbAdder;
	[SerializeField] private HudConsumableAdder hudConsumableAdder; 
    [SerializeField] private HudLevelReward     hudLevelReward; 
	[SerializeField] private HudDistanceGroup hudDistances;
	[SerializeField] private HudFade hudFade;
	[SerializeField] private FloatingText floatingText;
	[SerializeField] private BlinkingText blinkingText;
	[SerializeField] private SimpleFireworkShow fireworks;

	[SerializeField] private BoosterActivation boosterActivation;

	#region debug
	[SerializeField] private DebugControls debugControls;
	[SerializeField] private DebugLoadTime debugLoadTime;
	#endregion

	/// <summary>
	/// Exposed through LevelEndSpeedCurve and LevelWarpSpeedCurve; this class does not evaluate
	/// them.
	/// </summary>
	[SerializeField] private AnimationCurve levelEndSpeedCurve; 
	[SerializeField] private AnimationCurve levelWarpSpeedCurve; 

	/// <summary>
	/// Created by Init on a new "Level" GameObject. While it is null, Entering and Exiting both
	/// report true.
	/// </summary>
	private LevelPhase m_Level;

	private Transform m_SceneCameraTransform;
	private Transform m_BackgroundCameraTransform;

	/// <summary>
	/// Set at the end of UpdatePendingGameOver. Update counts it down before the first result popup
	/// may open.
	/// </summary>
	private float m_GameEndTimer = 0f;
	
	/// <summary>
	/// Queue flags. Update opens NewRecord, then LevelUp, then GameOver, and clears each flag as
	/// its popup starts.
	/// </summary>
	private bool m_ShowNewRecord = false;
	private bool m_ShowLevelUp = false;
	private bool m_ShowGameOver = false;
	/// <summary>
	/// Raised by ActivateGameOver. The next Update changes it into m_GameOverSetting, which stays
	/// true while UpdatePendingGameOver works out the results.
	/// </summary>
	private bool m_GameOverPending = false;
	private bool m_GameOverSetting = false;
	/// <summary>
	/// True once the GameOver popup has been shown. From then on Update keeps reopening that popup
	/// whenever nothing else is on screen. FadeToGame resets all these flags for each run.
	/// </summary>
	private bool m_GameOver = false;
	private bool m_Paused = false;
	/// <summary>
	/// When true, Update hides the YesNo popup and clears the flag.
	/// </summary>
	private bool m_HideConfirmation = false;

	/// <summary>
	/// Start sets s_Init; Init runs its setup once and clears it, so later restarts reuse the
	/// existing level and managers.
	/// </summary>
	private static bool s_Init = false;
	private static bool s_Intro = false;
	/// <summary>
	/// Set by Restart and GoToMainMenu and cleared at the end of FadeToGame. While it is set,
	/// Update stops replaying game-over music and reopening the GameOver popup.
	/// </summary>
	private static bool s_FadingOut = false;
	/// <summary>
	/// Start sets s_Activate so StartGame runs on the first Update rather than inside Start.
	/// </summary>
	private static bool s_Activate = false;
	/// <summary>
	/// s_Entering spans StartGame up to the end of FadeToGame. s_Exiting is set partway through
	/// each leaving transition and is also cleared at the end of FadeToGame.
	/// </summary>
	private static bool s_Entering = false;
	private static bool s_Exiting = false;

	/// <summary>
	/// Most static accessors dereference this without a check, so they throw NullReferenceException
	/// until Start has run. Paused, Entering and Exiting test for null first.
	/// </summary>
	private static Game m_Instance = null;

	public static Game Instance { get { return m_Instance; } }
	public static bool Intro
    {
        get { return s_Intro; }
        // Clearing Intro also puts the black-screen fader back to its normal duration.
        set
        {
            s_Intro = value;
            if (!value) BlackScreenFaderPopUp.NormalFadeDuration();
        }
    }
	/// <summary>
	/// Update returns early while this is true, so no popup, back-key or game-over logic runs
	/// during loading.
	/// </summary>
	public static bool Entering { get { return Instance == null || Instance.m_Level == null || s_Activate || s_Entering; } }
	public static bool Exiting { get { return Instance == null || Instance.m_Level == null || s_Exiting; } }

	public static SoundManager SoundManager { get { return m_Instance.soundManager; } }
	public static SharedAssets SharedLogic { get { return m_Instance.sharedAssets; } }
	public static LevelPhase Level { get { return m_Instance.m_Level; } }

	public static Camera SceneCameraIntroFront { get { return m_Instance.m_SceneCameraIntroFront; } }
	public static Camera SceneCameraIntroFrontLeft { get { return m_Instance.m_SceneCameraIntroFrontLeft; } }
	public static Camera SceneCameraIntroFrontRight { get { return m_Instance.m_SceneCameraIntroFrontRight; } }
	public static Camera SceneCameraIntroBack { get { return m_Instance.m_SceneCameraIntroBack; } }
    public static Camera SceneCameraGame { get { return m_Instance.m_SceneCameraGame; } }

    public static Camera SceneCameraMain { get { return m_Instance.cameraScene; } } 
	public static Camera BackgroundCamera { get { return m_Instance.cameraBackground; } }
	public static CameraShake CameraShake { get { return m_Instance.cameraShake; } }
	public static Camera BackgroundCameraIntroFront { get { return m_Instance.m_BackgroundCameraIntroFront; } }
	public static Camera BackgroundCameraGame { get { return m_Instance.m_BackgroundCameraGame; } }

	public static SceneCameraScript SceneCameraScript { get { return m_Instance.sceneCameraScript; } }
	public static Transform SceneCameraTransform { get { return m_Instance.m_SceneCameraTransform; } }
	public static Camera HudCamera { get { return m_Instance.cameraOrtho; } }
	public static Camera SkyboxCamera { get { return m_Instance.cameraSkybox; } }
	public static Transform BackgroundCameraTransform { get { return m_Instance.m_BackgroundCameraTransform; } }

	public static InputHandler InputHandler { get { return Instance.inputHandler; } }
	public static SwipeFilter TouchControlScript { get { return Instance.touchControlScript; } }

	public static PrefabTunnelPieces PrefabTunnelPieces { get { return m_Instance.prefabTunnelPieces; } }
	public static PrefabStructures PrefabStructures { get { return m_Instance.prefabStructures; } }
	public static PrefabTouchEffects PrefabTouchEffects { get { return m_Instance.prefabTouchEffects; } }
	public static PrefabCars PrefabCars { get { return m_Instance.prefabCars; } }
	public static PrefabCopters PrefabCopters { get { return m_Instance.prefabCopters; } }
	public static PrefabTrains PrefabTrains { get { return m_Instance.prefabTrains; } }
	public static PrefabPillars PrefabPillars { get { return m_Instance.prefabPillars; } }
	public static PrefabChasers PrefabChasers { get { return m_Instance.prefabChasers; } }
	public static PrefabInterceptors PrefabInterceptors { get { return m_Instance.prefabInterceptors; } }
	public static PrefabPickups PrefabPickups { get { return m_Instance.prefabPickups; } }
	public static PrefabShips PrefabShips { get { return m_Instance.prefabShips; } }
	public static PrefabWeapons PrefabWeapons { get { return m_Instance.prefabWeapons; } }
	public static PrefabParticles PrefabParticles { get { return m_Instance.prefabParticles; } }
	public static PrefabBackgroundObjects PrefabBackgroundObjects { get { return m_Instance.prefabBackgroundObjects; } }
	public static PrefabKaiku PrefabKaiku { get { return m_Instance.prefabKaiku; } }

	public static EnemyManager EnemyManager { get { return m_Instance.enemyManager; } }
	public static OrbManager OrbManager { get { return m_Instance.orbManager; } }
	public static PickupManager PickupManager { get { return m_Instance.pickupManager; } }
	public static PlayerManager PlayerManager { get { return m_Instance.playerManager; } }
	public static StructureManager StructureManager { get { return m_Instance.structureManager; } }
	public static KaikuManager KaikuManager { get { return m_Instance.kaikuManager; } }
	
	public static ParticleManager ParticleManager { get { return m_Instance.particleManager; } }
	public static ScoreManager ScoreManager { get { return m_Instance.scoreManager; } }
	public static ShakeManager ShakeManager { get { return m_Instance.shakeManager; } }
	public static SpeedManager SpeedManager { get { return m_Instance.speedManager; } }
	public static PopupManager PopUpManager { get { return m_Instance.popUpManager; } }

	public static MissionManager MissionManager { get { return Instance.missionManager; } }
	public static BombManager BombManager { get { return Instance.bombManager; } }

	public static MaterialScript BackgroundMaterial { get { return Instance.backgroundMaterial; } }
	public static MaterialScript ForegroundMaterial { get { return Instance.foregroundMaterial; } }
	public static MaterialScript StructureMaterial { get { return Instance.structureMaterial; } }	
	public static InGameBackground SceneBackground { get { return m_Instance.inGameBackground; } }	
	public static TunnelSegments TunnelSegments { get { return m_Instance.tunnelSegments; } }	
	public static Tutorial Tutorial { get { return m_Instance.tutorial; } }	
	
	public static LineNova BackgroundEffect { get { return m_Instance.backgroundEffect; } }
	public static LaneWarningManager LaneWarningManager { get { return m_Instance.laneWarningManager; } }
	public static SideWarningManager SideWarningManager { get { return m_Instance.sideWarningManager; } }

	public static HudScore HudScore { get { return m_Instance.hudScore; } }
    public static HudOrbs HudOrbs { get { return m_Instance.hudOrbs; } }
    public static HudOrbAdder HudOrbAdder { get { return m_Instance.hudOrbAdder; } }
	public static HudConsumableAdder HudConsumableAdder { get { return m_Instance.hudConsumableAdder; } }
    public static HudLevelReward HudLevelReward { get { return m_Instance.hudLevelReward; } }
	public static HudDistanceGroup HudDistances { get { return m_Instance.hudDistances; } }
	public static HudFade HudFade { get { return m_Instance.hudFade; } }
	public static FloatingText FloatingText { get { return m_Instance.floatingText; } }
	public static BlinkingText BlinkingText { get { return m_Instance.blinkingText; } }
	public static SimpleFireworkShow Fireworks { get { return m_Instance.fireworks; } }

	public static BoosterActivation BoosterActivation { get { return m_Instance.boosterActivation; } }

	public static DebugControls DebugControls { get { return m_Instance.debugControls; } }

	public static AnimationCurve LevelEndSpeedCurve { get { return m_Instance.levelEndSpeedCurve; } } 
	public static AnimationCurve LevelWarpSpeedCurve { get { return m_Instance.levelWarpSpeedCurve; } }

	/// <summary>
	/// Reports false when no instance exists yet.
	/// </summary>
	public static bool Paused { get { return Instance != null && Instance.m_Paused; } }

	/// <summary>
	/// True from the frame Update starts the result coroutine until the session ends. In the single
	/// frame between ActivateGameOver and the next Update, only m_GameOverPending is set, so this
	/// still returns false.
	/// </summary>
	public static bool IsGameOver()
	{
		return Instance.m_GameOverSetting || Instance.m_ShowGameOver || Instance.m_GameOver;
	}

	void Start()
    {
		// Registers the instance, marks setup as needed and clears any forced purchase screen left
		// from earlier.
		m_Instance = this;
        s_Init = true;
        PopUp.ForcedPurchaseScreen = EPopupType.Invalid;
        
        // With music enabled the sky is plainSky; otherwise it is gradientSky.
        if (SaveManager.Music) RenderSettings.skybox = plainSky;
        else RenderSettings.skybox = gradientSky;

		s_Activate = true;
	}

	private void StartGame()
	{
		// Set before the coroutine starts, so Update's Entering check returns at once while
		// loading runs. RestartTransition also ends here.
		s_Entering = true;
		StartCoroutine(FadeToGame());
	}

	private void Init()
	{
		// Runs its body only when Start has set s_Init, so a restart does not create a second
		// Level object. The level gets its dust values before its own Init.
		if (s_Init)
		{
			// We have many Components/Scripts – Its much faster to access stuff from here
			m_SceneCameraTransform = sceneCameraScript.gameObject.transform;
			m_BackgroundCameraTransform = cameraBackground.gameObject.transform;
		
			// Add components
			GameObject levelObj = new GameObject("Level");
			m_Level = levelObj.AddComponent<LevelPhase>();
			m_Level.SetParticleAttributes(normalDustSize, warpDustSize, warpDustSpeedMultiplier, overdriveDustSpeedMultiplier);
			m_Level.Init();
            sharedAssets.Init();
			popUpManager.Reset(EPopupType.NewRecord);
			popUpManager.Reset(EPopupType.LevelUp);
			laneWarningManager.Init();
			sideWarningManager.Init();
			missionManager.Init();
            floatingText.Init();
            blinkingText.Init();
			hudOrbAdder.Init();
			hudConsumableAdder.Init();
			boosterActivation.Init();
			tutorial.Init();
			ConsumableData.SetRandomTypes();
			s_Init = false;
		}
	}

	// Update is called once per frame
	void Update()
	{
		// Handled first and returned from, so nothing else in Update runs on the frame the session
		// starts.
		if (s_Activate)
		{
			StartGame();
			s_Activate = false;
			return;
		}

		if (Entering)
			return;

		// This is used when:
		//     A local high score (lower than world high score) has been achieved and a level up is gained => sequential popups are needed
		//     A resurrection has been done and it takes one full musical phrase to show the High Score popup, but a XP popup is shown prior that
		if (m_GameOverPending)
		{
			// Starts the result coroutine exactly once. m_GameOverSetting then holds back the
			// popup queue until that coroutine clears it and raises m_ShowGameOver.
			StartCoroutine(UpdatePendingGameOver());
			m_GameOverPending = false;
			m_GameOverSetting = true;
		}
		if (! m_GameOverSetting) // Show next popups
		{
			if (m_ShowNewRecord || m_ShowLevelUp || m_ShowGameOver) 
			{
				// Example: with m_GameEndTimer at 0.75 and 60 frames per second, about 45 frames
				// pass before the first popup. When the timer runs out while main music is fading
				// out, that fade is stopped.
				if (m_GameEndTimer > 0f)
				{
					m_GameEndTimer -= Time.deltaTime;
					if (m_GameEndTimer <= 0f && soundManager.IsFadingOutMusicMain())
						soundManager.StopFadeOutMain();
				}
				else // Show one popup at a time
				{
					// Only one result popup is open at a time. Each flag is cleared as its popup
					// starts, so the next one waits until the previous one is no longer visible.
					if (! (popUpManager.Visible(EPopupType.NewRecord) ||
					       popUpManager.Visible(EPopupType.LevelUp)   ||
					       popUpManager.Visible(EPopupType.GameOver)))
					{
						if (m_ShowNewRecord)
						{
							StartCoroutine(popUpManager.Show(EPopupType.NewRecord));
							m_ShowNewRecord = false;
						}
						else if (m_ShowLevelUp)
						{
							StartCoroutine(popUpManager.Show(EPopupType.LevelUp));
							m_ShowLevelUp = false;
						}
						else if (m_ShowGameOver)
						{
							// After this, the m_GameOver block below keeps the GameOver popup in
							// place.
							ShowGameOverPopUp(true);
							m_ShowGameOver = false;
							m_GameOver = true;
						}
					}
				}
			}
		}

		// Example: after the Feedback or NoLives popup closes, nothing is visible or opening, so
		// GameOver opens again, unless a forced purchase screen is pending. Game-over music starts
		// only if music is enabled and main music is not already playing.
		if (m_GameOver && ! s_FadingOut && ! s_Exiting)
		{
			if (! s_FadingOut && SaveManager.Music && ! soundManager.IsPlayingMusicMain)
				soundManager.PlayMusicGameOver();

			if (! popUpManager.IsOpening() && ! popUpManager.Visible() && PopUp.ForcedPurchaseScreen == EPopupType.Invalid)
				ShowGameOverPopUp(true);
		}

		// The confirmation takes the screen on its own, hiding Pause or GameOver beneath it.
		// ExitConfirmationNo brings back whichever one applies.
		if (popUpManager.Visible(EPopupType.YesNo))
		{
			if (popUpManager.Visible(EPopupType.Pause))
			   popUpManager.Hide(EPopupType.Pause);
			else if (popUpManager.Visible(EPopupType.GameOver))
			   popUpManager.Hide(EPopupType.GameOver);

			if (m_HideConfirmation)
			{
				popUpManager.Hide(EPopupType.YesNo);
				m_HideConfirmation = false;
			}
		}

		// The Android back key closes the topmost result popup first. From GameOver it leaves for
		// the menu; otherwise it pauses and asks for confirmation. It is ignored while the
		// confirmation is already open. Promo mode leaves input inactive and has no popups to show.
		if (GameSettings.AndroidDevice && !Tuner.PromoMode && Input.GetKeyUp(KeyCode.Escape))
		{
			if (popUpManager.Visible(EPopupType.NewRecord))
			{
				popUpManager.ForceClose(EPopupType.NewRecord);
			}
			else if (popUpManager.Visible(EPopupType.LevelUp))
			{
				popUpManager.ForceClose(EPopupType.LevelUp);
			}
			else if (popUpManager.Visible(EPopupType.GameOver))
			{
				popUpManager.Hide(EPopupType.GameOver);
				GoToMainMenu();
			}
			else if (! popUpManager.Visible(EPopupType.YesNo))
			{
				// Pausing first sets m_Paused, so "No" returns to the Pause popup. If the player
				// is already killed, OnPauseEnabled returns early and m_Paused stays false, so
				// "No" falls back to GameOver when m_GameOver is set.
				if (! m_Paused)
					OnPauseEnabled();
				OnExitConfirmation();
			}
		}
	}
	
	void OnDestroy()
	{
		// Forces a full collection when the scene object is destroyed, but only if Tuner enables
		// it.
		if (Tuner.EnableGarbageCollection)
			GC.Collect();
	}

	/// <summary>
	/// Used only on the way to the main menu. It empties the HUD distances, player, effects and the
	/// listed prefab pools, whereas a restart returns objects to their pools instead.
	/// </summary>
	void Clear()
	{
		hudDistances.Clear(true);
		playerManager.Clear();
		particleManager.Clear();
		shakeManager.Clear();
		fireworks.Clear();
		prefabBackgroundObjects.Clear();
		prefabCars.Clear();
		prefabChasers.Clear();
		prefabInterceptors.Clear();
		prefabKaiku.Clear();
        prefabParticles.Clear();
		prefabPickups.Clear();
		prefabPillars.Clear();
		prefabStructures.Clear();
		prefabTouchEffects.Clear();
		prefabTrains.Clear();
		prefabTunnelPieces.Clear();
        laneWarningManager.Clear();
		sideWarningManager.Clear();
	}

	/// <summary>
	/// Static helper for the player's destruction. It needs both the instance and the level to
	/// exist.
	/// </summary>
	public static void SetPlayerDestroyedSpeed()
    {
        Game.Level.SetLevelSpeed(true);
        Game.Level.GameOverDust();
        Game.SpeedManager.SetSpeedShift (ESpeedShift.PlayerExplosion);
    }

	/// <summary>
	/// Called in FadeToGame after the fader's EFade.Out run, giving each camera back its own layer
	/// mask and turning the skybox camera back on.
	/// </summary>
	public void EnableCameras()
	{
		cameraOrtho.cullingMask = orthoLayers.value;
		cameraScene.cullingMask = sceneLayers.value;
		cameraBackground.cullingMask = backgroundLayers.value;
		cameraMusicBeat.cullingMask = musicBeatLayers.value;

		cameraSkybox.gameObject.SetActive(true);
	}

	/// <summary>
	/// Leaves only the ortho camera drawing, limited to fadeLayers, while the loading screen covers
	/// the switch.
	/// </summary>
	public void DisableCameras()
	{
		cameraOrtho.cullingMask = fadeLayers.value;
		cameraScene.cullingMask = emptyLayers.value;
		cameraBackground.cullingMask = emptyLayers.value;
		cameraMusicBeat.cullingMask = emptyLayers.value;

		cameraSkybox.gameObject.SetActive(false);
	}

	/// <summary>
	/// In the tutorial the tutorial handles game over, skipped if it is already at the GameOver or
	/// Restart step so repeated calls do nothing. Otherwise this only raises a flag, and Update
	/// does the rest on its next frame.
	/// </summary>
	public void ActivateGameOver()
	{
		if(SaveManager.IsTutorial())
        {
            if (tutorial.TutorialStep != ETutorialStep.GameOver && tutorial.TutorialStep != ETutorialStep.Restart)
				tutorial.GameOver();
        } else
		   m_GameOverPending = true;
	}

	/// <summary>
	/// Works out the run's results in a fixed order: final score and stats, XP, record check,
	/// level-up popup data, then GameOver popup data. Finally it sets the end timer and releases
	/// Update's popup queue.
	/// </summary>
	IEnumerator UpdatePendingGameOver()
	{
		ScoreManager.CalculateFinalScore();
		int score       = ScoreManager.FinalScore;
		int distance    = m_Level.TraveledDistance;
		int orbs        = (int)PlayerManager.OrbsForStats;
        int   cubes     = PlayerManager.CubesForStats;
        
		// Experience Points
		score = ExperienceData.GetMultipliedScore(score); // The multiplier is earned on higher levels
		// Example: a multiplied score of 12,345 gives 123.45 and an XP gain of 123. A score of 250
		// gives 2.5, which AwayFromZero rounds to 3 rather than 2.
		float xpIncrease = score/100f; // score / 100.0f
		int xpGain = (int)Math.Round(xpIncrease, 0, MidpointRounding.AwayFromZero);

		// Calculate and show NEW RECORD if needed
		// NOTE: 
		// Global leaderboards can not be synchronized
		// so it is updated when requested from server in the first run operation
		// Currently, there is:
		// a Local high score
		// + a Game Center/Google Play world high score (learned from server)
		if (IsLeaderboard() && SaveManager.WorldHighScore == -1) // Leaderboard
		{
		}

		// The multiplied score is compared here, and it must be strictly greater, so equalling the
		// best score is not a record. Both world and local high scores are then written.
		int topScore = SaveManager.BestHighScore;
		if (score > topScore) // GLOBAL HIGH SCORE
		{
			m_ShowNewRecord = true;
			popUpManager.NewRecord.SetStats (topScore, score);
			SaveManager.WorldHighScore = score;
			SaveManager.LocalHighScore = score;
		}

		// Update progress data and check if experience gain implies level up
		if (SaveManager.CheckNextLevel(xpGain))
		{
			// This must be read after NewRecord.SetStats above, which decides the refill. It counts
			// only when this run set a record; otherwise NewRecord holds an earlier record's flag.
			bool highscoreRefill = m_ShowNewRecord && popUpManager.NewRecord.RefillLives; // Set in NewRecord.SetStats
			// The level-up is queued here, but Update shows it only after any NewRecord popup has
			// closed.
			m_ShowLevelUp = true;
			popUpManager.LevelUp.SetStats(highscoreRefill );
			// Waits one physics step at a time until the LevelUp popup stops reporting that it is
			// opening.
			while (popUpManager.IsOpening(EPopupType.LevelUp))
				yield return new WaitForFixedUpdate(); // needed FixedUpdate for any WaitForSeconds inside
		}

		// XP data is set after level data as it can say "complete!"
		yield return StartCoroutine(popUpManager.GameOver.SetStats(score, distance, xpGain, orbs, cubes));
		yield return new WaitForFixedUpdate(); // Wait for the extra Update() in ExperiencePopUp.SetStats
		// Once the resurrection count reaches Tuner.AllowedResurrectCount, the short 0.75 s wait
		// applies; otherwise Tuner.GameOverWaitTime does.
		if (playerManager.ResurrectCount >= Tuner.AllowedResurrectCount)
			m_GameEndTimer = 0.75f; // Make sense to hide game over sounds fast
		else
			m_GameEndTimer = Tuner.GameOverWaitTime; // Time to pop-ups appear + time to a song phrase to wait
		
		TextStripe.FadeOut();
		// Cleared last, so Update starts the popup queue only after every stat and the timer are
		// in place.
		m_GameOverSetting = false;
		m_ShowGameOver = true;
	}
    
    private bool IsLeaderboard()
    {
        return false;
    }

	public void CheatBoostOn()
	{
		// The cheat speed changes apply only while a player exists.
		if (playerManager.Player)
		{
			m_Level.SetCheatBoost();
		}
	}

	public void CheatBoostOff()
	{
		if (playerManager.Player)
		{
			m_Level.SetNormalSpeed();
		}
	}

	/// <summary>
	/// GoToMainMenuTransition does the fading, loading-screen setup and scene change.
	/// </summary>
	public void GoToMainMenu()
	{
		s_Exiting = true; // Not FadingOut because it prevents ActivateGameOver() process
		s_FadingOut = true;
		if (soundManager.IsPlayingMusicMain)
			soundManager.SetFadeOutMain(EMusicFade.Fast);
	    StartCoroutine(GoToMainMenuTransition());
	}

	public void Restart()
	{
		// Both branches set s_FadingOut and run RestartTransition. Only the non-tutorial branch
		// closes GameOver and fades main music, and RestartTransition takes a life only outside
		// the tutorial.
		if(SaveManager.IsTutorial())
		{
			s_FadingOut = true;
			StartCoroutine(RestartTransition());
		} else
		{
			// Close pop-ups (mainly reward pop-ups)
			popUpManager.Hide(EPopupType.GameOver);
			if (soundManager.IsPlayingMusicMain)
			   soundManager.SetFadeOutMain(EMusicFade.Fast);
		   s_FadingOut = true;
		   StartCoroutine(RestartTransition());
		}
	}

    public void CloseNoLivesPopUp()
    {
 		// GameOver starts opening before NoLives is hidden, so the popup check in Update never
 		// finds an empty screen in between.
 		ShowGameOverPopUp(true);
       popUpManager.Hide(EPopupType.NoLives);
    }

	public void CloseFeedbackPopUp()
	{
		// Show next pop-up
		if (m_GameOver)
			ShowGameOverPopUp(true);

		// Close this pop-up
		popUpManager.Hide(EPopupType.Feedback);
	}

	private void ShowGameOverPopUp(bool enable)
	{
		if (enable)
			StartCoroutine(popUpManager.Show(EPopupType.GameOver));
		else
			popUpManager.Hide(EPopupType.GameOver);
	}

	/// <summary>
	/// Each track gets a very fast fade only if it is playing and not already fading. A second
	/// call, as in GoToMainMenuTransition, therefore does not restart a fade.
	/// </summary>
	private void FadeOutMusic()
	{
		if (soundManager.IsPlayingMusicMain && ! soundManager.IsFadingOutMusicMain())
			soundManager.SetFadeOutMain(EMusicFade.VeryFast);
		if (soundManager.IsPlayingMusicSecondary && ! soundManager.IsFadingOutMusicSecondary())
			soundManager.SetFadeOutSecondary(EMusicFade.VeryFast);
	}

	void OnFeedback()
	{
		// Feedback replaces GameOver on screen; CloseFeedbackPopUp brings GameOver back.
		StartCoroutine(popUpManager.Show(EPopupType.Feedback));
		if (popUpManager.Visible(EPopupType.GameOver))
			popUpManager.Hide(EPopupType.GameOver);
	}
	
	void OnPauseEnabled()
	{
        // No pause once the player is dead, because the bullets and HUD being frozen may no longer
        // exist, nor in promo mode, which builds no ship and whose level always updates.
        if (playerManager.PlayerKilled || Tuner.PromoMode) return;

		// Bullets, HUD and audio are frozen one by one instead of stopping time.
		// ContinueTransition undoes these same steps.
		playerManager.Player.FreezeBullets();
		enemyManager.FreezeBullets();
		playerManager.ShowHud(false, false);
		soundManager.PauseMusic();
		soundManager.PauseAudio();

        // Screen Pauses
        m_Paused = true;
        StartCoroutine(popUpManager.Show(EPopupType.Pause));
        // Lets the device sleep by its own setting while paused; ContinueTransition and
        // OnApplicationPause(false) restore NeverSleep.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
	
	void OnPauseDisabled()
	{
        // ContinueTransition resumes play only once the Pause popup reports that it is fully
        // hidden.
        popUpManager.Hide(EPopupType.Pause);
		StartCoroutine(ContinueTransition());
	}

	void OnExitConfirmation()
	{
		string confirmation = TextData.GetText("TID_INGAME_EXIT_CONFIRMATION");
		// Gives YesNo this GameObject and the names of the two handlers below as its answers.
		// Pause is hidden so only the confirmation shows.
		popUpManager.YesNo.SetStats (confirmation, gameObject, "ExitConfirmationYes", "ExitConfirmationNo");
		popUpManager.Hide(EPopupType.Pause);
		StartCoroutine(popUpManager.Show(EPopupType.YesNo));
	}

	void ExitConfirmationYes()
	{
		if (popUpManager.Visible(EPopupType.YesNo))
			popUpManager.Hide(EPopupType.YesNo);

		// Banks the run's collected orbs and cubes before leaving, then zeroes the counters so
		// they cannot be added twice. The float orb count is truncated, so 12.7 adds 12.
		int orbs = (int)PlayerManager.OrbsPerRun;
		int cubes = PlayerManager.CubesPerRun;
		SaveManager.AddOrbs(orbs);
		SaveManager.AddCubes(cubes);
		PlayerManager.OrbsPerRun = 0f;
		PlayerManager.CubesPerRun = 0;

		GoToMainMenu();
	}

	void ExitConfirmationNo()
	{
		// Restores whatever the confirmation covered: Pause if paused, else GameOver if the run is
		// over, else nothing.
		if (m_Paused) 
			StartCoroutine(popUpManager.Show(EPopupType.Pause));
		else if (m_GameOver)
			ShowGameOverPopUp(true);

		popUpManager.Hide(EPopupType.YesNo);
	}

	/// <summary>
	/// This pause system is INCOMPATIBLE with Time.timeScale = 0f because it would then be paused forever
	/// And also there are physics stuff in consequence like wheels and their sounds and textures
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// No pause popup while the loading screen is active. OnPauseEnabled itself also
			// refuses when the player is killed or in promo mode.
			if (! LoadingScreen.Active)
				OnPauseEnabled();
	    }
		else
		{
			// Keep the screen on
	        Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
	}

	#region LOADING

	IEnumerator LoadPrefabs(PrefabsCoreScript script, string debugText)
	{
		// Initializes one prefab set, then waits a physics step.
		script.Initialize();
		yield return new WaitForFixedUpdate();
	}

	IEnumerator FadeToGame()
	{
		// Every prefab set is initialized in the same frame, before Init and the per-run data that
		// follow.
		prefabBackgroundObjects.Initialize();
		prefabStructures.Initialize();
		prefabTunnelPieces.Initialize();
		prefabCars.Initialize();
		prefabCopters.Initialize();
		prefabChasers.Initialize();
		prefabInterceptors.Initialize();
		prefabTrains.Initialize();
		prefabPillars.Initialize();
		prefabKaiku.Initialize();
		prefabPickups.Initialize();
		prefabParticles.Initialize();
		prefabTouchEffects.Initialize();
		prefabShips.Initialize();
		prefabWeapons.Initialize();

		Init();
		PocketData.Instance.MoveToNextPocket();
		CrateData.SetGameRewards();
		tunnelSegments.Activate();
		inGameBackground.Activate();
        backgroundEffect.Active = false;

		// Polls each physics step with no time limit until the player can be activated and
		// missions are initialized.
		while (! playerManager.ReadyToActivate || ! missionManager.Initialized)
			yield return new WaitForFixedUpdate();

        hudDistances.Activate();
		playerManager.Activate();
		// Promo mode runs only the level and player, with no HUD, touch input, scoring, missions
		// or bombs.
		if (!Tuner.PromoMode)
		{
			fireworks.CreateFireworks();
			hudScore.Activate();
			hudOrbs.Activate();
			touchControlScript.Activate();
			scoreManager.Activate();
			shakeManager.Activate();
			MissionData.Instance.Reset();
			missionManager.Activate();
			bombManager.Activate();
		    TextStripe.Instance.Reset();
		}
		
		// Clears every per-run flag so a restarted run begins with no queued popups, pending game
		// over or pause.
		m_ShowNewRecord = false;
		m_ShowLevelUp = false;
		m_ShowGameOver = false;
        m_GameOverPending = false;
        m_GameOverSetting = false;
        m_GameOver = false;
        m_Paused = false;
		m_HideConfirmation = false;

		// This sync is only useful when the initial LoadingScreen shows progress, otherwise a silence attenuates the sound coming from units activation
		if (LoadingScreen.IsProgressShown())
		{
			// Here first game loading ends
			while (!LoadingScreen.SceneLoaded)
				yield return new WaitForFixedUpdate();
			yield return new WaitForSeconds(0.25f); // Give time to quit "LoadingMenu" in case it is, so it does not jam the transition
		}

        // Cameras are enabled only after this fader run completes, and the level and structures
        // are activated after that.
        BlackScreenFaderPopUp.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.Out));

		yield return new WaitForFixedUpdate();
		LoadingScreen.Instance.Disable();
		EnableCameras();
		m_Level.Activate();
		structureManager.Activate();

		s_FadingOut = false; // -> Show in game stuff here
		s_Exiting = false;
		// Clearing s_Entering last lets Update's per-frame logic run again.
		s_Entering = false;

        // Debug only: records the end time, writes the load duration and shows it in seconds.
        if (Tuner.DebugInGameLoading)
        {
            yield return new WaitForFixedUpdate();
            InGameLoadingWriter.Instance.EndTime = System.DateTime.UtcNow;
            InGameLoadingWriter.Instance.PrepareToWrite();
            InGameLoadingWriter.Instance.Write(InGameLoadingWriter.Instance.LoadingTime.ToString());
            InGameLoadingWriter.Instance.Close();
            debugLoadTime.SetText(InGameLoadingWriter.Instance.Data + " s");
            debugLoadTime.Show();
        }
	}
	#endregion

    #region TRANSITION

    // First Pause... mix of interactions that result in pausing or unpausing
    // => mute audio and physics by freezing time
    // => open and close pause menu pop-up
    // Then Transition... execute after button is pressed
    IEnumerator ContinueTransition()
    {
        // Checks each physics step until the Pause popup is hidden, then undoes OnPauseEnabled's
        // freezing, HUD, audio and sleep changes in one pass.
        bool looping = true;

        while (looping)
        {
            if (popUpManager.Hidden(EPopupType.Pause))
            {
                playerManager.Player.UnfreezeBullets();
                enemyManager.UnfreezeBullets();
                playerManager.ShowHud(true, false);
                soundManager.ResumeLevelMusic(false);
                soundManager.ResumeAudio();
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
                m_Paused = false;
                looping = false;
            }
            yield return new WaitForFixedUpdate(); // needed FixedUpdate for any WaitForSeconds inside
        }
    }

	IEnumerator RestartTransition()
	{
		// Fades, marks the session as exiting, silences audio and disables cameras before the
		// loading screen appears.
		BlackScreenFaderPopUp.FastFadeDuration();
		yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.Out));
		yield return new WaitForFixedUpdate();

		s_Exiting = true;
		soundManager.PauseAudio();

		DisableCameras();

		TextStripe.Instance.Reset();
		fireworks.HideFireworks();
		if (!SaveManager.IsTutorial())
		{
			// Each non-tutorial restart costs a life.
			SaveManager.LoseLife();
		}

        LoadingScreen.Instance.Enable();

        // Waits until the loading screen is ready. Restarts show it without progress, which also
        // makes FadeToGame skip its scene-load wait.
        while (! LoadingScreen.Instance.IsReady())
			yield return new WaitForFixedUpdate();
		LoadingScreen.ShowProgress(false);
		LoadingScreen.Instance.Show();

		yield return new WaitForFixedUpdate();

		BlackScreenFaderPopUp.FastFadeDuration();
		yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.In));
		yield return new WaitForFixedUpdate();

		// Cleanup runs behind the loading screen: hazards, trails and the camera are reset, and
		// pooled world objects are returned rather than destroyed.
		shakeManager.Clear();
		hudDistances.Clear(false);
		m_Level.DisableHazards();
		particleManager.RemoveTrails();

		sceneCameraScript.Reset();
		inGameBackground.ReturnAll();
		tunnelSegments.ReturnAll();
		structureManager.ReturnAll();
		enemyManager.ReturnAll();
		orbManager.ReturnAll();
		pickupManager.ReturnAll();

		// Enters FadeToGame again; s_Init is already false, so Init's one-time setup is skipped.
		StartGame();
	}

	IEnumerator GoToMainMenuTransition()
	{
		// Buttons are blocked first so no popup action can start another transition during the
		// fade.
		sharedAssets.BlockButtons(true);
		yield return new WaitForFixedUpdate();

		FadeOutMusic();

		BlackScreenFaderPopUp.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.Out));
		yield return new WaitForFixedUpdate();

		s_Exiting = true;
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

        // Calls FadeOutMusic again before pausing audio; tracks already fading are left as they
        // are.
        FadeOutMusic();
        soundManager.PauseAudio();

		DisableCameras();

		LoadingScreen.Instance.Enable();
		while (! LoadingScreen.Instance.IsReady())
			yield return new WaitForFixedUpdate();
        
        // The menu load shows progress, unlike a restart.
        LoadingScreen.SceneLoader = sceneLoader;
		LoadingScreen.ShowProgress(true);
		LoadingScreen.Instance.Show();

		yield return new WaitForFixedUpdate();

		BlackScreenFaderPopUp.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.In));
		yield return new WaitForFixedUpdate();

		Tuner.EnableKaikuEasterEgg = false;
	    TextStripe.Instance.Reset();

	    fireworks.HideFireworks();
		// With the screen covered, pools and menu colours are reset before the "Menus" scene
		// starts loading.
		Clear();
	    ColorData.Instance.ResetMenuColors();

		LoadingScreen.Instance.StartLoading("Menus");
	}

    #endregion
}
