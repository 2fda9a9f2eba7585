/*
 * Drives a booted game session through scripted menu commands (taps, swipes, screen touches,
 * waits) and checks the resulting screen dump, the save data and static selections. The tests
 * cover ships, weapon and perk upgrades, consumables, premium items, lives and the billing plugin.
 * Each test boots from a save built with Money and Lives and runs commands through Play.Run.
 * Several tests then restart and wait for the menu, so a purchase is only proven once it reads
 * back through SaveManager.
 */
using Xunit;

namespace Tests
{
	/// <summary>Ships, perks, consumables and the shop in the menus.</summary>
	public class ShopTests
	{
		/// <summary>
		/// The fragment starts with a comma so it can be added to the boot save, and more is
		/// appended raw so Lives can be chained on. For example, Money(250, 5) yields
		/// ,"collected_orbs":250,"collected_cubes":5.
		/// </summary>
		static string Money(int orbs, int cubes, string more = "")
		{
			return ",\"collected_orbs\":" + orbs + ",\"collected_cubes\":" + cubes + more;
		}

		/// <summary>Lives below the maximum, the refill timer just started.</summary>
		static string Lives(int n)
		{
			// The leading comma lets this stand alone in Boot or go in as Money's more argument,
			// as the premium test does.
			return ",\"lives\":" + n + ",\"life_timer_seconds\":600,\"last_time\":\"" + Returning.Ago(0) + "\"";
		}

		[Fact]
		public void Browse_LockedShipShowsPriceOwnedShipPlay()
		{
			using Play p = Returning.Boot();
			// ButtonRight moves the carousel to the unowned Aries, so the buy button and its price
			// replace Play.
			string locked = p.Run("tap ButtonRight", "wait 1", "screen");
			Assert.Contains("textSysCurrentShipName: Aries", locked);
			Assert.Contains("textSysBuyShipPrice: 300", locked);
			Assert.Contains("ButtonBuyShip", locked);
			Assert.DoesNotContain("ButtonPlay", locked);
			string owned = p.Run("swipe right", "wait 1", "screen");
			Assert.Contains("textSysCurrentShipName: 2R-ST", owned);
			Assert.Contains("ButtonPlay", owned);
			// Swiping back to 2R-ST also resets the static selection to Rusty.
			Assert.Equal(EShipHull.Rusty, ShipHullData.SelectedShip);
			p.NoExceptions();
		}

		[Fact]
		public void BuyShip_ShortOfOrbsShopThenPurchaseResumesAndLasts()
		{
			using Play p = Returning.Boot(Money(250, 5));
			// Aries costs 300 and the save holds 250, so buying opens the shop and the title shows
			// the 300 - 250 = 50 gap.
			string shop = p.Run("tap ButtonRight", "wait 1", "tap ButtonBuyShip", "wait 1", "screen");
			Assert.Contains("popups: Shop", shop);
			Assert.Contains("textSysTitleSmall: You need 50 more orbs", shop);
			p.Run("tap BuyItem", "wait 1", "tap ButtonBuy", "wait 1");   // 500 orbs for 5 cubes
			// With 250 + 500 = 750 orbs, the interrupted purchase resumes at weapon selection
			// instead of returning to the carousel.
			Assert.Contains("popups: SelectWeapon", p.Run("screen"));
			p.Run("tap ButtonLaser", "wait 1", "tap ButtonBuy", "wait 1");
			// 750 - 300 = 450 after Aries is paid for.
			Assert.Contains("textSysOrbsMain: 450", p.Run("screen"));
			p.Restart();
			// The eight-second wait lets the menu finish loading after the restart before the
			// screen is read.
			string s = p.Run("wait 8", "screen");
			Assert.Contains("textSysCurrentShipName: Aries", s);
			Assert.Contains("ButtonPlay", s);
			Assert.Equal(EWeaponType.Laser, SaveManager.GetShip(EShipHull.Aries).WeaponType);
			p.NoExceptions();
		}

		[Fact]
		public void Biography_OpensAndClosesOnATap()
		{
			using Play p = Returning.Boot();
			string bio = p.Run("tap ButtonBiography", "wait 1", "screen");
			Assert.DoesNotContain("ButtonPlay", bio);
			Assert.Contains("textSysName: 2R-ST", bio);
			// Touching this screen point closes the biography, and Play shows again.
			Assert.Contains("ButtonPlay", p.Run("touch 400 616", "wait 2", "screen"));
			p.NoExceptions();
		}

		[Fact]
		public void Upgrade_WeaponLevelRisesOrbsFallShopWhenShort()
		{
			using Play p = Returning.Boot(Money(150, 0, ",\"player_ships\":\"0\\\"0,1,0;0,2,0,0,0,0,0,0;0,0;\""));   // Dodge at its maximum
			// Icon1 opens the perk that the save puts at its top level.
			string max = p.Run("touch 400 616", "wait 1", "tap Icon1", "wait 1", "screen");
			Assert.Contains("perkSysLevel: 2/2", max);
			Assert.DoesNotContain("textSysBuy", max);   // "Buy" and the price leave with the hidden buy button
			p.Run("tap ButtonBack", "wait 1", "tap Icon2", "wait 1");
			Assert.Contains("popups: PerkUpgrade", p.Run("screen"));
			// The first buy only asks for confirmation, and the second one commits the upgrade.
			Assert.Contains("popups: BuyConfirmation", p.Run("tap ButtonBuy", "wait 1", "screen"));
			string s = p.Run("tap ButtonBuy", "wait 1", "screen");
			Assert.Contains("Level: 1/2", s);
			// 150 - 50 = 100 is what the first Plasma level cost.
			Assert.Contains("textSysOrbsLite: 50", s);
			// With 50 orbs left, the next level cannot be paid for, so the shop opens instead.
			Assert.Contains("popups: Shop", p.Run("tap Icon2", "wait 1", "tap ButtonBuy", "wait 1", "screen"));
			p.Restart();
			p.Run("wait 8");
			Assert.Equal(1, SaveManager.GetShip(EShipHull.Rusty).GetWeaponLevel(EWeaponType.Plasma));
			Assert.Equal(50, SaveManager.GetOrbs());
		}

		[Fact]
		public void PerkInfo_OnALockedShip()
		{
			using Play p = Returning.Boot();
			string s = p.Run("tap ButtonRight", "wait 1", "tap Perk1", "wait 1", "screen");
			Assert.Contains("popups: PerkInfo", s);
			// An empty popup list prints as "popups: " followed directly by the newline.
			Assert.Contains("popups: \n", p.Run("tap ButtonOk", "wait 1", "screen"));
			p.NoExceptions();
		}

		[Fact]
		public void Consumable_BuyOneThenAFullStockOnlyShowsOk()
		{
			using Play p = Returning.Boot(Money(5000, 0));
			string offer = p.Run("tap Icon4", "wait 1", "screen");
			Assert.Contains("textSysNameSide: Booster", offer);
			Assert.Contains("textSysPrice: 100", offer);
			// After one Booster is bought the stock counts as full, so reopening shows only OK
			// with no back button.
			string full = p.Run("tap ButtonBuy", "wait 1", "tap Icon4", "wait 1", "screen");
			Assert.Contains("textSysOK: OK", full);
			Assert.DoesNotContain("ButtonBack", full);
			p.Restart();
			p.Run("wait 8");
			Assert.Equal(1, SaveManager.GetShip(EShipHull.Rusty).GetNumOfConsumable(EConsumableType.Boost));
			// 5000 - 100 for the single Booster.
			Assert.Equal(4900, SaveManager.GetOrbs());
		}

		[Fact]
		public void Consumable_PricedInCubesIsPaidInCubes()
		{
			using Play p = Returning.Boot(Money(500, 300));
			// Reflection reaches the private m_Consumables list of the live ConsumableData
			// instance, so the Boost price type can be switched to cubes for this session.
			var rows = (System.Collections.Generic.List<Consumable>)typeof(ConsumableData)
				.GetField("m_Consumables", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.GetValue(ConsumableData.Instance);
			rows.Find(c => c.ItemType == EConsumableType.Boost).PriceType = EPriceType.Cubes;
			string s = p.Run("tap Icon4", "wait 1", "tap ButtonBuy", "wait 1", "screen");
			Assert.Contains("textSysOrbsMain: 500", s);
			// The 100 price comes out of cubes (300 - 100 = 200) while orbs stay at 500.
			Assert.Contains("textSysCubesMain: 200", s);
			Assert.Equal(200, SaveManager.GetCubes());
			p.NoExceptions();
		}

		[Fact]
		public void Consumable_ShortOfOrbsShopThenPurchaseResumes()
		{
			using Play p = Returning.Boot(Money(50, 5));
			// Icon5 is the Shield, and 50 orbs short by 70 puts its price at 120.
			Assert.Contains("textSysTitleSmall: You need 70 more orbs", p.Run("tap Icon5", "wait 1", "screen"));
			string s = p.Run("tap BuyItem", "wait 1", "tap ButtonBuy", "wait 1", "screen");   // 500 orbs for 5 cubes
			Assert.Contains("popups: BuyConsumable", s);
			Assert.Contains("textSysNameSide: Shield", s);
			// 50 + 500 - 120 = 430 once the resumed purchase goes through.
			Assert.Contains("textSysOrbsMain: 430", p.Run("tap ButtonBuy", "wait 1", "screen"));
			Assert.Equal(1, SaveManager.GetShip(EShipHull.Rusty).GetNumOfConsumable(EConsumableType.Shield));
			p.NoExceptions();
		}

		[Fact]
		public void Shop_ListsOpenAndClose()
		{
			using Play p = Returning.Boot(Lives(5));
			Assert.Contains("textSysDescription: Extra life", p.Run("tap ButtonLives", "wait 1", "screen"));
			Assert.Contains("textSysDescription: 25 cubes", p.Run("tap ButtonClose", "wait 1", "tap ButtonCubes", "wait 1", "screen"));
			Assert.Contains("textSysDescription: 500 orbs", p.Run("tap ButtonClose", "wait 1", "tap ButtonOrbs", "wait 1", "screen"));
			Assert.Contains("popups: \n", p.Run("tap ButtonClose", "wait 1", "screen"));
			p.NoExceptions();
		}

		[Fact]
		public void Premium_ExtraLifeForOrbsOrbsForCubes()
		{
			using Play p = Returning.Boot(Money(1000, 5, Lives(5)));
			// BuyItem on the lives list opens the premium purchase popup for an extra life.
			p.Run("tap ButtonLives", "wait 1", "tap BuyItem", "wait 1");
			Assert.Contains("popups: BuyPremium", p.Run("screen"));
			p.Run("tap ButtonBuy", "wait 1", "tap ButtonOrbs", "wait 1", "tap BuyItem", "wait 1", "tap ButtonBuy", "wait 1");
			p.Restart();
			string s = p.Run("wait 8", "screen");
			// Lives(5) plus the one bought life, out of a maximum of 10.
			Assert.Contains("textSysLives: 6 / 10", s);
			// 1000 - 100 for the life + 500 from the cubes trade = 1400, and the trade spends all
			// 5 cubes.
			Assert.Contains("textSysOrbsMain: 1400", s);
			Assert.Contains("textSysCubesMain: 0", s);
			p.NoExceptions();
		}

		[Fact]
		public void CubesForMoney_BillingAnswersUnpaidNoCubes()
		{
			using Play p = Returning.Boot();
			// The count is taken first so the check below sees exactly one new purchase request.
			int asked = IAPPluginWrapper.Purchases.Count;
			p.Run("tap ButtonCubes", "wait 1", "tap BuyItem", "wait 3");
			Assert.Equal(asked + 1, IAPPluginWrapper.Purchases.Count);   // reached the billing plugin
			// Billing reports the purchase as unpaid, so no cubes are granted.
			Assert.Equal(0, SaveManager.GetCubes());
			Assert.Contains("textSysLoginDescription", p.Run("tap ButtonDown", "wait 1", "screen"));   // still usable
			p.NoExceptions();
		}

		[Fact]
		public void NoLivesAndFullLives_PopupsLeadToShopOrBack()
		{
			using (Play p = Returning.Boot(Lives(0)))
			{
				string none = p.Run("tap ButtonPlay", "wait 1", "screen");
				Assert.Contains("popups: NoLives", none);
				Assert.Contains("textSysLifeCounter: 0/10", none);
				Assert.Contains("popups: Shop", p.Run("tap ButtonShop", "wait 1", "screen"));
				// Pressing Play again with no lives brings NoLives back, and Back then clears
				// every popup.
				p.Run("tap ButtonClose", "wait 1", "tap ButtonPlay", "wait 1");
				Assert.Contains("popups: \n", p.Run("tap ButtonBack", "wait 1", "screen"));
			}
			// With the default save the lives are full, so ButtonLives opens FullLives instead of
			// the shop.
			using (Play p = Returning.Boot())
			{
				Assert.Contains("popups: FullLives", p.Run("tap ButtonLives", "wait 1", "screen"));
				Assert.Contains("popups: \n", p.Run("tap ButtonOk", "wait 1", "screen"));
			}
		}
	}
}
