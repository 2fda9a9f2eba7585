using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The rules the jobs rest on: tutorial progress, the ships' save string, premium purchases, pockets.</summary>
	public class RulesTests
	{
		[Fact]
		public void TutorialEndsOnceEveryHandedOutTypeIsCleared()
		{
			using (Play p = new Play())
			{
				p.Run("wait 0.5");
				Assert.True(SaveManager.IsTutorial());
				// Each handed-out tutorial is cleared in turn; ETutorialType.Count marks that none
				// is left.
				for (ETutorialType t = SaveManager.GetNextTutorial(); t != ETutorialType.Count; t = SaveManager.GetNextTutorial())
					SaveManager.SetTutorial(t, false);
				// Only a restart shows whether the cleared tutorials were saved.
				p.Restart();
				p.Run("wait 0.5");
				Assert.False(SaveManager.IsTutorial());
				p.NoExceptions();
			}
		}

		[Fact]
		public void ShipsReadBackWhatTheSaveWrote()
		{
			using (Play p = new Play())
			{
				p.Run("wait 0.5");
				EShipHull hull = (EShipHull)1;
				SaveManager.SetPurchased(hull);
				SaveManager.SetWeaponType(hull, EWeaponType.Laser);
				// The first non-weapon slot whose maximum is above 0, so that raising it has an
				// effect.
				EShipSlot slot = SaveManager.GetShip(hull).SlotLevelMax.First(kv => kv.Key != EShipSlot.Weapon && kv.Value > 0).Key;
				SaveManager.IncreaseSlotLevel(hull, slot);
				SaveManager.IncreaseWeaponLevel(hull);
				string saved = SaveManager.GetShip(hull).ReadParameters();
				// The save is written before the restart, or the check would read an empty save.
				SaveManager.SaveData();
				p.Restart();
				p.Run("wait 0.5");
				ShipHull loaded = SaveManager.GetShip(hull);
				Assert.Equal(saved, loaded.ReadParameters());
				Assert.True(loaded.Purchased);
				Assert.Equal(1, loaded.GetSlotLevel(slot));
				Assert.Equal(1, loaded.GetWeaponLevel(EWeaponType.Laser));
			}
		}

		[Fact]
		public void PremiumChargesAndGrantsOrRefusesWhenShort()
		{
			using (Play p = new Play())
			{
				p.Run("wait 0.5");
				Premium life = new Premium { ItemType = EPremiumType.Orbs, PriceType = EPriceType.Cubes, Price = 5, Value = 100 };
				SaveManager.AddCubes(4);
				// Four cubes are one short of the price of 5, so the purchase is refused and
				// nothing is charged.
				Assert.False(life.CanPurchase());
				life.Purchase(null);
				Assert.Equal(4, SaveManager.GetCubes());
				Assert.Equal(0, SaveManager.GetOrbs());
				SaveManager.AddCubes(1);
				// Five cubes pay exactly, leaving 0 cubes and 100 orbs.
				life.Purchase(null);
				Assert.Equal(0, SaveManager.GetCubes());
				Assert.Equal(100, SaveManager.GetOrbs());
			}
		}

		[Fact]
		public void PocketHandsOutEncountersInOrderThenNone()
		{
			Pocket pocket = new Pocket();
			pocket.Init();
			pocket.AddEncounter(EHazardZonePhase.CarEasy, ELevelPath.Left, ELevelDepth.MiddleLayer, 1, 1, 0f, 0f);
			pocket.AddEncounter(EHazardZonePhase.CopterEasy, ELevelPath.Right, ELevelDepth.TopLayer, 2, 3, 1f, -1f);
			Assert.True(pocket.EncounterLeft());
			Assert.Equal(EHazardZonePhase.CarEasy, pocket.GetNextEncounter().GetHazardType());
			Encounter second = pocket.GetNextEncounter();
			Assert.Equal(EHazardZonePhase.CopterEasy, second.GetHazardType());
			Assert.Equal(3, second.GetHazardCount());
			Assert.False(pocket.EncounterLeft());
			// Reset rewinds to the first encounter without removing any.
			pocket.Reset();
			Assert.Equal(EHazardZonePhase.CarEasy, pocket.GetNextEncounter().GetHazardType());
		}
	}
}
