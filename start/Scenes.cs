/*
 * Builds the boot and splash scenes and the shared inspector values every scene builder starts
 * from. Register must run before any scene is built. It keeps the --tuner overrides, resets
 * EngineHost.ScriptOrder so the data singletons sit at -100 and SaveManager at -50, and registers
 * Boot and Splash before calling the three partial Register methods. A scene method gets a
 * SceneBuilder from NewBuilder, whose Values already hold Common's "Type.field" entries, then adds
 * a camera and root objects and calls Finish. Boot also merges the Tuner defaults with the
 * overrides, so a bad override throws while Boot is built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The scenes the code loads, each built from the game's classes, and the values the editor held for them.
	/// </summary>
	public static partial class Scenes
	{
		public const string BOOT = "boot";
		/// <summary>
		/// Also the value of SplashSelection.splash_CHS in Common, so that field names the scene
		/// Register adds here; splash_EN is handed over as a plain string.
		/// </summary>
		public const string SPLASH = "splash_CHS";

		/// <summary>
		/// Maps field name to text. Register stores it and TunerValues reads it on each Boot build;
		/// it stays null until Register runs, so a Boot built before that fails with
		/// NullReferenceException in the foreach.
		/// </summary>
		static IDictionary<string, string> s_Tuner;

		/// <summary>The data singletons parse their files in Start before SaveManager and the rest read them.</summary>
		static readonly Type[] s_DataSingletons = {
			typeof(Tuner), typeof(TextData), typeof(VersionData), typeof(CheatData), typeof(ColorData), typeof(TextColorData),
			typeof(ConsumableData), typeof(CrateData), typeof(DifficultyData), typeof(HintData), typeof(MenuFlowData),
			typeof(MissionData), typeof(OrbFormationData), typeof(PocketData), typeof(PremiumData), typeof(ResurrectData),
			typeof(ShipHullData), typeof(ShipUpgradeData), typeof(WarpData), typeof(CreditsData), typeof(MusicBeatData) };

		static readonly Type[] s_Persistent = {
			typeof(IconUtils), typeof(SocialNetworking), typeof(TextSizeCalculator), typeof(TextStripe), typeof(LoadingScreen),
			typeof(BlackScreenFaderPopUp), typeof(WhiteScreenFaderPopUp), typeof(InGameLoadingWriter), typeof(DailyRewardManager),
			typeof(SaveManager), typeof(LifeTimeUpdater), typeof(IAPAgent) };

		public static void Register(IDictionary<string, string> tuner)
		{
			s_Tuner = tuner;
			EngineHost.ScriptOrder.Clear();
			// The data singletons get a lower order value than SaveManager (-100 against -50),
			// matching the note on s_DataSingletons that they parse their files before SaveManager
			// reads them.
			foreach (Type t in s_DataSingletons) EngineHost.ScriptOrder[t] = -100;
			EngineHost.ScriptOrder[typeof(SaveManager)] = -50;
			EngineHost.RegisterScene(BOOT, Boot);
			EngineHost.RegisterScene(SPLASH, Splash);
			RegisterMenus();
			RegisterInGame();
			RegisterOthers();
		}

		/// <summary>"Menus" (MenusScene.cs).</summary>
		static partial void RegisterMenus();
		/// <summary>"InGame" (InGameScene.cs).</summary>
		static partial void RegisterInGame();
		/// <summary>"Credits", the promo and timed-launch scenes (OtherScenes.cs).</summary>
		static partial void RegisterOthers();

		/// <summary>
		/// Scene methods take their builder from here. Values starts filled by Common, and since it
		/// is a dictionary, a scene may overwrite any of those keys afterwards.
		/// </summary>
		internal static SceneBuilder NewBuilder()
		{
			SceneBuilder b = new SceneBuilder();
			Common(b.Values);
			return b;
		}

		/// <summary>Values shared by the scenes: cameras, texts with parameters, tuning.</summary>
		static void Common(Dictionary<string, object> v)
		{
			// Keys are "Type.field". A value is either the field's value itself or a
			// Func<SceneBuilder, Component, object> for values that need the builder, such as
			// child objects built under the component's transform.
			v["HintData.firstTidNumber"] = 1;
			v["HintData.lastTidNumber"] = 10;
			// LoadText is called for OrbFormationData_0, _1 and _2 each time Common runs, once per
			// new builder, and the array keeps that order.
			v["OrbFormationData.m_SingleColorFile"] = Enumerable.Range(0, 3).Select(i => SceneBuilder.LoadText("OrbFormationData_" + i)).ToArray();
			v["LoadingScreen.textSysLifeCounter"] = SceneBuilder.SysText("%U0/%U1");
			// One prefab per hull from 0 up to, not including, EShipHull.Max, so index i holds
			// hull i; shipScales below uses the same count so both arrays line up.
			v["LoadingScreen.shipPrefabs"] = (Func<SceneBuilder, Component, object>)((b, c) => Enumerable.Range(0, (int)EShipHull.Max).Select(i => b.ShipLookup((EShipHull)i)).ToArray());
			v["LoadingScreen.shipScales"] = Enumerable.Repeat(Vector3.one, (int)EShipHull.Max).ToArray();
			v["LoadingScreen.shipRotationSpeed"] = 30f;
			// The bar starts switched off: each load switches it on first, and Game.FadeToGame waits for a load while it shows (promo loads without it).
			v["LoadingScreen.loadingBarParent"] = (Func<SceneBuilder, Component, object>)((b, c) => { GameObject g = b.Build(b.CurrentField, "", c.transform); g.SetActive(false); return g; });
			v["TextStripe.contentObject"] = SceneBuilder.Children(4, "");
			// Builds one StripeIconLookup child per EStripeIcon value, sorted by value as
			// Enum.GetValues returns them, leaving out None and Max; each child is named "Icon"
			// plus the value's name.
			v["TextStripe.iconLookups"] = (Func<SceneBuilder, Component, object>)((b, c) => Enum.GetValues(typeof(EStripeIcon)).Cast<EStripeIcon>()
				.Where(i => i != EStripeIcon.None && i != EStripeIcon.Max).Select(i =>
				{
					StripeIconLookup l = b.Build("Icon" + i, "StripeIconLookup", c.transform).GetComponent<StripeIconLookup>();
					// iconType is a non-public instance field, so it is set by reflection; if
					// GetField finds no such field it returns null and SetValue throws
					// NullReferenceException.
					typeof(StripeIconLookup).GetField("iconType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(l, i);
					return l;
				}).ToArray());
			v["StripeIconLookup.iconObject"] = SceneBuilder.Prefab("tk2dSprite");
			v["TextStripe.textMeshPrefab"] = SceneBuilder.Prefab("tk2dTextMesh");
			v["TextStripe.textSysBigMeshPrefab"] = SceneBuilder.Prefab("; text: SysFontText");
			v["TextStripe.textSysMediumMeshPrefab"] = SceneBuilder.Prefab("; text: SysFontText");
			v["TextStripe.textSysSmallMeshPrefab"] = SceneBuilder.Prefab("; text: SysFontText");
			v["TextStripe.stripeBlackPrefab"] = SceneBuilder.Prefab("SpriteScale, tk2dSprite; effect: ParticleSystem");
			v["TextStripe.stripeWhitePrefab"] = SceneBuilder.Prefab("SpriteScale, tk2dSprite; effect: ParticleSystem");
			// The full-screen button blocker stands in front of the menus and the HUD (z 0) and behind the popups (z -130).
			v["SharedAssets.buttonBlocker"] = F((x, c) => { GameObject g = x.Build(x.CurrentField, "", c.transform); g.transform.localPosition = new Vector3(0f, 0f, -100f); return g; });
			v["GameSplash.showTime"] = 3f;
			v["SplashSelection.splash_CHS"] = SPLASH;
			v["SplashSelection.splash_EN"] = "splash_EN";
		}

		/// <summary>The inspector values of Tuner: timings, scores and rewards. Cheat, debug and test-build switches stay at the code's defaults.</summary>
		static readonly Dictionary<string, object> s_TunerValues = new Dictionary<string, object> {
			{ "serverConnectMaxTime", 5f }, { "menuTransitionTime", 0.3f }, { "menuTransitionLength", 10f }, { "shipTransitionLength", 10f },
			{ "menuPressTime", 0.1f }, { "menuPressScale", 0.9f }, { "menuShipNudgeX", 0.5f }, { "menuShipNudgeY", 0.5f },
			{ "menuShipStartX", 0f }, { "menuShipStartY", 0f }, { "menuShipStartZ", 10f }, { "menuShipScaleMultiplier", 1f },
			{ "menuShipZoomTime", 0.3f }, { "menuShipLaunchRotationTime", 0.5f }, { "menuShipLaunchAfterburnTime", 0.5f },
			{ "menuShipLaunchMoveTime", 0.5f }, { "leaderboardAreaWidth", 600f }, { "leaderboardAreaHeight", 800f },
			{ "popUpAppearTime", 0.3f }, { "hudFadeTime", 0.3f }, { "distanceStayTime", 2f }, { "hudBackgroundAlpha", 0.5f },
			{ "backgroundFlashTime", 0.2f }, { "tunnelFlashTimeMin", 2f }, { "tunnelFlashTimeMax", 5f },
			{ "enemyPriorityOrder", new[] { EObstacleType.CopterThief, EObstacleType.Pickup, EObstacleType.Interceptor, EObstacleType.Chaser, EObstacleType.Copter, EObstacleType.Car, EObstacleType.Train } },
			{ "topDroneBulletDamage", 10 }, { "playerTargetArea", 150f }, { "closestFriendDistanceToRace", 500 },
			{ "playerExplosionTime", 1.5f }, { "boosterActivationTime", 0.5f }, { "shieldMusicSpeedTime", 1f }, { "riskyDodgeTime", 0.5f },
			{ "overDriveSensitivity", 1f }, { "overDriveFlipTime", 0.5f }, { "bombActivationTime", 0.5f }, { "bombBlastTime", 1f },
			{ "gameOverWaitTime", 1.5f }, { "defaultLevelUpExp", 1000 },
			{ "scoreCollectPickup", 50 }, { "scoreEvadeCar", 10 }, { "scoreEvadeCopter", 10 }, { "scoreEvadeChaser", 20 },
			{ "scoreEvadeInterceptor", 20 }, { "scoreEvadeTrainFront", 30 }, { "scoreEvadeTrainBack", 30 }, { "scoreEvadeBlock", 10 },
			{ "scoreDestroyCar", 50 }, { "scoreDestroyCopter", 50 }, { "scoreDestroyChaser", 80 }, { "scoreDestroyInterceptor", 80 },
			{ "scoreDestroyTrainEngine", 100 }, { "scoreDestroyTrainOther", 30 }, { "scoreDestroyPillar", 40 }, { "scoreFinishLevel", 500 },
			{ "scoreEvadeTrainMultiplier", 2 }, { "scoreDestroyTrainMultiplier", 2 },
			{ "orbRewardCar", 5 }, { "orbRewardCopter", 5 }, { "orbRewardTrain", 10 }, { "orbRewardChaser", 10 },
			{ "orbRewardInterceptor1", 10 }, { "orbRewardInterceptor2", 15 }, { "orbRewardInterceptor3", 20 }, { "fireworksDepth", 50f },
			{ "extremeSpeedStartLevel", 5 }, { "tunnelSpeedMultiplier", 1f }, { "enemyExplosionMoveMultiplier", 1f }, { "introSpeedMultiplier", 0.5f },
			{ "tutorialSpeedMultiplier", 0.7f }, { "tutorialOrbMarginZ", 20f }, { "tutorialEndWaitTime", 2f },
			{ "levelWarpSelectTime", 5f }, { "pauseAfterLevelWarpClosed", 1f }, { "resurrectSelectTime", 5f }, { "allowedResurrectCount", 1 },
			{ "missionsPerSession", 3 }, { "missionWaitTimeMin", 5f }, { "missionWaitTimeMax", 10f }, { "missionDodgeMargin", 5f },
			{ "riskyDodgeMargin", 5f }, { "creditsTunnelSpeed", 0.5f }, { "creditsColorTimeMin", 3f }, { "creditsColorTimeMax", 6f },
			{ "creditsTextSpeed", 100f }, { "creditsTitleFadeInTime", 0.5f }, { "creditsTitleFadeOutTime", 0.5f }, { "creditsTitleShowTime", 2f },
			{ "creditsShowTime", 20f }, { "creditsShowTimeMobile", 20f }, { "promoColorTimeMin", 3f }, { "promoColorTimeMax", 6f },
			{ "promoMusicTimeMin", 10f }, { "promoMusicTimeMax", 20f }, { "enableAboutButton", true },
		};

		/// <summary>
		/// Defaults are written first and the --tuner overrides second, so an override wins for the
		/// same field. Override names must match a Tuner instance field, public or not, or
		/// ArgumentException is thrown; the defaults in s_TunerValues are stored without that
		/// check.
		/// </summary>
		static void TunerValues(SceneBuilder b)
		{
			foreach (KeyValuePair<string, object> kv in s_TunerValues) b.Values["Tuner." + kv.Key] = kv.Value;
			foreach (KeyValuePair<string, string> kv in s_Tuner)
			{
				FieldInfo f = typeof(Tuner).GetField(kv.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f == null) throw new ArgumentException("Tuner has no field " + kv.Key);
				b.Values["Tuner." + kv.Key] = TunerValue(f, kv.Value);
			}
		}

		/// <summary>A --tuner value as the field's type; throws when the text is not one.</summary>
		internal static object TunerValue(FieldInfo f, string value)
		{
			// An enum field takes a member name (case-sensitive) or a number through Enum.Parse.
			// Other types go through Convert.ChangeType with InvariantCulture, so "0.5" for a
			// float field gives 0.5f whatever the machine's culture. Types ChangeType can't reach
			// from a string, such as arrays, throw InvalidCastException.
			return f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value) : Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture);
		}

		/// <summary>The first scene: the persistent singletons and SplashSelection.</summary>
		static void Boot()
		{
			SceneBuilder b = NewBuilder();
			b.KeepPrefabs = true;
			// No key from Common starts with "Tuner.", so this merge only adds entries and
			// overwrites none.
			TunerValues(b);
			b.Camera("CameraOrtho", true);
			// Roots go in array order: all data singletons, then s_Persistent, then
			// SplashSelection, which takes its scene names from Common.
			foreach (Type t in s_DataSingletons) b.Root(t);
			foreach (Type t in s_Persistent) b.Root(t);
			b.Root<SplashSelection>();
			b.Finish();
		}

		/// <summary>The splash scene SplashSelection loads.</summary>
		static void Splash()
		{
			// Unlike Boot, this scene gets no Tuner values and no KeepPrefabs: just the camera and
			// GameSplash, whose showTime is 3f from Common.
			SceneBuilder b = NewBuilder();
			b.Camera("CameraOrtho", true);
			b.Root<GameSplash>();
			b.Finish();
		}
	}
}
