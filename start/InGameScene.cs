/*
 * Builds the in-game scene from code. BuildGame fills a SceneBuilder's value table, keyed
 * "Type.field", with numbers, curves, prefab specs and factory delegates, creates the cameras and
 * root objects, lets Finish build the scene from them, then wires popup buttons and moves HUD
 * parts into place. InGameValues supplies the base table. RunValues, EndOfRunValues and
 * PromoValues run after it on the same dictionary, so any key they assign replaces the one set
 * here. Cam and Btn return delegates that take the builder and the owning component and create a
 * marker camera or a named button under that owner. s_InGamePopups says which popups exist and
 * which button children each holds; s_PopupButtons says which method each of those children calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static Start.SceneBuilder;

namespace Start
{
	/// <summary>
	/// "InGame": Game with its managers, prefab pools, HUD, popups and cameras, as the editor held them.
	/// </summary>
	public static partial class Scenes
	{
		/// <summary>
		/// The name under which RegisterInGame files BuildGame(false).
		/// </summary>
		public const string INGAME = "InGame";

		static partial void RegisterInGame()
		{
			// Mirrors Unity's script execution order, where a negative number puts Game's
			// callbacks ahead of scripts left at the default 0.
			EngineHost.ScriptOrder[typeof(Game)] = -10;
			// Registers a delegate rather than a built scene; BuildGame runs only when the host
			// invokes it, here with promo false.
			EngineHost.RegisterScene(INGAME, () => BuildGame(false));
		}

		#region Prefab helpers
		/// <summary>
		/// Takes a flat list of time and value numbers, as its callers write them: C(0f, 1f, 1f,
		/// 0.3f) goes from 1 at time 0 to 0.3 at time 1.
		/// </summary>
		static AnimationCurve C(params float[] tv) { return SceneBuilder.Curve(tv); }
		/// <summary>
		/// A straight two-key curve: Lin(0f, 600f, 6f, -300f) falls 150 units a second and passes 0
		/// at 4 s.
		/// </summary>
		static AnimationCurve Lin(float t0, float v0, float t1, float v1) { return AnimationCurve.Linear(t0, v0, t1, v1); }

		/// <summary>A marker camera placed in the world (the intro and game views the scene camera pans between).</summary>
		static Func<SceneBuilder, Component, object> Cam(float x, float y, float z, float pitch, float yaw = 0f)
		{
			// Returns a factory instead of a camera, so each field that holds one gets its own
			// object, created under the component whose field is being filled.
			return (b, owner) =>
			{
				// The object is named after b.CurrentField, the field being filled, not after the
				// view.
				GameObject g = new GameObject(b.CurrentField);
				g.transform.parent = owner.transform;
				// Position and rotation are set in world space, so the marker keeps them whatever
				// the owner's own transform is.
				g.transform.position = new Vector3(x, y, z);
				// Pitch turns about x and yaw about y; yaw 180 faces back along -z, towards the
				// ship from ahead of it.
				g.transform.rotation = Quaternion.Euler(pitch, yaw, 0f);
				Camera cam = g.AddComponent<Camera>();
				cam.fieldOfView = 60f;
				// The camera is disabled: it only carries a pose and a 60 degree field of view.
				cam.enabled = false;
				return cam;
			};
		}

		/// <summary>A HUD button: an object of that name with a tk2dUIItem sending method to the named target type.</summary>
		static Func<SceneBuilder, Component, object> Btn<T>(string name, string method) where T : Component
		{
			// Like Cam, a factory run when the field is filled; the object takes the name
			// argument, not the field name, which is the name GameSession's tap command looks for.
			return (b, owner) =>
			{
				GameObject g = new GameObject(name);
				g.transform.parent = owner.transform;
				// The target is the owner itself when it is a T, else the builder's T, else
				// whatever Resolve yields for T. A popup's own buttons therefore call into that
				// popup, and Btn<Game> buttons on other owners reach the scene's Game.
				Component target = owner as T ?? b.Get<T>() ?? (Component)b.Resolve(typeof(T), owner, name);
				SceneBuilder.Button(g, target, method);
				// Returns the GameObject, not the tk2dUIItem; callers that store buttons cast it
				// to GameObject.
				return g;
			};
		}
		#endregion

		/// <summary>Editor values for the run's jobs (InGameRun.cs), the end of a run (InGameEnd.cs) and promo mode (InGamePromo.cs).</summary>
		static partial void RunValues(Dictionary<string, object> v);
		static partial void EndOfRunValues(Dictionary<string, object> v);
		static partial void PromoValues(Dictionary<string, object> v, bool promo);

		/// <summary>"InGame", or the promo run ("PromoInGame") when promo is set (Tuner.PromoMode is set by the launcher).</summary>
		internal static void BuildGame(bool promo)
		{
			SceneBuilder b = NewBuilder();
			// The base table comes first so the three calls after it can override its keys.
			InGameValues(b.Values);
			// RunValues reassigns Pickup.curveZ, CopterThief.curveZ, Train.descendCurve,
			// Train.descendStartTimeReverse (1 to 4), Train.reverseTrainGoalY (0 to -50) and the
			// interceptor and chaser approach and side curves, so editing those keys in
			// InGameValues does not change the built scene.
			RunValues(b.Values);
			EndOfRunValues(b.Values);
			// PromoValues has an empty body, so the promo scene gets the same table; the promo
			// flag changes nothing else here.
			PromoValues(b.Values, promo);
			// With orthographicSize 160, half the view height is 160 world units, the scale of the
			// HUD coordinates below (pause at y 140, slots at y -135). If the camera fills the 800
			// by 1232 screen, the half width is about 160 × 800 / 1232 ≈ 104, so the pause
			// button's x 85 is near the right edge.
			Camera ortho = b.Camera("CameraOrtho", true);
			ortho.orthographicSize = 160f;
			// The scene and background cameras hang under these holders, and CameraShake is given
			// the holders rather than the cameras.
			GameObject sceneParent = b.Holder("SceneParent");
			GameObject backgroundParent = b.Holder("BackgroundParent");
			Camera scene = b.Camera("CameraScene", false);
			scene.transform.parent = sceneParent.transform;
			// The local pose (0, 25, -40) pitched 20 degrees uses the same numbers as the
			// m_SceneCameraGame marker, so the camera starts at the game view.
			scene.transform.localPosition = new Vector3(0f, 25f, -40f);
			scene.transform.localRotation = Quaternion.Euler(20f, 0f, 0f);
			// Set before the script is added and kept equal to the localRotation above; change
			// both together.
			b.Values["SceneCameraScript.m_StartingRotation"] = new Vector3(20f, 0f, 0f);
			scene.gameObject.AddComponent<SceneCameraScript>();
			Camera background = b.Camera("CameraBackground", false);
			background.transform.parent = backgroundParent.transform;
			b.Values["CameraShake.parentScene"] = sceneParent;
			b.Values["CameraShake.parentBackground"] = backgroundParent;
			b.Values["Game.cameraBackground"] = background;
			b.Values["InGameBackground.m_BackgroundCamera"] = background;
			// Holds the space dust whose size and speed the Game dust values below describe.
			b.Holder("SpaceDust", typeof(ParticleSystemRenderer), typeof(ParticleSystem));
			b.Root<CameraToCameraPan>();
			b.Root<MoveObject>();
			// Structures and background objects get named roots; their pools and prefabs come from
			// the PrefabStructures and PrefabBackgroundObjects keys.
			b.Root<PrefabStructures>("Structures");
			b.Root<PrefabBackgroundObjects>("BackgroundObjects");
			b.Root<Game>();
			b.Root<SaveManager>();   // as in every scene: a pause or quit during a run saves
			// Finish runs after every root and camera exists. WirePopups and PlaceHud come after
			// it because they look up the built PopupManager, PlayerManager, Game and popups.
			b.Finish();
			WirePopups(b);
			PlaceHud(b);
		}

		/// <summary>The popups a run opens, with the buttons their handlers expect (spec per popup type).</summary>
		static readonly Dictionary<string, string> s_InGamePopups = new Dictionary<string, string> {
			{ "Pause", "PausePopUp" }, { "YesNo", "YesNoPopUp" }, { "NoLives", "NoLivesPopUp" }, { "Feedback", "FeedbackPopUp" },
			{ "NewRecord", "NewRecordPopUp; ButtonContinue: tk2dUIItem" }, { "LevelUp", "LevelupPopUp; ButtonContinue: tk2dUIItem" },
			{ "GameOver", "GameOverPopUp; ButtonRetry: tk2dUIItem; ButtonHangar: tk2dUIItem; ButtonFeedback: tk2dUIItem; ButtonLifeShop: tk2dUIItem; ButtonCubeShop: tk2dUIItem; ButtonOrbShop: tk2dUIItem" },
			{ "LevelWarp", "LevelWarpPopUp" }, { "Resurrect", "ResurrectPopUp" }, { "Shop", "ShopPopUp; ButtonClose: tk2dUIItem" },
			{ "FullLives", "FullLivesPopUp; ButtonBack: tk2dUIItem" }, { "BuyPremium", "BuyPremiumPopUp; ButtonBuy: tk2dUIItem; ButtonBack: tk2dUIItem" },
			{ "BuyConsumable", "BuyConsumablePopUp; ButtonBuy: tk2dUIItem" },
		};

		/// <summary>Button targets of the popups' own children (object name → method on the popup, or on Game).</summary>
		static readonly Dictionary<string, string[]> s_PopupButtons = new Dictionary<string, string[]> {
			{ "NewRecordPopUp", new[] { "ButtonContinue", "Continue" } }, { "LevelupPopUp", new[] { "ButtonContinue", "Continue" } },
			{ "GameOverPopUp", new[] { "ButtonRetry", "OnRetry", "ButtonHangar", "OnExit", "ButtonFeedback", "Game.OnFeedback", "ButtonLifeShop", "OpenLifeShop",
				"ButtonCubeShop", "OpenCubeShop", "ButtonOrbShop", "OpenOrbShop" } },
			{ "ShopPopUp", new[] { "ButtonClose", "Close" } }, { "FullLivesPopUp", new[] { "ButtonBack", "OnBack" } },
			{ "BuyPremiumPopUp", new[] { "ButtonBuy", "Purchase", "ButtonBack", "Back" } }, { "BuyConsumablePopUp", new[] { "ButtonBuy", "Purchase" } },
		};

		/// <summary>The score, orbs, distance and pause button sit in the top HUD bar, the consumable slots in the bottom one;
		/// the boosters on sale in the Game Over summary.</summary>
		static void PlaceHud(SceneBuilder b)
		{
			// Works only on a built scene: it reads PlayerManager's hudTop, hudBottom,
			// buttonPause, slotsNormal and slotsGrey through reflection and casts them, so each
			// must already hold an object of that type.
			PlayerManager pm = b.Get<PlayerManager>();
			// The HUD bars are SliderElements. Parts parented under them slide with the bar, and
			// GameSession's Shown counts anything under a slider that is not Visible as off
			// screen.
			Transform top = ((SliderElement)FindField(typeof(PlayerManager), "hudTop").GetValue(pm)).transform;
			Transform bottom = ((SliderElement)FindField(typeof(PlayerManager), "hudBottom").GetValue(pm)).transform;
			// Setting transform.parent keeps world positions, so the pause button stays at (85,
			// 140) and the slots at y -135 under their bars.
			foreach (Component c in new Component[] { b.Get<HudScore>(), b.Get<HudOrbs>(), b.Get<HudDistanceGroup>() }) c.transform.parent = top;
			((GameObject)FindField(typeof(PlayerManager), "buttonPause").GetValue(pm)).transform.parent = top;
			// ShipConsumables goes under the first GameOverPopUp among the PopupManager's
			// children, inactive ones included; the [0] index throws if there is none.
			b.Get<ShipConsumables>().transform.parent = b.Get<PopupManager>().GetComponentsInChildren<GameOverPopUp>(true)[0].transform;
			foreach (string f in new[] { "slotsNormal", "slotsGrey" })
				foreach (GameObject g in (GameObject[])FindField(typeof(PlayerManager), f).GetValue(pm)) g.transform.parent = bottom;
			// The cheat boost is held: Game.CheatBoostOn while the button is down, Game.CheatBoostOff when let go.
			tk2dUIItem boost = b.Build("ButtonCheatBoost", "tk2dUIItem", top).GetComponent<tk2dUIItem>();
			// Sends messages to Game's object instead of using SceneBuilder.Button, so pressing
			// and letting go each call their own method.
			boost.sendMessageTarget = b.Get<Game>().gameObject;
			boost.SendMessageOnDownMethodName = "CheatBoostOn";
			boost.SendMessageOnUpMethodName = "CheatBoostOff";
		}

		static void WirePopups(SceneBuilder b)
		{
			// The true argument includes inactive popups, so popups that are inactive at this
			// point are wired as well.
			foreach (PopUp p in b.Get<PopupManager>().GetComponentsInChildren<PopUp>(true))
			{
				string[] w;
				// Looks up the component's class name, not the object name: the LevelUp popup's
				// object is "LevelUpPopUp" but its entry is "LevelupPopUp". Popups without an
				// entry keep only the buttons their own fields created.
				if (!s_PopupButtons.TryGetValue(p.GetType().Name, out w)) continue;
				// Entries are pairs, child name then method, hence the step of 2; GameOverPopUp's
				// twelve strings give six buttons.
				for (int i = 0; i < w.Length; i += 2)
				{
					// Only direct children are searched, and First throws when no child has the
					// name, so the children named in the popup's s_InGamePopups spec must match
					// these names exactly.
					GameObject g = p.transform.Cast<Transform>().First(t => t.name == w[i]).gameObject;
					// A "Game." prefix sends the button to the scene's Game; Substring(5) drops
					// those five characters, so "Game.OnFeedback" calls OnFeedback on Game while
					// the other GameOver buttons call the popup.
					bool onGame = w[i + 1].StartsWith("Game.");
					SceneBuilder.Button(g, onGame ? (Component)b.Get<Game>() : p, onGame ? w[i + 1].Substring(5) : w[i + 1]);
				}
			}
		}

		/// <summary>
		/// The base table. Values are numbers, vectors, curves, prefab specs or factory delegates
		/// that get the builder and the owning component; for keys that RunValues or EndOfRunValues
		/// also set, their values are the ones that end up in the scene.
		/// </summary>
		static void InGameValues(Dictionary<string, object> v)
		{
			// Cameras: the marker views the scene and background cameras move between.
			v["Game.m_SceneCameraGame"] = Cam(0f, 25f, -40f, 20f);
			// The intro front markers sit ahead of the ship (z 35 to 40) and face back at it: yaw
			// 180 straight back, 150 and 210 turned 30 degrees either way for the markers 25 units
			// left and right.
			v["Game.m_SceneCameraIntroFront"] = Cam(0f, 8f, 40f, 10f, 180f);
			v["Game.m_SceneCameraIntroFrontLeft"] = Cam(-25f, 8f, 35f, 10f, 150f);
			v["Game.m_SceneCameraIntroFrontRight"] = Cam(25f, 8f, 35f, 10f, 210f);
			v["Game.m_SceneCameraIntroBack"] = Cam(0f, 15f, -45f, 12f);
			// Both background markers sit at the origin and differ only in yaw, so switching
			// between them turns the background camera without moving it.
			v["Game.m_BackgroundCameraGame"] = Cam(0f, 0f, 0f, 0f);
			v["Game.m_BackgroundCameraIntroFront"] = Cam(0f, 0f, 0f, 0f, 180f);
			// Warp dust is three times the normal size and four times the speed; overdrive doubles
			// the speed.
			v["Game.normalDustSize"] = 1f;
			v["Game.warpDustSize"] = 3f;
			v["Game.warpDustSpeedMultiplier"] = 4f;
			v["Game.overdriveDustSpeedMultiplier"] = 2f;
			// Over one second the level end slows from 1 to 0.3 and the warp speeds up from 1 to
			// 10.
			v["Game.levelEndSpeedCurve"] = C(0f, 1f, 1f, 0.3f);
			v["Game.levelWarpSpeedCurve"] = C(0f, 1f, 1f, 10f);

			// Time shifts (timeScale over seconds) and music pitch shifts.
			v["SpeedManager.playerExplosionCurve"] = Lin(0f, 0.2f, 1.5f, 1f);
			// Booster activation and a risky dodge both start time at 0.3 and bring it back to 1
			// in half a second.
			v["SpeedManager.boosterActivationCurve"] = Lin(0f, 0.3f, 0.5f, 1f);
			v["SpeedManager.riskyDodgeCurve"] = Lin(0f, 0.3f, 0.5f, 1f);
			// The music curves mirror each other, 1 to 1.2 and 1.2 back to 1, so going up and then
			// down ends at the starting pitch.
			v["SpeedManager.shieldLevelMusicUpCurve"] = Lin(0f, 1f, 1f, 1.2f);
			v["SpeedManager.shieldLevelMusicDownCurve"] = Lin(0f, 1.2f, 1f, 1f);

			// Particle and effect prefabs.
			v["ParticleManager.explosionShip"] = Prefab("ParticleSystem", "oneshot");
			v["ParticleManager.explosionBullet"] = Prefab("ParticleSystem", "oneshot");
			v["ParticleManager.explosionPillar"] = Prefab("ParticleSystem", "oneshot");
			foreach (string c in new[] { "Yellow", "Green", "Blue", "Red" })
			{
				// Four colours give eight keys; each beam explosion is an empty root with two
				// particle children, a and b.
				v["ParticleManager.beam" + c + "Explosion"] = Prefab("; a: ParticleSystem; b: ParticleSystem", "oneshot");
				v["ParticleManager.plasmaShoot" + c] = Prefab("ParticleSystem", "oneshot");
			}
			v["ParticleManager.warpStopPrefab"] = Prefab("ParticleSystem", "oneshot");
			v["ParticleManager.trailPrefab"] = Prefab("TrailRenderer");

			// Tunnel, structures and background objects.
			v["PrefabTunnelPieces.floorPoolCount"] = 16;
			v["PrefabTunnelPieces.wallPoolCount"] = 16;
			v["PrefabTunnelPieces.asteroidWallCount"] = 4;
			v["PrefabTunnelPieces.floorPrefab"] = Prefabs(2, "WorldBuildTunnelPiece, Renderer");
			v["PrefabTunnelPieces.wallPrefab"] = Prefabs(2, "WorldBuildTunnelPiece, Renderer");
			v["PrefabTunnelPieces.asteroidWallPrefab"] = Prefab("WorldBuildTunnelPiece, Renderer");
			v["PrefabStructures.poolCount"] = 2;
			v["PrefabStructures.structurePrefabs"] = Prefabs(2, "StructureScript, Renderer", "StructureScript.m_PieceType=CenterStructure");
			v["PrefabStructures.leftStructurePrefabs"] = Prefabs(2, "StructureScript, Renderer", "StructureScript.m_PieceType=LeftSideStructure");
			v["PrefabStructures.rightStructurePrefabs"] = Prefabs(2, "StructureScript, Renderer", "StructureScript.m_PieceType=RightSideStructure");
			// Structures come from 1200 to -600 in 4 s, 450 units a second, three times the
			// enemies' 150; they rise from y -100 over 1 s, and side ones stand 60 units out.
			v["StructureScript.approachCurve"] = Lin(0f, 1200f, 4f, -600f);
			v["StructureScript.riseTime"] = 1f;
			v["StructureScript.riseStartY"] = -100f;
			v["StructureScript.sidePosX"] = 60f;
			v["PrefabBackgroundObjects.asteroidCount"] = 4;
			v["PrefabBackgroundObjects.crystalCount"] = 2;
			v["PrefabBackgroundObjects.asteroidPrefabs"] = Prefabs(3, "BackgroundObject, Renderer", "BackgroundObject.m_Type=Asteroid");
			v["PrefabBackgroundObjects.crystalPrefabs"] = Prefabs(6, "BackgroundObject, Renderer", "BackgroundObject.m_Type=Crystal");
			v["BackgroundObject.scaleFadeTime"] = 1f;
			v["BackgroundObject.fadeSpeedCurve"] = Lin(0f, 0f, 1f, 1f);

			// Enemies and hazards: z comes towards the ship (z 0) at 150 a second, slower than the player bullets (300), x and y settle on the lane.
			AnimationCurve approach = Lin(0f, 600f, 6f, -300f);
			// Enemies take both strings; pillar and roadblock parts take only the tag and put
			// themselves on their own layers.
			const string ENEMY = "tag=obstacle", LAYER = "layer=obstacle";
			v["PrefabCars.poolCount"] = 4;
			// Easy and hard differ only in ObstacleScript.difficulty; box is the collider size, 10
			// long for cars against 8 for copters and chasers.
			v["PrefabCars.prefabEasy"] = Prefab("Car, EnemyCollisionScript; targetGlow: ParticleSystem", ENEMY, LAYER, "box=6,4,10", "ObstacleScript.difficulty=Easy", "ObstacleScript.m_Type=Car");
			v["PrefabCars.prefabHard"] = Prefab("Car, EnemyCollisionScript; targetGlow: ParticleSystem", ENEMY, LAYER, "box=6,4,10", "ObstacleScript.difficulty=Hard", "ObstacleScript.m_Type=Car");
			// The lanes are at x -9.95, 0 and 9.95: side curve 1 brings a car in from ±30 to the
			// middle lane, side curve 2 from ±40 to an outer lane, both in 1.5 s.
			v["Car.leftSideCurve1"] = Lin(0f, -30f, 1.5f, 0f);
			v["Car.rightSideCurve1"] = Lin(0f, 30f, 1.5f, 0f);
			v["Car.leftSideCurve2"] = Lin(0f, -40f, 1.5f, -9.95f);
			v["Car.rightSideCurve2"] = Lin(0f, 40f, 1.5f, 9.95f);
			v["Car.riseCurve"] = Lin(0f, -20f, 1f, 0f);
			v["Car.approachCurve"] = approach;
			v["PrefabCopters.poolCount"] = 4;
			v["PrefabCopters.prefabEasy"] = Prefab("Copter, EnemyCollisionScript; targetGlow: ParticleSystem", ENEMY, LAYER, "box=6,4,8", "ObstacleScript.difficulty=Easy", "ObstacleScript.m_Type=Copter");
			v["PrefabCopters.prefabHard"] = Prefab("Copter, EnemyCollisionScript; targetGlow: ParticleSystem", ENEMY, LAYER, "box=6,4,8", "ObstacleScript.difficulty=Hard", "ObstacleScript.m_Type=Copter");
			v["Copter.leftSideCurve1"] = Lin(0f, -30f, 1.5f, 0f);
			v["Copter.rightSideCurve1"] = Lin(0f, 30f, 1.5f, 0f);
			v["Copter.leftSideCurve2"] = Lin(0f, -40f, 1.5f, -9.95f);
			v["Copter.rightSideCurve2"] = Lin(0f, 40f, 1.5f, 9.95f);
			// The copter drops from y 40 to 0 in the same 1.5 s its side curves take.
			v["Copter.descendCurve"] = Lin(0f, 40f, 1.5f, 0f);
			v["Copter.approachCurve"] = approach;
			v["PrefabChasers.poolCount"] = 2;
			v["PrefabChasers.prefab"] = Prefab("Chaser, EnemyCollisionScript; targetGlow: ParticleSystem", ENEMY, LAYER, "box=6,4,8", "ObstacleScript.m_Type=Chaser");
			v["Chaser.enterDuration"] = 1.5f;
			v["Chaser.strikeDuration"] = 1.5f;
			v["Chaser.leftSideCurve"] = Lin(0f, -40f, 1.5f, -9.95f);
			v["Chaser.rightSideCurve"] = Lin(0f, 40f, 1.5f, 9.95f);
			// RunValues replaces all three chaser approach curves with single ramps from -60 to
			// 40, 60 and 80 in 1.5 s (z - 20 for z = 60, 80, 100), so these three values are not
			// used.
			v["Chaser.approachCurve1"] = Lin(0f, -60f, 1.5f, 40f);
			v["Chaser.approachCurve2"] = Lin(0f, 40f, 1.5f, 40f);
			v["Chaser.approachCurve3"] = Lin(0f, 40f, 1.5f, -300f);
			v["PrefabInterceptors.poolCount"] = 2;
			const string INTERCEPTOR = "Interceptor, EnemyCollisionScript; targetGlow: ParticleSystem; afterburn: ParticleSystem; charge: ParticleSystem; projectile:";
			// The three interceptors share collider and clips and differ only in difficulty and
			// enemyType.
			v["PrefabInterceptors.prefabEasy"] = Prefab(INTERCEPTOR, ENEMY, LAYER, "box=6,4,8", "clips=interceptor_fly,interceptor_open,interceptor_charge", "ObstacleScript.difficulty=Easy", "ObstacleScript.m_Type=Interceptor", "Interceptor.enemyType=Interceptor1");
			v["PrefabInterceptors.prefabMedium"] = Prefab(INTERCEPTOR, ENEMY, LAYER, "box=6,4,8", "clips=interceptor_fly,interceptor_open,interceptor_charge", "ObstacleScript.difficulty=Normal", "ObstacleScript.m_Type=Interceptor", "Interceptor.enemyType=Interceptor2");
			v["PrefabInterceptors.prefabHard"] = Prefab(INTERCEPTOR, ENEMY, LAYER, "box=6,4,8", "clips=interceptor_fly,interceptor_open,interceptor_charge", "ObstacleScript.difficulty=Hard", "ObstacleScript.m_Type=Interceptor", "Interceptor.enemyType=Interceptor3");
			// Enter 1.5 s, charge 1 s, shoot 1 s: RunValues' approach curves hold z steady from
			// 1.5 s to 3.5 s, the 2 s of charge plus shoot.
			v["Interceptor.enterDuration"] = 1.5f;
			v["Interceptor.chargeDuration"] = 1f;
			v["Interceptor.shootDuration"] = 1f;
			// The bullet starts 4 units in front of the interceptor on the ship's side, since -z
			// points back towards the ship.
			v["Interceptor.bulletPosition"] = new Vector3(0f, 0f, -4f);
			foreach (int i in new[] { 1, 2, 3 })
			{
				// RunValues overwrites these side curves (ending on the middle, right and left
				// lane for 1, 2 and 3) and the three approach curves below; only descendCurve1 to
				// 3 stand as set here.
				v["Interceptor.leftSideCurve" + i] = Lin(0f, -40f, 1.5f, -9.95f);
				v["Interceptor.rightSideCurve" + i] = Lin(0f, 40f, 1.5f, 9.95f);
				v["Interceptor.descendCurve" + i] = Lin(0f, 40f, 1.5f, 0f);
			}
			v["Interceptor.approachCurve1"] = Lin(0f, -60f, 1.5f, 60f);
			v["Interceptor.approachCurve2"] = Lin(0f, 60f, 1f, 60f);
			v["Interceptor.approachCurve3"] = Lin(0f, 60f, 1.5f, -300f);
			v["PrefabTrains.poolCountCar"] = 2;
			v["PrefabTrains.poolCountCargo"] = 8;
			v["PrefabTrains.poolCountReverseCar"] = 2;
			v["PrefabTrains.poolCountReverseCargo"] = 8;
			// Forward and reverse parts share one spec; RunValues tells them apart only by an
			// object name beginning with "prefabReverse" when it picks approach and descend
			// curves.
			v["PrefabTrains.prefabEngine"] = Prefab("Train, EnemyCollisionScript; targetGlow: ParticleSystem", ENEMY, LAYER, "box=6,5,18", "ObstacleScript.m_Type=Train", "Train.trainPart=Engine");
			v["PrefabTrains.prefabCargo"] = Prefab("Train, EnemyCollisionScript; targetGlow: ParticleSystem", ENEMY, LAYER, "box=6,5,18", "ObstacleScript.m_Type=Train", "Train.trainPart=OtherCargo");
			v["PrefabTrains.prefabReverseEngine"] = Prefab("Train, EnemyCollisionScript; targetGlow: ParticleSystem", ENEMY, LAYER, "box=6,5,18", "ObstacleScript.m_Type=Train", "Train.trainPart=Engine");
			v["PrefabTrains.prefabReverseCargo"] = Prefab("Train, EnemyCollisionScript; targetGlow: ParticleSystem", ENEMY, LAYER, "box=6,5,18", "ObstacleScript.m_Type=Train", "Train.trainPart=OtherCargo");
			// RunValues replaces this curve with per-object ones and also resets
			// descendStartTimeReverse and reverseTrainGoalY below.
			v["Train.descendCurve"] = Lin(0f, 40f, 1f, 0f);
			// Engine to cargo and cargo to cargo are both spaced 20 units.
			v["Train.engineToCargoMargin"] = 20f;
			v["Train.cargoToCargoMargin"] = 20f;
			v["Train.posMarginY"] = 0f;
			v["Train.descendTime"] = 1f;
			v["Train.descendStartTimeReverse"] = 1f;
			v["Train.reverseTrainGoalY"] = 0f;
			v["LineObstacle.approachCurve"] = approach;
			v["LineObstacle.lineItemMargin"] = 20f;
			v["PrefabPillars.poolCount"] = 3;
			// A gate closes the tunnel: its weak point in the lane the prefab is named for (x as Level sets the lanes), its two
			// parts on the other lanes.
			const string PILLAR = "Pillar", WEAK = "Pillar.weakpointPartMargin=", TOP_LEFT = "Pillar.topAndLeftPartMargin=", BOTTOM_RIGHT = "Pillar.bottomAndRightPartMargin=";
			// For example the right prefab puts its weak point at x 9.95 and its two parts at
			// -9.95 and 0; the middle one puts its weak point at 0.
			v["PrefabPillars.horizontalMiddlePrefab"] = Prefab(PILLAR, "Pillar.pillarType=HorizontalMiddle", "ObstacleScript.m_Type=Pillar", WEAK + "0,0,0", TOP_LEFT + "-9.95,0,0", BOTTOM_RIGHT + "9.95,0,0");
			v["PrefabPillars.horizontalLeftPrefab"] = Prefab(PILLAR, "Pillar.pillarType=HorizontalLeft", "ObstacleScript.m_Type=Pillar", WEAK + "-9.95,0,0", TOP_LEFT + "0,0,0", BOTTOM_RIGHT + "9.95,0,0");
			v["PrefabPillars.horizontalRightPrefab"] = Prefab(PILLAR, "Pillar.pillarType=HorizontalRight", "ObstacleScript.m_Type=Pillar", WEAK + "9.95,0,0", TOP_LEFT + "-9.95,0,0", BOTTOM_RIGHT + "0,0,0");
			// The weak point and the parts sit on separate layers, pillarWeakpoint and pillar, and
			// both are in the player bullets' mask below.
			v["Pillar.weakpointPart"] = Child("Rigidbody", ENEMY, "layer=pillarWeakpoint", "box=6,4,2");
			v["Pillar.topAndLeftPart"] = Child("PillarPiece", ENEMY, "layer=pillar", "box=6,4,2", "PillarPiece.pillarType=HorizontalRight");
			v["Pillar.bottomAndRightPart"] = Child("PillarPiece", ENEMY, "layer=pillar", "box=6,4,2", "PillarPiece.pillarType=HorizontalLeft");
			const string BLOCK = "Roadblock";
			v["PrefabPillars.roadblockMiddlePrefab"] = Prefab(BLOCK, "Roadblock.roadBlockType=SmallMiddle", "ObstacleScript.m_Type=RoadBlock");
			v["PrefabPillars.roadblockLeftPrefab"] = Prefab(BLOCK, "Roadblock.roadBlockType=SmallLeft", "ObstacleScript.m_Type=RoadBlock");
			v["PrefabPillars.roadblockRightPrefab"] = Prefab(BLOCK, "Roadblock.roadBlockType=SmallRight", "ObstacleScript.m_Type=RoadBlock");
			// A roadblock leaves the lane it is named for open (Roadblock sets a side one 7 away from it, and the next block's
			// lane never jumps from Left to Right, as RoadblockManager and EnemyManager choose it): its parts cover the other two.
			v["Roadblock.leftPart"] = Child("", ENEMY, "layer=roadblock", "box=6,6,2", "pos=-8,0,0");
			v["Roadblock.rightPart"] = Child("", ENEMY, "layer=roadblock", "box=6,6,2", "pos=8,0,0");
			v["Pillar.approachCurve"] = approach;
			// Pillars and roadblocks rise from y -30 over 1 s while they approach; a pillar piece
			// slides 40 units in x over half a second.
			v["Pillar.riseCurve"] = Lin(0f, -30f, 1f, 0f);
			v["PillarPiece.m_AnimationCurveX"] = Lin(0f, 0f, 0.5f, 40f);
			v["Roadblock.approachCurve"] = approach;
			v["Roadblock.riseCurve"] = Lin(0f, -30f, 1f, 0f);

			// The queen (and the goose of the easter egg).
			const string QUEEN = "KaikuQueen";
			// Queen and goose share the KaikuQueen script and 40-wide collider; only the flight
			// clip differs.
			v["PrefabKaiku.queenPrefab"] = Prefab(QUEEN, "box=40,10,8", "clips=kaiku_fly");
			v["PrefabKaiku.goosePrefab"] = Prefab(QUEEN, "box=40,10,8", "clips=goose_fly");
			v["KaikuQueen.curveIntroSwoopY"] = Lin(0f, 20f, 1f, 80f);
			v["KaikuQueen.curveIntroSwoopZ"] = Lin(0f, 60f, 1f, 400f);
			// The open-field swoops last 3 s: the front one runs from z 600 past the ship to -300
			// while dropping from y 30 to 0, the back one the reverse, and x stays on the outer
			// lane of its side.
			v["KaikuQueen.curveOpenFieldFrontSwoopZ"] = Lin(0f, 600f, 3f, -300f);
			v["KaikuQueen.curveOpenFieldBackSwoopZ"] = Lin(0f, -300f, 3f, 600f);
			v["KaikuQueen.curveOpenFieldFrontSwoopY"] = Lin(0f, 30f, 3f, 0f);
			v["KaikuQueen.curveOpenFieldBackSwoopY"] = Lin(0f, 0f, 3f, 30f);
			v["KaikuQueen.curveOpenFieldSwoopLeft"] = Lin(0f, -9.95f, 3f, -9.95f);
			v["KaikuQueen.curveOpenFieldSwoopRight"] = Lin(0f, 9.95f, 3f, 9.95f);
			// introSwoopTime 1 and openFieldSwoopTime 3 equal the end times of their curves.
			v["KaikuQueen.introSwoopTime"] = 1f;
			v["KaikuQueen.openFieldSwoopTime"] = 3f;
			v["KaikuQueen.introIdlePosition"] = new Vector3(0f, 15f, 60f);

			// Orbs, pickups, copter thieves, crates and the level-end reward.
			v["PrefabPickups.orbPoolCount"] = 30;
			v["PrefabPickups.pickupPoolCount"] = 2;
			v["PrefabPickups.cratePoolCount"] = 2;
			// An orb has two shine particle systems and an empty multiplierStar child; the three
			// colours differ only in orbColor.
			const string ORB = "Orb; NormalShine: ParticleSystem; MultiplierShine: ParticleSystem; multiplierStar:";
			v["PrefabPickups.orbBluePrefab"] = Prefab(ORB, "tag=collectable", "layer=collectable", "box=3,3,3", "ObstacleScript.m_Type=Orb", "Orb.orbColor=Blue");
			v["PrefabPickups.orbGreenPrefab"] = Prefab(ORB, "tag=collectable", "layer=collectable", "box=3,3,3", "ObstacleScript.m_Type=Orb", "Orb.orbColor=Green");
			v["PrefabPickups.orbRedPrefab"] = Prefab(ORB, "tag=collectable", "layer=collectable", "box=3,3,3", "ObstacleScript.m_Type=Orb", "Orb.orbColor=Red");
			const string PICKUP = "Pickup; bubble: BoxCollider; cage: BoxCollider";
			foreach (string c in new[] { "Bomb", "Boost", "Drone", "Magnet", "Multiplier", "Shield" })
				v["PrefabPickups." + c.ToLowerInvariant() + "Prefab"] = Prefab(PICKUP, "tag=collectable", "layer=pickup", "box=5,5,5", "ObstacleScript.m_Type=Pickup", "Pickup.consumableType=" + c);
			// RunValues replaces Pickup.curveZ with 0 to -900 over 6 s and CopterThief.curveZ with
			// its own path, so neither keeps the shared approach curve.
			v["Pickup.curveZ"] = approach;
			v["Pickup.thiefChildPos"] = new Vector3(0f, -5f, 0f);
			v["Pickup.cageScale"] = Vector3.one;
			v["PrefabPickups.copterThiefPrefab"] = Prefab("CopterThief, EnemyCollisionScript; targetGlow: ParticleSystem", ENEMY, LAYER, "box=6,4,8", "ObstacleScript.m_Type=CopterThief");
			v["CopterThief.curveX_1"] = Lin(0f, -40f, 1.5f, 0f);
			v["CopterThief.curveX_2"] = Lin(0f, 40f, 1.5f, 0f);
			v["CopterThief.curveY"] = Lin(0f, 40f, 1.5f, 10f);
			v["CopterThief.curveZ"] = approach;
			// Same order as RunValues' crate prefabs, crateOrbs then crateCubes.
			v["PrefabPickups.crateTypes"] = new[] { ECrateType.Orbs, ECrateType.Cubes };
			v["Crate.approachCurve"] = approach;
			v["PrefabPickups.levelEndRewardPrefab"] = Prefab("LevelEndReward", "tag=collectable", "layer=collectable", "ObstacleScript.m_Type=LevelReward");
			v["LevelEndReward.valuePerOrb"] = 5;
			v["LevelEndReward.collectRate"] = 0.05f;
			// The reward comes from 600 to 0 in 2 s, 300 a second, and its curve ends at the
			// ship's z instead of passing it.
			v["LevelEndReward.approachCurve"] = Lin(0f, 600f, 2f, 0f);
			v["ObstacleScript.normalScale"] = Vector3.one;
			v["ObstacleScript.scaleFadeTime"] = 0.3f;

			// The player's ship (one model per hull) and its weapons.
			v["PrefabShips.shipPrefabs"] = (Func<SceneBuilder, Component, object>)((b, o) => Enumerable.Range(0, (int)EShipHull.Max).Select(i => b.ShipLookup((EShipHull)i)).ToArray());
			const string SHIP = "PlayerScript, PlayerCollisionScript";
			v["ShipLookup.normalDiffuse"] = Prefab(SHIP, "tag=Player", "layer=player", "box=6,3,24");
			v["ShipLookup.normalReflection"] = Prefab(SHIP, "tag=Player", "layer=player", "box=6,3,24");
			v["ShipLookup.defaultScale"] = Vector3.one;
			v["ShipLookup.afterburnScale"] = Vector3.one;
			v["ShipObject.strafeAngleMax"] = 20f;
			v["PlayerCollisionScript.backTrainMargin"] = 10f;
			string bullet = "PlayerBullet, BulletCollisionScript";
			// With GameSession's layer list these are pillar 13, pillarWeakpoint 14, roadblock 15,
			// pickup 16, obstacle 18 and collectable 19, so the mask is 8192 + 16384 + 32768 +
			// 65536 + 262144 + 524288 = 909312; bullets hit orbs and pickups as well as enemies.
			string hits = "BulletCollisionScript.collisionLayers=" + ((1 << LayerMask.NameToLayer("obstacle")) | (1 << LayerMask.NameToLayer("collectable"))
				| (1 << LayerMask.NameToLayer("pickup")) | (1 << LayerMask.NameToLayer("pillar")) | (1 << LayerMask.NameToLayer("pillarWeakpoint")) | (1 << LayerMask.NameToLayer("roadblock")));
			// Four of each weapon; the cannon pairs WeaponBeam with LaserBeam.
			v["PrefabWeapons.plasma"] = Prefabs(4, "WeaponPlasma; projectile:");
			v["PrefabWeapons.cannon"] = Prefabs(4, "WeaponBeam, LaserBeam; projectile:");
			v["PrefabWeapons.topDrone"] = Prefabs(4, "WeaponTopDrone; projectile:", "tag=topDrone");
			// Plasma and top drone bullets share spec and mask; only BulletCollisionScript.type
			// differs.
			v["WeaponPlasma.bulletPrefab"] = Prefab(bullet, "body", "box=1,1,3", hits, "BulletCollisionScript.type=SideDrone");
			v["WeaponTopDrone.bulletPrefab"] = Prefab(bullet, "body", "box=1,1,3", hits, "BulletCollisionScript.type=TopDrone");
			v["WeaponTopDrone.shieldPosition"] = new Vector3(0f, 6f, 0f);
			v["WeaponTopDrone.appearTime"] = 0.5f;
			v["WeaponTopDrone.goAwayTime"] = 0.5f;
			v["WeaponTopDrone.appearMargin"] = 20f;
			// Recoil goes in over 0.05 s and out over 0.1 s; the max times below equal the curves'
			// end times.
			v["WeaponScript.recoilCurveIn"] = Lin(0f, 0f, 0.05f, 1f);
			v["WeaponScript.recoilCurveOut"] = Lin(0f, 1f, 0.1f, 0f);
			v["WeaponScript.recoilInMaxTime"] = 0.05f;
			v["WeaponScript.recoilOutMaxTime"] = 0.1f;
			v["WeaponScript.chargeEffectPrefab"] = Prefab("ParticleSystem", "oneshot");

			// Player effects and the HUD the player manager drives.
			v["PlayerManager.magnetEffectPrefab"] = Prefab("MagnetEffect");
			v["PlayerManager.playerShieldEffectPrefab"] = Prefab("PlayerShield");
			v["PlayerManager.droneShieldEffectPrefab"] = Prefab("PlayerShield");
			v["PlayerShield.shieldPrefab"] = Prefab("; particles: ParticleSystem");
			v["PlayerShield.shieldAlpha"] = Lin(0f, 1f, 1f, 1f);
			v["PlayerShield.speedMultiplierMax"] = 1f;
			// Built with Btn<Game>, so it calls Game.OnPauseEnabled; PlaceHud later moves it under
			// the top bar at this world position.
			v["PlayerManager.buttonPause"] = (Func<SceneBuilder, Component, object>)((b, o) =>
			{
				GameObject g = (GameObject)Btn<Game>("ButtonPause", "OnPauseEnabled")(b, o);
				g.transform.position = new Vector3(85f, 140f, 0f);
				return g;
			});
			// Five slots at x = -80 + 32i, that is -48, -16, 16, 48 and 80, all at y -135.
			v["PlayerManager.slotsNormal"] = (Func<SceneBuilder, Component, object>)((b, o) => Enumerable.Range(1, 5).Select(i =>
			{
				GameObject g = new GameObject("Slot" + i);
				g.transform.parent = o.transform;
				g.AddComponent<tk2dUIItem>();
				g.transform.position = new Vector3(-80f + 32f * i, -135f, 0f);
				return g;
			}).ToArray());
			// The grey slots take the same five positions but have no tk2dUIItem, so GameSession
			// never counts them as buttons.
			v["PlayerManager.slotsGrey"] = (Func<SceneBuilder, Component, object>)((b, o) => Enumerable.Range(1, 5).Select(i =>
			{
				GameObject g = new GameObject("SlotEmpty" + i);
				g.transform.parent = o.transform;
				g.transform.position = new Vector3(-80f + 32f * i, -135f, 0f);
				return g;
			}).ToArray());
			v["PlayerManager.slotIconScale"] = Vector3.one;
			v["PlayerManager.resurrectionBeam"] = SceneBuilder.Children(2, "ParticleSystem");
			v["DotLookup.groupLength"] = 5;
			v["DotLookup.dotLength"] = 5;
			v["DotLookup.dotMargin"] = 4f;
			v["DotLookup.fullPrefab"] = Prefab("tk2dSprite");
			v["DotLookup.emptyPrefab"] = Prefab("tk2dSprite");
			// Every EConsumableType except those named Max and Invalid gets a lookup with count=3;
			// the booster icons below use the same filter with count=1.
			v["SharedAssets.consumableIcons"] = (Func<SceneBuilder, Component, object>)((b, o) => Enum.GetValues(typeof(EConsumableType)).Cast<EConsumableType>()
				.Where(t => t.ToString() != "Max" && t.ToString() != "Invalid").Select(t =>
				{
					GameObject g = b.Build("Icon" + t, "ConsumableIconLookup", o.transform, false, new[] { "ConsumableIconLookup.consumableType=" + t, "ConsumableIconLookup.count=3" });
					return g.GetComponent<ConsumableIconLookup>();
				}).ToArray());
			v["ConsumableIconLookup.prefabNormal"] = Prefab("tk2dSprite");
			v["ConsumableIconLookup.prefabGrey"] = Prefab("tk2dSprite");
			v["BoosterActivation.iconPrefabs"] = (Func<SceneBuilder, Component, object>)((b, o) => Enum.GetValues(typeof(EConsumableType)).Cast<EConsumableType>()
				.Where(t => t.ToString() != "Max" && t.ToString() != "Invalid").Select(t =>
					b.Build("Booster" + t, "ConsumableIconLookup", o.transform, false, new[] { "ConsumableIconLookup.consumableType=" + t, "ConsumableIconLookup.count=1" }).GetComponent<ConsumableIconLookup>()).ToArray());
			// A booster icon grows from half to twice its size.
			v["BoosterActivation.startScale"] = 0.5f;
			v["BoosterActivation.endScale"] = 2f;
			v["BoosterActivation.iconDepth"] = 10f;
			v["HudOrbAdder.orbPrefab"] = Prefab("tk2dSprite");
			v["HudOrbAdder.poolCount"] = 10;
			v["HudOrbAdder.flightTime"] = 0.5f;
			v["HudConsumableAdder.poolCount"] = 2;
			// Six sprite transitions; RunValues gives them their 0.5 s transition time.
			v["HudConsumableAdder.spritePrefabs"] = Prefabs(6, "SpriteTransition, tk2dSprite");
			v["HudLevelReward.showTime"] = 2f;
			v["FloatingText.cacheMax"] = 10;
			v["FloatingText.floatTime"] = 1f;
			v["FloatingText.floatDistanceY"] = 20f;
			v["FloatingText.parentPrefab"] = Prefab("");
			v["FloatingText.textPrefab"] = Prefab("tk2dTextMesh");
			v["FloatingText.textSysPrefab"] = Prefab("; text: SysFontText");
			v["FloatingText.orbPrefab"] = Prefab("tk2dSprite");
			v["FloatingText.cubePrefab"] = Prefab("tk2dSprite");
			v["BlinkingText.blinkTime"] = 0.5f;
			v["SimpleFireworkShow.FireworkPrefab"] = Prefab("SimpleFirework");
			v["SimpleFirework.PrefabParticles"] = Prefabs(2, "ParticleSystem", "oneshot");
			v["SimpleFireworkShow.MinFireworks"] = 2;
			v["SimpleFireworkShow.MaxFireworks"] = 4;
			v["SimpleFireworkShow.MaxFireworkStartTime"] = 1f;
			v["HudCounter.textPrefab"] = Prefab("tk2dTextMesh");
			v["HudCounter.digits"] = 6;
			v["HudCounter.scale"] = 1f;
			v["SliderElement.slideTime"] = 0.3f;
			// A hidden slider sits 100 units above its shown place and slides in 0.3 s.
			v["SliderElement.hiddenOffset"] = new Vector3(0f, 100f, 0f);
			v["HudOverCharge.activeTime"] = 5f;
			v["Tutorial.textInfoStayTime"] = 3f;
			v["Tutorial.textApplauseStayTime"] = 2f;
			v["LaneWarningManager.laneWarningPrefab"] = Prefab("WarningFader, Renderer");
			v["LaneWarningManager.backTrainWarningScriptPrefab"] = Prefab("BackTrainWarning");
			v["LaneWarningManager.backTrainWarningIconPrefab"] = Prefab("Renderer");
			v["LaneWarningManager.warningCount"] = 4;
			v["BackTrainWarning.waves"] = new[] { 2, 3, 4 };
			foreach (string d in new[] { "left", "right", "up", "down" }) v["SideWarningManager." + d + "WarningPrefab"] = Prefab("WarningFader, Renderer");
			v["SideWarningManager.warningCount"] = 4;
			v["BombManager.prefabBombGlow"] = Prefab("ParticleSystem", "oneshot");
			v["BombManager.prefabBombBlast"] = Prefab("ParticleSystem", "oneshot");
			v["PrefabParticles.orbCollectPoolCount"] = 10;
			v["PrefabParticles.consumableCollectPoolCount"] = 2;
			v["PrefabParticles.orbCollectPrefab"] = Prefab("ParticleSystem, AutoReturnOrbCollectEffect", "oneshot");
			v["PrefabParticles.consumableCollectPrefab"] = Prefab("AutoReturnConsumableCollectEffect; particle1: ParticleSystem; particle2: ParticleSystem", "oneshot");
			v["PrefabTouchEffects.swipeEffectCount"] = 4;
			v["PrefabTouchEffects.trailEffectCount"] = 4;
			v["PrefabTouchEffects.targetEffectCount"] = 4;
			v["PrefabTouchEffects.swipeEffectPrefab"] = Prefab("ParticleSystem, AutoReturnSwipeEffect", "oneshot");
			v["PrefabTouchEffects.trailEffectPrefab"] = Prefab("ParticleSystem, AutoReturnTrailEffect", "oneshot");
			v["PrefabTouchEffects.targetEffectPrefab"] = Prefab("ParticleSystem, AutoReturnTargetEffect", "oneshot");

			// The boosters on sale in the Game Over summary: Icon1..Icon6 (the 3-, 2- and 1-slot groups).
			v["ShipConsumables.consumableIcon"] = (Func<SceneBuilder, Component, object>)((b, o) => Enumerable.Range(1, 6)
				.Select(i => (GameObject)Btn<ShipConsumables>("Icon" + i, "OnBuy")(b, o)).ToArray());
			// Reads consumableIcon back from the owner by reflection, so it works only once that
			// field is filled; it yields the six buttons' tk2dUIItems in the same order.
			v["ShipConsumables.consumableButton"] = (Func<SceneBuilder, Component, object>)((b, o) =>
				((GameObject[])FindField(typeof(ShipConsumables), "consumableIcon").GetValue(o)).Select(g => g.GetComponent<tk2dUIItem>()).ToArray());
			v["ShipConsumables.consumableLookup"] = (Func<SceneBuilder, Component, object>)((b, o) => Enum.GetValues(typeof(EConsumableType)).Cast<EConsumableType>()
				.Where(t => t.ToString() != "Max" && t.ToString() != "Invalid")
				.Select(t => b.Build("Lookup" + t, "SimpleConsumableLookup", o.transform, false, new[] { "SimpleConsumableLookup.consumableType=" + t }).GetComponent<SimpleConsumableLookup>()).ToArray());
			v["SimpleConsumableLookup.icon"] = Child("tk2dSprite");
			// Six glows of each kind, one per icon.
			v["ShipConsumables.glowEffect1"] = SceneBuilder.Children(6, "ParticleSystem");
			v["ShipConsumables.glowEffect2"] = SceneBuilder.Children(6, "ParticleSystem");
			v["ShipConsumables.iconScale"] = Vector3.one;
			v["ShipConsumables.glowDelayMin"] = 1f;
			v["ShipConsumables.glowDelayMax"] = 3f;

			// Popups: one of each kind the run opens, with their buttons.
			v["PopupManager.popups"] = (Func<SceneBuilder, Component, object>)((b, o) => s_InGamePopups.Select(kv =>
				b.Build(kv.Key + "PopUp", kv.Value, o.transform, false, new[] { "PopUp.type=" + kv.Key }).GetComponent<PopUp>()).ToArray());
			v["BuyConsumablePopUp.menuHub"] = null;
			v["BuyPremiumPopUp.menuHub"] = null;
			v["ShopPopUp.panelPrefab"] = Prefab("PremiumItemPanel", "click=SelectItem");
			// Both pause popup buttons target Game, not the popup.
			v["PausePopUp.buttonContinue"] = Btn<Game>("ButtonContinue", "OnPauseDisabled");
			v["PausePopUp.buttonExit"] = Btn<Game>("ButtonExit", "OnExitConfirmation");
			v["YesNoPopUp.buttonYes"] = Btn<YesNoPopUp>("ButtonYes", "");
			v["YesNoPopUp.buttonNo"] = Btn<YesNoPopUp>("ButtonNo", "");
			v["NoLivesPopUp.buttonShop"] = Btn<NoLivesPopUp>("ButtonLifeShop", "OnLifeShop");
			v["NoLivesPopUp.buttonBack"] = Btn<NoLivesPopUp>("ButtonBack", "OnBack");
			v["FeedbackPopUp.buttonCancel"] = Btn<FeedbackPopUp>("ButtonCancel", "OnCancel");
			v["FeedbackPopUp.buttonSubmitActive"] = Btn<FeedbackPopUp>("ButtonSubmit", "OnSubmit");
			// Each text input holds the label of its text (textFrom, textDetails); the popup's "Type here" shows while it is empty.
			foreach (string f in new[] { "From", "Details" })
				v["FeedbackPopUp.input" + f] = (Func<SceneBuilder, Component, object>)((b, o) =>
				{
					// The input is named after the field (inputFrom or inputDetails) and holds a
					// textFrom or textDetails child whose text mesh becomes its label.
					tk2dUITextInput input = b.Build(b.CurrentField, "tk2dUITextInput; text" + f + ": tk2dTextMesh", o.transform).GetComponent<tk2dUITextInput>();
					input.inputLabel = input.GetComponentInChildren<tk2dTextMesh>();
					// The empty label is a child of the popup, textFromEmpty or textDetailsEmpty,
					// so it has to exist when this field is filled.
					input.emptyDisplayLabel = ObjectUtils.GetChildObject(o.gameObject, "text" + f + "Empty").GetComponent<tk2dTextMesh>();
					return input;
				});
			v["GameOverPopUp.buttonUpgrade"] = Btn<GameOverPopUp>("ButtonUpgrade", "OnUpgrade");
			v["BuyConsumablePopUp.buttonBack"] = Btn<BuyConsumablePopUp>("ButtonBack", "Back");
			// Both resurrect buttons call Resurrect and both warp buttons call Warp; the
			// Children(2, ...) fields below match the two buttons in count.
			v["ResurrectPopUp.buttons"] = (Func<SceneBuilder, Component, object>)((b, o) => new[] { "Resurrect1", "Resurrect2" }
				.Select(n => (GameObject)Btn<ResurrectPopUp>(n, "Resurrect")(b, o)).ToArray());
			v["LevelWarpPopUp.buttons"] = (Func<SceneBuilder, Component, object>)((b, o) => new[] { "Warp1", "Warp2" }
				.Select(n => (GameObject)Btn<LevelWarpPopUp>(n, "Warp")(b, o)).ToArray());
			foreach (string f in new[] { "iconOrb", "iconCube", "sysParentTextLevel", "sysParentTextPrice" }) v["LevelWarpPopUp." + f] = SceneBuilder.Children(2, "");
			foreach (string f in new[] { "textLevel", "textPrice" }) v["LevelWarpPopUp." + f] = SceneBuilder.Children(2, "tk2dTextMesh");
			foreach (string f in new[] { "textSysLevel", "textSysPrice" }) v["LevelWarpPopUp." + f] = SceneBuilder.Children(2, "SysFontText");
			foreach (string f in new[] { "iconOrb", "iconCube", "sysPriceParent" }) v["ResurrectPopUp." + f] = SceneBuilder.Children(2, "");
			v["ResurrectPopUp.textPrice"] = SceneBuilder.Children(2, "tk2dTextMesh");
			v["ResurrectPopUp.textSysPrice"] = SceneBuilder.Children(2, "SysFontText");
		}
	}
}
