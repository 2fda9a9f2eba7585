using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The end of a run (death, continue, Game Over chain, pause, exit, retry, upgrade, feedback) and the Game Over boosters.</summary>
	public class EndTests
	{
		/// <summary>A returning player's save (plus the given PlayerPrefs) from the menus into a run, past the intro.</summary>
		internal static Play Run(string prefs = "")
		{
			Random.InitState(1);
			Play p = Returning.Boot(prefs);
			p.Run("tap ButtonPlay", "wait 10", "touch 400 600");
			return p;
		}

		/// <summary>Plays on until the screen shows the text (at most max seconds); returns that screen.</summary>
		internal static string Until(Play p, string text, float max = 300f)
		{
			string s = Until(p, x => x.Contains(text), max);
			Assert.Contains(text, s);
			return s;
		}

		internal static string Until(Play p, System.Func<string, bool> shown, float max = 300f)
		{
			string s = "";
			for (float t = 0f; t < max && !shown(s); t += 0.5f) s = p.Run("wait 0.5", "screen");
			return s;
		}

		/// <summary>The value of a text on the screen.</summary>
		static string Text(string screen, string name)
		{
			return screen.Split('\n').First(l => l.Contains(name + ":")).Split(':')[1].Trim();
		}

		[Fact]
		public void ContinueTakenPaysHalfTheOrbsAndTheRunGoesOnShielded()
		{
			using (Play p = Run(",\"collected_orbs\":1000,\"collected_cubes\":20"))
			{
				string offer = Until(p, "Resurrect1");
				int orbs = SaveManager.GetOrbs();   // the run's orbs are banked at the crash
				Assert.Contains("textSysPrice0: " + orbs / 2, offer);
				Assert.Contains("textSysPrice1: 3", offer);
				string s = p.Run("tap Resurrect1", "wait 1.5", "screen");
				Assert.Contains("popups: \n", s);
				Assert.Contains("ButtonPause", s);
				Assert.True(Game.PlayerManager.Player.ShieldActive);
				p.Restart();
				p.Run("wait 1");
				Assert.Equal(orbs - orbs / 2, SaveManager.GetOrbs());
				p.NoExceptions();
			}
		}

		/// <summary>One experience point short of level 2 and a best score of 5: the crash brings New record, Level up, Game Over.</summary>
		[Fact]
		public void GameOverChainRecordThenLevelUpWithItsRewardsThenSummaryAllSaved()
		{
			using (Play p = Run(",\"current_exp\":999,\"max_exp\":1000,\"player_score\":5"))
			{
				string record = Until(p, "popups: NewRecord");
				Assert.Contains("Old record: 5", record);
				string score = Text(record, "textSysNewRecord").Replace(" points", "");
				string level = p.Run("tap ButtonContinue", "wait 2", "screen");
				Assert.Contains("You reached level 2!", level);
				Assert.Contains("textSysOrbs: 300", level);
				Assert.Contains("textSysCubes: 1", level);
				string over = p.Run("tap ButtonContinue", "wait 2", "screen");
				Assert.Contains("popups: GameOver", over);
				Assert.Contains("valueSysGainedScore: " + score, over);
				p.Restart();
				p.Run("wait 1");
				Assert.Equal(2, SaveManager.PlayerLevel);
				Assert.Equal(int.Parse(score), SaveManager.BestHighScore);
				Assert.Equal(300, SaveManager.GetOrbs());
				Assert.Equal(1, SaveManager.GetCubes());
				p.NoExceptions();
			}
		}

		/// <summary>A record that refilled the lives, then a Retry whose run levels up without a record: the level up refills the lives again.</summary>
		[Fact]
		public void LevelUpAfterARecordAndARetryRefillsTheLives()
		{
			using (Play p = Run(",\"current_exp\":996,\"max_exp\":1000,\"player_score\":5,\"collected_orbs\":1000,\"lives\":5,\"life_timer_seconds\":600,\"last_time\":\"" + Returning.Ago(0) + "\""))
			{
				Until(p, "Resurrect1");
				p.Run("tap Resurrect1");
				Assert.Contains("textSysLives: +1 max life", Until(p, "popups: NewRecord"));   // 278 points, 3 experience points
				p.Run("tap ButtonContinue", "wait 2", "tap ButtonRetry", "wait 6");
				Until(p, "Resurrect1");
				p.Run("tap Resurrect1");
				Assert.Contains("textSysLives: +1 max life", Until(p, "popups: LevelUp"));   // 139 points: no record, the experience point to level 2
				Assert.Contains("textSysLives: 11 / 11", p.Run("tap ButtonContinue", "wait 2", "screen"));
				p.NoExceptions();
			}
		}

		[Fact]
		public void PauseFromTheHudOrTheSystemHoldsTheRunUntilContinue()
		{
			using (Play p = Run())
			{
				Until(p, "ButtonPause");
				p.Run("tap ButtonPause", "wait 1");
				float distance = Game.Level.DistanceValue;
				string paused = p.Run("wait 30", "screen");
				Assert.Contains("popups: Pause", paused);
				Assert.Contains("ButtonContinue, ButtonExit", paused);
				Assert.Equal(distance, Game.Level.DistanceValue);
				Assert.Contains("ButtonPause", p.Run("tap ButtonContinue", "wait 1", "screen"));
				Assert.True(Game.Level.DistanceValue > distance);
				Assert.Contains("popups: Pause", p.Run("pause on", "wait 1", "pause off", "wait 10", "screen"));
				Assert.Contains("ButtonPause", p.Run("tap ButtonContinue", "wait 1", "screen"));
				p.NoExceptions();
			}
		}

		/// <summary>The back key pauses and asks; No returns to the pause popup, Yes leaves for the menus with the run's orbs.</summary>
		[Fact]
		public void ExitThroughTheConfirmationBanksTheRunsOrbs()
		{
			using (Play p = Run(",\"collected_orbs\":100"))
			{
				p.Run("wait 11", "swipe right", "wait 3.5", "swipe left", "wait 0.2", "swipe left", "wait 11.3", "swipe right");   // past roadblocks and cars to the middle lane's orbs
				int orbs = int.Parse(Text(Until(p, s => s.Contains("textOrbs:") && Text(s, "textOrbs") != "0"), "textOrbs"));
				Assert.True(orbs > 0);
				Assert.Contains("Quit this run?", p.Run("key Escape", "wait 1", "screen"));
				Assert.Contains("popups: Pause", p.Run("tap ButtonNo", "wait 1", "screen"));
				string menus = p.Run("tap ButtonExit", "wait 1", "tap ButtonYes", "wait 8", "screen");
				Assert.Contains("scene: Menus", menus);
				Assert.Contains("textSysOrbsMain: " + (100 + orbs), menus);
				p.Restart();
				p.Run("wait 1");
				Assert.Equal(100 + orbs, SaveManager.GetOrbs());
				p.NoExceptions();
			}
		}

		[Fact]
		public void HangarOnGameOverReturnsToTheMenus()
		{
			using (Play p = Run())
			{
				Until(p, "popups: NewRecord");
				Assert.Contains("popups: GameOver", p.Run("key Escape", "wait 2", "screen"));
				Assert.Contains("scene: Menus", p.Run("tap ButtonHangar", "wait 8", "screen"));
				p.NoExceptions();
			}
		}

		/// <summary>Two lives and a best score out of reach (a record would refill them): Play and Retry take one each, then No lives.
		/// The continue for 3 cubes, with none, stays on the hidden layer: a tap cannot take it and the offer runs out.</summary>
		[Fact]
		public void RetryCostsALifeAndStartsANewRunUntilNoLivesAreLeft()
		{
			using (Play p = Run(",\"player_score\":100000,\"lives\":2,\"life_timer_seconds\":600,\"last_time\":\"" + Returning.Ago(0) + "\""))
			{
				Until(p, "Resurrect1");
				Assert.Contains("no active button named Resurrect2", p.Run("tap Resurrect2"));
				Assert.Contains("textSysLives: 1 / 10", Until(p, "popups: GameOver"));
				string run = p.Run("tap ButtonRetry", "wait 6", "screen");
				Assert.Contains("scene: InGame", run);
				Assert.Contains("ButtonPause", run);
				Assert.Contains("textSysLives: 0 / 10", Until(p, "popups: GameOver"));
				string none = p.Run("tap ButtonRetry", "wait 2", "screen");
				Assert.Contains("popups: NoLives", none);
				Assert.Contains("You have no lives left", none);
				Assert.Contains("popups: GameOver", p.Run("tap ButtonBack", "wait 2", "screen"));
				p.NoExceptions();
			}
		}

		[Fact]
		public void UpgradeOnGameOverOpensThePerkScreenInTheMenus()
		{
			using (Play p = Run(",\"collected_orbs\":1000,\"player_score\":100000"))
			{
				Assert.Contains("ButtonUpgrade", Until(p, "ButtonRetry"));
				string perks = p.Run("tap ButtonUpgrade", "wait 10", "screen");
				Assert.Contains("scene: Menus", perks);
				Assert.Contains("Perk: Plasma", perks);
				Assert.Contains("Level: 0/2", perks);
				p.NoExceptions();
			}
		}

		/// <summary>The form on Game Over: Submit shows once both fields hold text, and posts them (with the device ID) to the feedback server.</summary>
		[Fact]
		public void FeedbackIsPostedToTheServerAndTheFormClosesBackToGameOver()
		{
			using (Play p = Run(",\"player_score\":100000"))
			{
				Until(p, "ButtonRetry");
				string s = p.Run("tap ButtonFeedback", "wait 2", "type inputFrom Tester", "screen");
				Assert.Contains("popups: Feedback", s);
				Assert.DoesNotContain("ButtonSubmit", s);
				Assert.Contains("textFrom: Tester", s);
				Assert.DoesNotContain("textFromEmpty", s);
				Assert.Contains("ButtonSubmit", p.Run("type inputDetails Great game, more ships!", "screen"));
				int before = Start.Scenes.Feedback.Received.Length;
				Assert.Contains("popups: GameOver", p.Run("tap ButtonSubmit", "wait 2", "screen"));
				System.Collections.Generic.Dictionary<string, string> form = Start.Scenes.Feedback.Received[before];
				Assert.Equal("Tester", form["from"]);
				Assert.Equal("Great game, more ships!", form["feedback"]);
				Assert.Equal(SystemInfo.deviceUniqueIdentifier, form["deviceID"]);
				p.NoExceptions();
			}
		}

		/// <summary>A booster bought for the ship from Game Over (Icon4, the Booster, one in stock at most).</summary>
		[Fact]
		public void BoosterBoughtOnGameOverIsPaidAndSavedAFullStockShowsOnlyOk()
		{
			using (Play p = Run(",\"collected_orbs\":1000,\"player_score\":100000"))
			{
				int orbs = int.Parse(Text(Until(p, "ButtonRetry"), "textSysOrbs"));
				string offer = p.Run("tap Icon4", "wait 2", "screen");
				Assert.Contains("textSysNameSide: Booster", offer);
				Assert.Contains("textSysPrice: 100", offer);
				Assert.Contains("textSysOrbs: " + (orbs - 100), p.Run("tap ButtonBuy", "wait 2", "screen"));
				string full = p.Run("tap Icon4", "wait 2", "screen");
				Assert.Contains("textSysOK: OK", full);
				Assert.Contains("buttons: ButtonBuy\n", full);
				Assert.Contains("popups: GameOver", p.Run("tap ButtonBuy", "wait 2", "screen"));
				p.Restart();
				p.Run("wait 1");
				Assert.Equal(1, SaveManager.GetNumOfShipConsumables(EConsumableType.Boost));
				Assert.Equal(orbs - 100, SaveManager.GetOrbs());
				p.NoExceptions();
			}
		}
	}
}
