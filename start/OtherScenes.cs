using System;
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	/// <summary>"Credits" and the two launcher scenes (PromoLauncher, TimedLaunchInGame).</summary>
	public static partial class Scenes
	{
		public const string CREDITS = "Credits";
		public const string PROMO_LAUNCHER = "PromoLauncher";
		public const string TIMED_LAUNCH = "TimedLaunchInGame";

		/// <summary>The feedback server's stand-in (stubs/FeedbackServer), run in-process for the whole run; every WWW request goes to it.</summary>
		public static FeedbackServer Feedback { get; private set; }

		static partial void RegisterOthers()
		{
			if (Feedback == null)
			{
				Feedback = new FeedbackServer();
				Feedback.Start();
			}
			EngineHost.WwwBaseUrl = Feedback.Url;
			EngineHost.RegisterScene(CREDITS, Credits);
			// Promo mode neither loads nor saves nor counts lives, so its launcher held no SaveManager (whose Start would load before
			// PromoLauncher sets the mode) nor LifeTimeUpdater, shop or daily reward; PromoLauncher never calls TextStripe.Init
			// (whose Update needs it) and promo mode shows no stripes.
			EngineHost.RegisterScene(PROMO_LAUNCHER, () => Launcher(typeof(PromoLauncher), typeof(TextStripe), typeof(SaveManager),
				typeof(LifeTimeUpdater), typeof(DailyRewardManager), typeof(IAPAgent)));
			EngineHost.RegisterScene(TIMED_LAUNCH, () => Launcher(typeof(TimedLaunchInGame)));
			EngineHost.RegisterScene(PROMO_INGAME, () => BuildGame(true));
		}

		/// <summary>
		/// The first scene of the promo or timed-launch build: what the boot scene gives (the data and persistent
		/// singletons, the ortho camera the black fader sits before) with the launcher in place of SplashSelection.
		/// </summary>
		static void Launcher(Type launcher, params Type[] leftOut)
		{
			SceneBuilder b = NewBuilder();
			b.KeepPrefabs = true;
			TunerValues(b);
			b.Values["TimedLaunchInGame.waitTime"] = 3f;
			b.Values["TimedLaunchInGame.showIntro"] = true;
			b.Camera("CameraOrtho", true);
			foreach (Type t in s_DataSingletons) b.Root(t);
			foreach (Type t in s_Persistent) if (Array.IndexOf(leftOut, t) < 0) b.Root(t);
			b.Root(launcher);
			b.Finish();
		}

		/// <summary>A value by the name of the object that carries the field's owner.</summary>
		static Func<SceneBuilder, Component, object> ByOwner(Func<string, object> pick)
		{
			return (b, c) => pick(c.name);
		}

		static LayerMask Mask(params string[] layers)
		{
			int m = 0;
			foreach (string l in layers) m |= 1 << LayerMask.NameToLayer(l);
			return m;
		}

		/// <summary>The credits: CreditsManager with its tunnel, structures and background, and a tap that ends it early.</summary>
		static void Credits()
		{
			SceneBuilder b = NewBuilder();
			Dictionary<string, object> v = b.Values;
			Camera ortho = b.Camera("CameraCredits", true);
			v["CreditsManager.cameraOrtho"] = ortho;
			v["MenuResponderCollision.orthoCamera"] = ortho;
			v["MenuResponderCollision.menuHub"] = null;
			v["MenuResponderCollision.popUpManager"] = null;
			v["MenuTouchScript.menuHub"] = null;
			v["CreditsManager.orthoLayers"] = Mask("hud", "Fader");
			v["CreditsManager.fadeLayers"] = Mask("Fader");
			v["CreditsManager.tunnelLayers"] = Mask("Default", "scene");
			v["CreditsManager.backgroundLayers"] = Mask("background");
			v["CreditsManager.titleSysPrefab"] = SceneBuilder.Prefab("; PixelPerfectResizer/text: SysFontText");
			v["CreditsManager.descriptionSysPrefab"] = SceneBuilder.Prefab("; PixelPerfectResizer/text: SysFontText");
			v["CreditsManager.titleGlow"] = SceneBuilder.Prefab("ParticleSystem");
			v["CreditsManager.descriptionGlow"] = SceneBuilder.Prefab("ParticleSystem");
			v["MaterialScript.colorType"] = ByOwner(n => n.StartsWith("background") ? EMaterialColor.Background
				: n.StartsWith("structure") ? EMaterialColor.Structure : EMaterialColor.Foreground);
			v["InGameBackground.credits"] = true;
			v["StructureManager.credits"] = true;
			v["PrefabTunnelPieces.floorPoolCount"] = 16;
			v["PrefabTunnelPieces.wallPoolCount"] = 16;
			v["PrefabTunnelPieces.asteroidWallCount"] = 4;
			v["PrefabTunnelPieces.floorPrefab"] = SceneBuilder.Prefabs(1, "WorldBuildTunnelPiece, Renderer");
			v["PrefabTunnelPieces.wallPrefab"] = SceneBuilder.Prefabs(1, "WorldBuildTunnelPiece, Renderer");
			v["PrefabTunnelPieces.asteroidWallPrefab"] = SceneBuilder.Prefab("WorldBuildTunnelPiece, Renderer");
			v["PrefabStructures.poolCount"] = 2;
			v["PrefabStructures.structurePrefabs"] = SceneBuilder.Prefabs(2, "StructureScript, Renderer");
			v["PrefabStructures.leftStructurePrefabs"] = SceneBuilder.Prefabs(1, "StructureScript, Renderer", "StructureScript.m_PieceType=LeftSideStructure");
			v["PrefabStructures.rightStructurePrefabs"] = SceneBuilder.Prefabs(1, "StructureScript, Renderer", "StructureScript.m_PieceType=RightSideStructure");
			v["StructureScript.approachCurve"] = AnimationCurve.Linear(0f, 1200f, 4f, -600f);
			v["StructureScript.riseTime"] = 1f;
			v["StructureScript.riseStartY"] = -100f;
			v["StructureScript.sidePosX"] = 60f;
			v["PrefabBackgroundObjects.asteroidCount"] = 4;
			v["PrefabBackgroundObjects.crystalCount"] = 4;
			v["PrefabBackgroundObjects.asteroidPrefabs"] = SceneBuilder.Prefabs(3, "BackgroundObject, Renderer");
			v["PrefabBackgroundObjects.crystalPrefabs"] = SceneBuilder.Prefabs(6, "BackgroundObject, Renderer");
			v["BackgroundObject.m_Type"] = ByOwner(n => n.StartsWith("crystal") ? EBackgroundObjectType.Crystal : EBackgroundObjectType.Asteroid);
			b.Root<PrefabStructures>("Structures");
			b.Root<PrefabBackgroundObjects>("BackgroundObjects");
			b.Root<CreditsManager>();
			b.Root<MenuInputHandler>();
			// SaveManager sits in every scene (its static guard loads only once) so that a pause or quit saves.
			b.Root<SaveManager>();
			b.Finish();
		}
	}
}
