using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Start;
using Xunit;

namespace Tests
{
	/// <summary>Promo mode, the debug switches and the cheats (Tuner switches set as the start's --tuner sets them).</summary>
	public class PromoTests
	{
		static Color Tint() { return RenderSettings.skybox.GetColor("_Tint"); }

		/// <summary>PromoLauncher → "PromoInGame": nothing on screen but the tunnel, its colours keep changing, input does nothing,
		/// and the music change (every 10-20 s) no longer hangs the game; the back key and an application pause show no popup;
		/// the save folder stays empty.</summary>
		[Fact]
		public void PromoPlaysWithoutSaveHudOrInputCyclingColours()
		{
			using (Play p = new Play(Scenes.PROMO_LAUNCHER))
			{
				string s = p.Run("wait 5", "swipe left", "touch 400 600", "key Escape", "pause on", "pause off", "screen");
				Assert.Contains("scene: PromoInGame\npopups: \ntexts:\nbuttons: \n", s.Replace("\r", ""));
				Assert.True(Tuner.PromoMode);
				Color a = Tint();
				p.Run("wait 12");
				Color b = Tint();
				p.Run("wait 12", "quit");
				Assert.NotEqual(a, b);
				Assert.NotEqual(b, Tint());
				Assert.Empty(Directory.GetFiles(p.SaveFolder));
				p.NoExceptions();
			}
		}

		/// <summary>A returning player (tutorials done) booted with Tuner switches set by name.</summary>
		static Play Returning(params string[] tuner)
		{
			string folder = Path.Combine(Path.GetTempPath(), "tunnel-test-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, PlayerPrefs.FileName), "{\"tutorials\":\"0,0,0,0\"}");
			Dictionary<string, string> t = new Dictionary<string, string>();
			foreach (string kv in tuner) t[kv.Split('=')[0]] = kv.Split('=')[1];
			return new Play(Scenes.BOOT, folder, t);
		}

		/// <summary>The load time is written and shown on the HUD, the touch overlay shows the touch's and the input logic's phase, and level 1's
		/// distance, speed and length are appended to LevelTimes.txt (dataPath "…/Assets" + "LevelTimes.txt").</summary>
		[Fact]
		public void DebugSwitchesWriteAndShowLoadTimeTouchPhaseAndLevelTimes()
		{
			using (Play p = Returning("debugInGameLoading=true", "debugLevelTime=true", "debugControls=true"))
			{
				string s = p.Run("wait 9", "tap ButtonPlay", "wait 10", "screen");
				string time = File.ReadAllText(Path.Combine(p.SaveFolder, "InGameLoadTimes.txt"));
				Assert.InRange(float.Parse(time), 0f, 30f);
				Assert.Contains("sysTextLoadTime: " + time + " s", s);
				Assert.DoesNotContain("textLogic", p.Run("touch 400 600", "wait 3", "screen"));
				string swipe = p.Run("swipe left", "screen");
				Assert.Contains("textTouch: Release", swipe);
				Assert.Contains("textLogic: End", swipe);
				p.Run("wait 80");
				Assert.Equal("\nL01: 00000 - speed 0050, length 60s\n", File.ReadAllText(Path.Combine(p.SaveFolder, "AssetsLevelTimes.txt")).Replace("\r", ""));
				p.NoExceptions();
			}
		}

		/// <summary>Orbs and cubes replace the balances at load; every warp is offered and free; a continue is free.</summary>
		[Fact]
		public void CheatsSetBalancesAndMakeWarpsAndContinuesFree()
		{
			using (Play p = Returning("cheatOrbs=5000", "cheatCubes=50", "cheatWarp=true", "cheatResurrection=true"))
			{
				string menus = p.Run("wait 9", "screen");
				Assert.Contains("textSysOrbsMain: 5000", menus);
				Assert.Contains("textSysCubesMain: 50", menus);
				string warp = p.Run("tap ButtonPlay", "wait 10", "touch 400 600", "wait 3", "screen");
				Assert.Contains("Stage 5", warp);
				p.Run("tap Warp2", "wait 6");
				Assert.Equal(5, Game.Level.CurrentLevel);
				Assert.Equal(5000, SaveManager.GetOrbs());
				for (int i = 0; i < 60 && !p.Run("screen").Contains("popups: Resurrect"); i++) p.Run("wait 1");
				Assert.Contains("popups: Resurrect", p.Run("screen"));
				p.Run("tap Resurrect1", "wait 3");
				Assert.False(Game.PlayerManager.PlayerKilled);
				Assert.Equal(5000, SaveManager.GetOrbs());
			}
		}

		/// <summary>Held down, the cheat boost button speeds the level up; let go, the normal speed comes back.</summary>
		[Fact]
		public void CheatBoostHeldSpeedsTheLevelUp()
		{
			using (Play p = RunTests.MenuRun())
			{
				p.Run("wait 1");   // the HUD slides in
				float start = Game.Level.TraveledDistance;
				Assert.Equal("", p.Run("hold ButtonCheatBoost 2"));
				float boosted = Game.Level.TraveledDistance - start;
				start = Game.Level.TraveledDistance;
				p.Run("wait 2");
				Assert.True(boosted > 3 * (Game.Level.TraveledDistance - start), boosted + " vs " + (Game.Level.TraveledDistance - start));
				p.NoExceptions();
			}
		}
	}
}
