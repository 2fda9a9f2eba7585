using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------------------------

public class Tuner : MonoBehaviourSingletonPersistent<Tuner>
{
	//-------------------------------------------------------------------------
	// public static
	//-------------------------------------------------------------------------

	public static int		LIFE_TIMER_MINUTES_MAX = 10;
	public static int		DEFAULT_PLAYER_LIVES_MAX = 10;
	public static int		LIVES_PER_LEVEL_UP = 1;
	public static int		PLAYER_STAT_DIGITS = 6;
	public static int		FRIEND_PROFILE_SIZE = 200;

	public static int		DAILY_REWARD_NORMAL_TIME = 24; // hr
	public static int		DAILY_REWARD_MULTIPLY_TIME_MIN = 20; // hr
	public static int		DAILY_REWARD_MULTIPLY_TIME_MAX = 36; // hr
	public static int		DAILY_REWARD_VALUE_MAX = 7;

	public static float	MENU_TRANSITION_TIMER_MARGIN = 0.00025f;

	//-------------------------------------------------------------------------
	// public
	//-------------------------------------------------------------------------

	public static float		ServerConnectMaxTime
		{get {return Instance.serverConnectMaxTime;}}

	public static float		MenuTransitionTime
		{get {return Instance.menuTransitionTime;}}
	public static float		MenuTransitionLength
		{get {return Instance.menuTransitionLength;}}
	public static float		ShipTransitionLength
		{get {return Instance.shipTransitionLength;}}
	public static float		MenuPressTime
		{get {return Instance.menuPressTime;}}
	public static float		MenuPressScale
		{get {return Instance.menuPressScale;}}
	public static float		MenuShipZoomTime
		{get {return Instance.menuShipZoomTime;}}
	public static float		MenuShipLaunchRotationTime
		{get {return Instance.menuShipLaunchRotationTime;}}
	public static float		MenuShipLaunchAfterburnTime
		{get {return Instance.menuShipLaunchAfterburnTime;}}
	public static float		MenuShipLaunchMoveTime
		{get {return Instance.menuShipLaunchMoveTime;}}

	public static float		LeaderboardAreaWidth
		{get {return Instance.leaderboardAreaWidth;}}
	public static float		LeaderboardAreaHeight
		{get {return Instance.leaderboardAreaHeight;}}

	public static float		MenuShipNudgeX
		{get {return Instance.menuShipNudgeX;}}
	public static float		MenuShipNudgeY
		{get {return Instance.menuShipNudgeY;}}
	public static float		MenuShipStartX
		{get {return Instance.menuShipStartX;}}
	public static float		MenuShipStartY
		{get {return Instance.menuShipStartY;}}
	public static float		MenuShipStartZ
		{get {return Instance.menuShipStartZ;}}
	public static float		MenuShipScaleMultiplier
		{get {return Instance.menuShipScaleMultiplier;}}

	public static float		PopUpAppearTime
		{get {return Instance.popUpAppearTime;}}

	public static float		HudFadeTime
		{get {return Instance.hudFadeTime;}}
	public static float		DistanceStayTime
		{get {return Instance.distanceStayTime;}}
	public static float		HudBackgroundAlpha
		{get {return Instance.hudBackgroundAlpha;}}

	public static float		BackgroundFlashTime
		{get {return Instance.backgroundFlashTime;}}
	public static float		TunnelFlashTime
		{get {return UnityEngine.Random.Range(
			Instance.tunnelFlashTimeMin, Instance.tunnelFlashTimeMax);}}

	public static EObstacleType[]	EnemyPriorityOrder
		{get {return Instance.enemyPriorityOrder;}}
	public static int		TopDroneBulletDamage
		{get {return Instance.topDroneBulletDamage;}}
	public static float		PlayerTargetArea
		{get {return Instance.playerTargetArea;}}
	public static int		ClosestFriendDistanceToRace
		{get {return Instance.closestFriendDistanceToRace;}}
	public static float		PlayerExplosionTime
		{get {return Instance.playerExplosionTime;}}
	public static float		BoosterActivationTime
		{get {return Instance.boosterActivationTime;}}
	public static float		ShieldMusicSpeedTime
		{get {return Instance.shieldMusicSpeedTime;}}
	public static float		RiskyDodgeTime
		{get {return Instance.riskyDodgeTime;}}
	public static float		OverDriveSensitivity
		{get {return Instance.overDriveSensitivity;}}
	public static float		OverDriveFlipTime
		{get {return Instance.overDriveFlipTime;}}
	public static float		BombActivationTime
		{get {return Instance.bombActivationTime;}}
	public static float		BombBlastTime
		{get {return Instance.bombBlastTime;}}
	public static float		GameOverWaitTime
		{get {return Instance.gameOverWaitTime;}}

	public static int		DefaultLevelUpExp
		{get {return Instance.defaultLevelUpExp;}}

	public static float		FireworksDepth
		{get {return Instance.fireworksDepth;}}

	public static int		ScoreEvadeTrainMultiplier
		{get {return Instance.scoreEvadeTrainMultiplier;}}
	public static int		ScoreDestroyTrainMultiplier
		{get {return Instance.scoreDestroyTrainMultiplier;}}
	public static int		ScoreFinishLevel
		{get {return Instance.scoreFinishLevel;}}

	public static int GetEnemyPriorityIndex(ObstacleScript script)
	{
		for (int i = 0; i < Instance.enemyPriorityOrder.Length; ++i)
			if (script.ObstacleType == Instance.enemyPriorityOrder[i])
				return i;

		return 1000;
	}
	public static int GetScore(EObstacleType obstacle, EScoreType type)
	{
		for (int i = 0; i < Instance.m_ScoreData.Count; ++i)
			if (Instance.m_ScoreData[i].obstacleType == obstacle)
				if (Instance.m_ScoreData[i].scoreType == type)
					return Instance.m_ScoreData[i].score;

		return 0;
	}
	public static int GetScore(EObstacleType obstacle, EScoreType type, 
		bool firstPiece, bool backObstacle)
	{
		for (int i = 0; i < Instance.m_ScoreData.Count; ++i)
			if (Instance.m_ScoreData[i].obstacleType == obstacle)
				if (Instance.m_ScoreData[i].scoreType == type)
					if (Instance.m_ScoreData[i].firstPiece == firstPiece)
						if (Instance.m_ScoreData[i].backObstacle == backObstacle)
							return Instance.m_ScoreData[i].score;

		return 0;
	}
	public static int GetOrbReward(ObstacleScript obstacle)
	{
		switch (obstacle.ObstacleType)
		{
		// - orb
		case EObstacleType.Car:
			return Instance.orbRewardCar;
		case EObstacleType.Copter:
			return Instance.orbRewardCopter;
		case EObstacleType.Train:
			return Instance.orbRewardTrain;
		case EObstacleType.Chaser:
			return Instance.orbRewardChaser;
		case EObstacleType.Interceptor:
			{
				var interceptor = (Interceptor)obstacle;
				switch (interceptor.HazardPhase)
				{
				case EHazardZonePhase.Interceptor1:
					return Instance.orbRewardInterceptor1;
				case EHazardZonePhase.Interceptor2:
					return Instance.orbRewardInterceptor2;
				case EHazardZonePhase.Interceptor3:
					return Instance.orbRewardInterceptor3;
				}
				break;
			}
		}

		return 0;
	}

	public static int		ExtremeSpeedStartLevel
		{get {return Instance.extremeSpeedStartLevel;}}

	public static float		TunnelSpeedMultiplier
		{get {return Instance.tunnelSpeedMultiplier;}}
	public static float		EnemyExplosionMoveMultiplier
		{get {return Instance.enemyExplosionMoveMultiplier;}}
	public static float		IntroSpeedMultiplier
		{get {return Instance.introSpeedMultiplier;}}

	public static float		TutorialSpeedMultiplier
		{get {return Instance.tutorialSpeedMultiplier;}}
	public static float		TutorialOrbMarginZ
		{get {return Instance.tutorialOrbMarginZ;}}
	public static float		TutorialEndWaitTime
		{get {return Instance.tutorialEndWaitTime;}}

	public static float		LevelWarpSelectTime
		{get {return Instance.levelWarpSelectTime;}}

	public static float		ResurrectSelectTime
		{get {return Instance.resurrectSelectTime;}}
	public static int		AllowedResurrectCount
		{get {return Instance.allowedResurrectCount;}}

	public static int		MissionsPerSession
		{get {return Instance.missionsPerSession;}}
	public static float		MissionWaitTimeMin
		{get {return Instance.missionWaitTimeMin;}}
	public static float		MissionWaitTimeMax
		{get {return Instance.missionWaitTimeMax;}}
	public static float		MissionDodgeMargin
		{get {return Instance.missionDodgeMargin;}}
	public static float		RiskyDodgeMargin
		{get {return Instance.riskyDodgeMargin;}}

	public static float		CreditsTunnelSpeed
	{
		get {return Instance.creditsTunnelSpeed;}
		set {Instance.creditsTunnelSpeed = value;}
	}
	public static float		CreditsColorTime
		{get {return UnityEngine.Random.Range(
			Instance.creditsColorTimeMin, Instance.creditsColorTimeMax);}}
	public static float		CreditsTextSpeed
		{get {return Instance.creditsTextSpeed;}}
	public static float		CreditsTitleFadeInTime
		{get {return Instance.creditsTitleFadeInTime;}}
	public static float		CreditsTitleFadeOutTime
		{get {return Instance.creditsTitleFadeOutTime;}}
	public static float		CreditsTitleShowTime
		{get {return Instance.creditsTitleShowTime;}}
	public static float		CreditsShowTime
		{get {return Instance.creditsShowTimeMobile;}}


	public static float		PromoColorTime
		{get {return UnityEngine.Random.Range(
			Instance.promoColorTimeMin, Instance.promoColorTimeMax);}}
	public static float		PromoMusicTime
		{get {return UnityEngine.Random.Range(
			Instance.promoMusicTimeMin, Instance.promoMusicTimeMax);}}

	public static float		PauseAfterLevelWarpClosed
		{get {return Instance.pauseAfterLevelWarpClosed;}}

	public static bool		EnableTunnelReflections
		{get {return Instance.enableTunnelReflections;}}
	public static bool		EnablePlayerReflections
		{get {return Instance.enablePlayerReflections;}}
	public static bool		EnableEnemyReflections
		{get {return Instance.enableEnemyReflections;}}

	public static bool		EnableBackgroundObjects
		{get {return Instance.enableBackgroundObjects;}}
	public static bool		EnableBackgroundBuildings
		{get {return Instance.enableBackgroundBuildings;}}
	public static bool		EnableBeatVisualizer
		{get {return Instance.enableBeatVisualizer;}}
	public static bool		EnableTransparency
		{get {return Instance.enableTransparency;}}
	public static bool		EnableExplosionFlash
		{get {return Instance.enableExplosionFlash;}}
	public static bool		EnableFireworks
		{get {return Instance.enableFireworks;}}
	public static bool		EnableTextGlow
		{get {return Instance.enableTextGlow;}}

	public static bool		EnableAboutButton
		{get {return Instance.enableAboutButton;}}
	public static bool		EnableMoreGamesButton
		{get {return Instance.enableMoreGamesButton;}}
	public static bool		EnableGarbageCollection
		{get {return Instance.enableGarbageCollection;}}
	public static bool		EnableOverChargeMode
		{get {return Instance.enableOverChargeMode;}}
	public static bool		DisableTutorial
		{get {return Instance.disableTutorial;}}
	public static bool		ChinaTestBuild
		{get {return Instance.chinaTestBuild;}}
	public static bool		EnableKaikuEasterEgg
		{
			get {return Instance.enableKaikuEasterEgg;}
			set {Instance.enableKaikuEasterEgg = value;}
		}

	public static bool		PromoMode
	{
		get {return Instance.promoMode;}
		set {Instance.promoMode = value;}
	}

	public static bool		CheatWarp
		{get {return Instance.cheatWarp;}}
	public static bool		CheatResurrection
		{get {return Instance.cheatResurrection;}}
	public static bool		CheatInvincible
		{get {return Instance.cheatInvincible;}}
	public static int		CheatOrbs
		{get {return Instance.cheatOrbs;}}
	public static int		CheatCubes
		{get {return Instance.cheatCubes;}}

	public static bool		OutputGame
		{get {return Instance.outputGame;}}
	public static bool		OutputPurchase
		{get {return Instance.outputPurchase;}}
	public static bool		OutputServer
		{get {return Instance.outputServer;}}
	public static bool		OutputFacebook
		{get {return Instance.outputFacebook;}}
	public static bool		OutputGameAnalytics
		{get {return Instance.outputGameAnalytics;}}
	public static bool		DebugFeedbackForm
		{get {return Instance.debugFeedbackForm;}}
	public static bool		DebugNewsMenu
		{get {return Instance.debugNewsMenu;}}
	public static bool		DebugLevelTime
		{get {return Instance.debugLevelTime;}}
	public static bool		DebugInGameLoading
		{get {return Instance.debugInGameLoading;}}
	public static bool		DebugControls
		{get {return Instance.debugControls;}}

	//-------------------------------------------------------------------------
	// private
	//-------------------------------------------------------------------------

	private void Start()
	{
		InitScoreData();

		// defaults
		enableTunnelReflections = false;
		enablePlayerReflections = false;
		enableEnemyReflections = false;
		enableBackgroundObjects = true;
		enableBackgroundBuildings = true;
		enableBeatVisualizer = true;
		enableTransparency = false;
		enableExplosionFlash = true;
		enableFireworks = true;
		enableTextGlow = false;
	}

	//--------------------------------
	// graphics
	//--------------------------------

	public static void SwitchGraphics()
	{
		Instance.SelectNextGraphic();
	}
	public static void SetGraphics(EGraphics graphics)
	{
		Instance.SetSelectedGraphics(graphics);
	}

	private void SelectNextGraphic()
	{
		var graphics = SaveManager.GraphicsSetting;
		switch (graphics)
		{
		case EGraphics.Low:			SaveManager.GraphicsSetting = EGraphics.Medium;	break;
		case EGraphics.Medium:		SaveManager.GraphicsSetting = EGraphics.High;	break;
		case EGraphics.High:		SaveManager.GraphicsSetting = EGraphics.Low;	break;
		case EGraphics.VeryHigh:	SaveManager.GraphicsSetting = EGraphics.Low;	break;
		}
		SetGraphics(SaveManager.GraphicsSetting);
	}
	private void SetSelectedGraphics(EGraphics graphics)
	{
		// defaults
		enableTunnelReflections = false;
		enablePlayerReflections = false;
		enableEnemyReflections = false;
		enableBackgroundObjects = true;
		enableBackgroundBuildings = true;
		enableBeatVisualizer = true;
		enableTransparency = false;
		enableExplosionFlash = true;
		enableFireworks = true;
		enableTextGlow = false;
	}

	//--------------------------------
	// score/orb
	//--------------------------------

	private void InitScoreData()
	{
		m_ScoreData = new List<ScoreData>();
		var data = new ScoreData();

		data.obstacleType = EObstacleType.Pickup;
		data.scoreType = EScoreType.Collect;
		data.score = scoreCollectPickup;
		m_ScoreData.Add(data);

		data.obstacleType = EObstacleType.Car;
		data.scoreType = EScoreType.Evade;
		data.score = scoreEvadeCar;
		m_ScoreData.Add(data);
		data.scoreType = EScoreType.Destroy;
		data.score = scoreDestroyCar;
		m_ScoreData.Add(data);
		
		data.obstacleType = EObstacleType.Copter;
		data.scoreType = EScoreType.Evade;
		data.score = scoreEvadeCopter;
		m_ScoreData.Add(data);
		data.scoreType = EScoreType.Destroy;
		data.score = scoreDestroyCopter;
		m_ScoreData.Add(data);
		
		data.obstacleType = EObstacleType.Chaser;
		data.scoreType = EScoreType.Evade;
		data.score = scoreEvadeChaser;
		m_ScoreData.Add(data);
		data.scoreType = EScoreType.Destroy;
		data.score = scoreDestroyChaser;
		m_ScoreData.Add(data);

		data.obstacleType = EObstacleType.Interceptor;
		data.scoreType = EScoreType.Evade;
		data.score = scoreEvadeInterceptor;
		m_ScoreData.Add(data);
		data.scoreType = EScoreType.Destroy;
		data.score = scoreDestroyInterceptor;
		m_ScoreData.Add(data);

		data.obstacleType = EObstacleType.Pillar;
		data.scoreType = EScoreType.Destroy;
		data.score = scoreDestroyPillar;
		m_ScoreData.Add(data);

		data.obstacleType = EObstacleType.RoadBlock;
		data.scoreType = EScoreType.Evade;
		data.score = scoreEvadeBlock;
		m_ScoreData.Add(data);

		data.backObstacle = false;
		data.obstacleType = EObstacleType.Train;
		data.scoreType = EScoreType.Evade;
		data.score = scoreEvadeTrainFront;
		m_ScoreData.Add(data);
		data.backObstacle = true;
		data.score = scoreEvadeTrainBack;
		m_ScoreData.Add(data);
		data.firstPiece = true;
		data.backObstacle = false;
		data.obstacleType = EObstacleType.Train;
		data.scoreType = EScoreType.Destroy;
		data.score = scoreDestroyTrainEngine;
		m_ScoreData.Add(data);
		data.firstPiece = false;
		data.score = scoreDestroyTrainOther;
		m_ScoreData.Add(data);
	}


	//-------------------------------------------------------------------------
	// private variable
	//-------------------------------------------------------------------------


	//--------------------------------
	// serializable
	//--------------------------------

	#region server

	[SerializeField] float	serverConnectMaxTime;

	#endregion

	#region UI

	//--------------------------------
	// layout
	//--------------------------------

	// - transition
	[SerializeField] float	menuTransitionTime;
	[SerializeField] float	menuTransitionLength;
	[SerializeField] float	shipTransitionLength;
	[SerializeField] float	menuPressTime;
	[SerializeField] float	menuPressScale;

	// - title
	[SerializeField] float	menuShipNudgeX;
	[SerializeField] float	menuShipNudgeY;
	[SerializeField] float	menuShipStartX;
	[SerializeField] float	menuShipStartY;
	[SerializeField] float	menuShipStartZ;
	[SerializeField] float	menuShipScaleMultiplier;
	[SerializeField] float	menuShipZoomTime;
	[SerializeField] float	menuShipLaunchRotationTime;
	[SerializeField] float	menuShipLaunchAfterburnTime;
	[SerializeField] float	menuShipLaunchMoveTime;

	// - leaderboard
	[SerializeField] float	leaderboardAreaWidth;
	[SerializeField] float	leaderboardAreaHeight;

	// - popup
	[SerializeField] float	popUpAppearTime;

	//--------------------------------
	// HUD
	//--------------------------------

	[SerializeField] float	hudFadeTime;
	[SerializeField] float	distanceStayTime;
	[SerializeField] float	hudBackgroundAlpha;

	// - flash
	[SerializeField] float	backgroundFlashTime;
	[SerializeField] float	tunnelFlashTimeMin;
	[SerializeField] float	tunnelFlashTimeMax;

	#endregion

	#region game

	//--------------------------------
	// enemy
	//--------------------------------

	[SerializeField] EObstacleType[]	enemyPriorityOrder;

	[SerializeField] int	topDroneBulletDamage;

	//--------------------------------
	// player
	//--------------------------------

	[SerializeField] float	playerTargetArea;

	[SerializeField] int	closestFriendDistanceToRace;

	[SerializeField] float	playerExplosionTime;

	[SerializeField] float	boosterActivationTime;
	[SerializeField] float	shieldMusicSpeedTime;
	[SerializeField] float	riskyDodgeTime;

	[SerializeField] float	overDriveSensitivity;
	[SerializeField] float	overDriveFlipTime;

	[SerializeField] float	bombActivationTime;
	[SerializeField] float	bombBlastTime;

	[SerializeField] float	gameOverWaitTime;

	//--------------------------------
	// score/exp/orb
	//--------------------------------

	[SerializeField] int		defaultLevelUpExp;

	List<ScoreData>	m_ScoreData;

	[SerializeField] int	scoreCollectPickup;

	[SerializeField] int	scoreEvadeCar;
	[SerializeField] int	scoreEvadeCopter;
	[SerializeField] int	scoreEvadeChaser;
	[SerializeField] int	scoreEvadeInterceptor;
	[SerializeField] int	scoreEvadeTrainFront;
	[SerializeField] int	scoreEvadeTrainBack;
	[SerializeField] int	scoreEvadeBlock;

	[SerializeField] int	scoreDestroyCar;
	[SerializeField] int	scoreDestroyCopter;
	[SerializeField] int	scoreDestroyChaser;
	[SerializeField] int	scoreDestroyInterceptor;
	[SerializeField] int	scoreDestroyTrainEngine;
	[SerializeField] int	scoreDestroyTrainOther;
	[SerializeField] int	scoreDestroyPillar;

	[SerializeField] int	scoreFinishLevel;

	[SerializeField] int	scoreEvadeTrainMultiplier;
	[SerializeField] int	scoreDestroyTrainMultiplier;

	[SerializeField] int	orbRewardCar;
	[SerializeField] int	orbRewardCopter;
	[SerializeField] int	orbRewardTrain;
	[SerializeField] int	orbRewardChaser;
	[SerializeField] int	orbRewardInterceptor1;
	[SerializeField] int	orbRewardInterceptor2;
	[SerializeField] int	orbRewardInterceptor3;
	
	[SerializeField] float	fireworksDepth;


	//--------------------------------
	// other game
	//--------------------------------

	// - speed control
	[SerializeField] int	extremeSpeedStartLevel;
	[SerializeField] float	tunnelSpeedMultiplier;
	[SerializeField] float	enemyExplosionMoveMultiplier;
	[SerializeField] float	introSpeedMultiplier;

	// - tutorial
	[SerializeField] float	tutorialSpeedMultiplier;
	[SerializeField] float	tutorialOrbMarginZ;
	[SerializeField] float	tutorialEndWaitTime;

	// - level warp
	[SerializeField] float	levelWarpSelectTime;
	[SerializeField] float	pauseAfterLevelWarpClosed;

	// - resurrect
	[SerializeField] float	resurrectSelectTime;
	[SerializeField] int	allowedResurrectCount;

	// - missions
	[SerializeField] int	missionsPerSession;
	[SerializeField] float	missionWaitTimeMin;
	[SerializeField] float	missionWaitTimeMax;
	[SerializeField] float	missionDodgeMargin;
	[SerializeField] float	riskyDodgeMargin;

	// - credits
	[SerializeField] float	creditsTunnelSpeed;
	[SerializeField] float	creditsColorTimeMin;
	[SerializeField] float	creditsColorTimeMax;
	[SerializeField] float	creditsTextSpeed;
	[SerializeField] float	creditsTitleFadeInTime;
	[SerializeField] float	creditsTitleFadeOutTime;
	[SerializeField] float	creditsTitleShowTime;
	[SerializeField] float	creditsShowTime;
	[SerializeField] float	creditsShowTimeMobile;

	// - promo
	[SerializeField] float	promoColorTimeMin;
	[SerializeField] float	promoColorTimeMax;
	[SerializeField] float	promoMusicTimeMin;
	[SerializeField] float	promoMusicTimeMax;

	#endregion

	#region switch

	[SerializeField] bool	enableAboutButton;
	[SerializeField] bool	enableMoreGamesButton;
	[SerializeField] bool	enableGarbageCollection;
	[SerializeField] bool	enableOverChargeMode;
	[SerializeField] bool	disableTutorial;
	[SerializeField] bool	chinaTestBuild;

	[SerializeField] bool	cheatWarp;
	[SerializeField] bool	cheatResurrection;
	[SerializeField] bool	cheatInvincible;
	[SerializeField] int	cheatOrbs;
	[SerializeField] int	cheatCubes;

	#endregion

	#region debug

	// - output
	[SerializeField] bool	outputGame;
	[SerializeField] bool	outputPurchase;
	[SerializeField] bool	outputServer;
	[SerializeField] bool	outputFacebook;
	[SerializeField] bool	outputGameAnalytics;
	[SerializeField] bool	debugFeedbackForm;
	[SerializeField] bool	debugNewsMenu;
	[SerializeField] bool	debugInGameLoading;
	[SerializeField] bool	debugLevelTime;
	[SerializeField] bool	debugControls;

	#endregion

	#region graphic

	//--------------------------------
	// graphic settings
	//--------------------------------

	bool	enableTunnelReflections;
	bool	enablePlayerReflections;
	bool	enableEnemyReflections;
	bool	enableBackgroundObjects;
	bool	enableBackgroundBuildings;
	bool	enableBeatVisualizer;
	bool	enableTransparency;
	bool	enableExplosionFlash;
	bool	enableFireworks;
	bool	enableTextGlow;

	#endregion

	bool	enableKaikuEasterEgg;
	bool	promoMode;

#if UNITY_EDITOR
	#pragma warning disable 169
#endif // UNITY_EDITOR
}
