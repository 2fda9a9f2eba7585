using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The "Menus" scene: MenuHub with the menus MenuFlowData names (Main, Play, Leaderboard, Options), the popups the menus open,
	/// the menu ships, the perk, consumable and biography panels, and the buttons wired as the editor had them.
	/// </summary>
	public static partial class Scenes
	{
		public const string MENUS = "Menus";

		static partial void RegisterMenus()
		{
			// The icon lookups make their icons in Start, before the popups and panels that borrow them start.
			EngineHost.ScriptOrder[typeof(PerkIconLookup)] = -10;
			EngineHost.RegisterScene(MENUS, Menus);
		}

		static readonly string[] s_PerkIcons = { "Dodge", "Plasma", "Laser", "Bomb", "Boost", "Drone", "Magnet", "Multiplier", "Shield" };

		/// <summary>The popups of the menus, each with its buttons ("object:method", sent to the popup).</summary>
		static readonly (Type type, EPopupType popup, string buttons)[] s_MenuPopUps = {
			(typeof(DailyRewardPopUp), EPopupType.DailyReward, "ButtonCollect:Collect"),
			(typeof(InfoPopUp), EPopupType.Info, "ButtonOk:Hide"),
			(typeof(PerkInfoPopUp), EPopupType.PerkInfo, "ButtonOk:Hide"),
			(typeof(ShopPopUp), EPopupType.Shop, "ButtonClose:Close"),
			// A shop that cannot afford an item opens a second shop over itself (PremiumItemPanel.OpenConfirmation).
			(typeof(ShopPopUp), EPopupType.Shop, "ButtonClose:Close"),
			(typeof(BuyPremiumPopUp), EPopupType.BuyPremium, "ButtonBuy:Purchase ButtonBack:Back"),
			(typeof(BuyConsumablePopUp), EPopupType.BuyConsumable, "ButtonBuy:Purchase ButtonBack:Back"),
			(typeof(BuyShipPopUp), EPopupType.BuyShip, "ButtonBuy:Purchase ButtonBack:Back"),
			(typeof(BuyConfirmationPopUp), EPopupType.BuyConfirmation, "ButtonBuy:Purchase ButtonBack:Back"),
			(typeof(PerkUpgradePopUp), EPopupType.PerkUpgrade, "ButtonBuy:OnBuy ButtonBack:OnBack"),
			(typeof(SelectWeaponPopUp), EPopupType.SelectWeapon, "ButtonPlasma:SelectPlasma ButtonLaser:SelectLaser ButtonBack:Back"),
			(typeof(NoLivesPopUp), EPopupType.NoLives, "ButtonShop: ButtonBack:"),   // NoLivesPopUp.Init wires these itself
			(typeof(FullLivesPopUp), EPopupType.FullLives, "ButtonOk:OnBack"),
		};

		static Func<SceneBuilder, Component, object> F(Func<SceneBuilder, Component, object> f) { return f; }

		/// <summary>A child button of the owner that sends method to the owner (or to target).</summary>
		static GameObject Button(SceneBuilder b, string name, Component owner, string method, Component target = null)
		{
			GameObject g = b.Build(name, "tk2dUIItem", owner.transform);
			if (method.Length > 0) SceneBuilder.Button(g, target ?? owner, method);
			return g;
		}

		static Func<SceneBuilder, Component, object> Btn(string name, string method, Func<SceneBuilder, Component> target = null)
		{
			return (b, o) => Button(b, name, o, method, target?.Invoke(b));
		}

		/// <summary>A MenuHub button that sits on the main menu (it leaves with it).</summary>
		static Func<SceneBuilder, Component, object> MainBtn(string name, string method)
		{
			return (b, o) => Button(b, name, b.Get<MenuMain>(), method, o);
		}

		/// <summary>A text on a child of the field's owner.</summary>
		static Func<SceneBuilder, Component, object> TextIn(string child)
		{
			return (b, o) => b.Build(b.CurrentField, "SysFontText", Kid(o, child));
		}

		/// <summary>A text on a button of the main menu, or on the menu itself ("MenuMain").</summary>
		static Func<SceneBuilder, Component, object> TextOn(string button)
		{
			return (b, o) => TextIn(button)(b, b.Get<MenuMain>());
		}

		/// <summary>Lookup children of one type, each named after the enum value it stands for.</summary>
		static Func<SceneBuilder, Component, object> Lookups(string type, IEnumerable<string> names)
		{
			return (b, o) => names.Select(n => b.Build(n, type, o.transform)).ToArray();
		}

		static Transform Kid(Component c, string name)
		{
			return ObjectUtils.GetChildObject(c.gameObject, name).transform;
		}

		static void Menus()
		{
			SceneBuilder b = NewBuilder();
			Dictionary<string, object> v = b.Values;
			b.Camera("CameraOrtho", true);
			Camera solid = b.Camera("CameraSolidColor", false), dust = b.Camera("CameraLaunchDust", false);
			MenuHub hub = b.Root<MenuHub>();
			PopupManager pm = b.Root<PopupManager>();
			b.Root<SaveManager>();   // each scene has one: the first loads the save, the live one saves on pause and quit
			MenuBase[] menus = { b.Root<MenuMain>(), b.Root<MenuPlay>(), b.Root<MenuOptions>(), b.Root<MenuScoreboardMain>(), b.Root<MenuScoreboardFriends>() };
			Func<SceneBuilder, Component> toHub = x => x.Get<MenuHub>();
			// The small orb and cube counters of the perk panel.
			ShipPerks perks = b.Root<ShipPerks>();
			GameObject orbsLite = b.Build("OrbsLite", "", perks.transform), cubesLite = b.Build("CubesLite", "", perks.transform);
			v["ShipPerks.orbCounter"] = v["MenuHub.orbCounterLite"] = orbsLite;
			v["ShipPerks.cubeCounter"] = v["MenuHub.cubeCounterLite"] = cubesLite;
			v["MenuMain.textSysOrbsLite"] = F((x, c) => x.Build("textSysOrbsLite", "SysFontText", orbsLite.transform));
			v["MenuMain.textSysCubesLite"] = F((x, c) => x.Build("textSysCubesLite", "SysFontText", cubesLite.transform));

			v["MenuBase.menuType"] = F((x, c) => c is MenuMain ? EMenuType.Main : c is MenuPlay ? EMenuType.Play : c is MenuOptions ? EMenuType.Options
				: c is MenuScoreboardMain ? EMenuType.ScoreBoardMain : EMenuType.ScoreBoardFriends);
			v["MenuHub.menus"] = menus;
			v["MenuHub.cameraSolidColor"] = solid;
			v["MenuHub.cameraLaunchDust"] = dust;
			v["MenuHub.buttonUp"] = Btn("ButtonUp", "OnButtonUp");
			v["MenuHub.buttonDown"] = Btn("ButtonDown", "OnButtonDown");
			v["MenuHub.buttonLeft"] = Btn("ButtonLeft", "OnButtonLeft");
			v["MenuHub.buttonRight"] = Btn("ButtonRight", "OnButtonRight");
			v["MenuHub.buttonPlay"] = MainBtn("ButtonPlay", "EnterPlayMenu");
			v["MenuHub.buttonBuyShip"] = MainBtn("ButtonBuyShip", "BuyShip");
			v["MenuHub.lifeCounter"] = MainBtn("ButtonLives", "OpenLifeShop");
			v["MenuHub.orbCounterMain"] = MainBtn("ButtonOrbs", "OpenOrbShop");
			v["MenuHub.cubeCounterMain"] = MainBtn("ButtonCubes", "OpenCubeShop");
			v["MenuHub.textSysMenuPlay"] = TextOn("ButtonPlay");
			v["MenuHub.textSysBuyShipTitle"] = v["MenuHub.textSysBuyShipPrice"] = TextOn("ButtonBuyShip");
			v["MenuHub.textSysCurrentShipName"] = TextOn("MenuMain");
			// The leaderboard's login box holds its text and button; the rank texts sit on their jump buttons.
			v["MenuScoreboardMain.askToLogin"] = F((x, c) =>
			{
				GameObject box = x.Build("askToLogin", "", c.transform);
				Button(x, "ButtonLogIn", box.transform, "OnLogIn", c);
				return box;
			});
			v["MenuScoreboardMain.textSysLoginDescription"] = TextIn("askToLogin");
			v["MenuScoreboardMain.textSysTopRank"] = TextIn("buttonTopRank");
			v["MenuScoreboardMain.textSysMyRank"] = TextIn("buttonMyRank");
			v["MenuOptions.buttonMusic"] = Btn("ButtonMusic", "OnMusicUp");
			v["MenuOptions.buttonSoundFx"] = Btn("ButtonSound", "OnSoundFxUp");
			v["MenuOptions.buttonAbout"] = Btn("ButtonAbout", "OnAbout");
			v["MenuOptions.buttonMoreGames"] = Btn("ButtonMoreGames", "OnMoreGames");
			v["MenuOptions.buttonCredits"] = Btn("ButtonCredits", "OpenCredits", toHub);
			v["MenuOptions.textSysMoreGames"] = TextIn("ButtonMoreGames");
			v["MenuOptions.textSysAbout"] = TextIn("ButtonAbout");
			v["MenuResponderCollision.creditsManager"] = null;
			v["MenuResponderCollision.shipMask"] = (LayerMask)(1 << LayerMask.NameToLayer("player"));
			v["SoundManager.menuScene"] = true;
			v["FloatingText.menuScene"] = true;
			v["FloatingText.cacheMax"] = 4;
			v["FloatingText.floatTime"] = 1f;
			v["FloatingText.floatDistanceY"] = 20f;
			v["FloatingText.parentPrefab"] = SceneBuilder.Prefab("");
			v["FloatingText.textSysPrefab"] = SceneBuilder.Prefab("; text: SysFontText");

			// Menu ships: one model per hull, with a collider the ship tap hits.
			v["PlayerShips.shipPrefabs"] = F((x, c) => Enumerable.Range(0, (int)EShipHull.Max).Select(i => x.ShipLookup((EShipHull)i)).ToArray());
			v["PlayerShips.hoverCurve"] = SceneBuilder.Curve(0f, 0f, 1f, 0.1f, 2f, 0f);
			v["PlayerShips.launchMoveCurve"] = SceneBuilder.Curve(0f, 0f, 0.5f, 0.5f);   // ends at Tuner menuShipLaunchMoveTime
			v["PlayerShips.launchDustSystem"] = SceneBuilder.Children(2, "ParticleSystem");
			v["PlayerShips.plusIconPrefab"] = SceneBuilder.Prefab("");
			foreach (string f in new[] { "normalDiffuse", "normalReflection", "greyDiffuse", "greyReflection" })
				v["ShipLookup." + f] = SceneBuilder.Child("BoxCollider; Afterburn:");
			v["ShipLookup.defaultScale"] = v["ShipLookup.afterburnScale"] = Vector3.one;

			// Icon lookups, named after the slot, weapon, consumable or hull they show.
			v["PerkIconLookup.slotType"] = F((x, c) => c.name == "Plasma" || c.name == "Laser" ? EShipSlot.Weapon : Enum.Parse<EShipSlot>(c.name));
			v["PerkIconLookup.weaponType"] = F((x, c) => c.name == "Plasma" || c.name == "Laser" ? Enum.Parse<EWeaponType>(c.name) : EWeaponType.Max);
			v["PerkIconLookup.icon"] = SceneBuilder.Prefab("tk2dSprite");
			v["SimpleConsumableLookup.consumableType"] = F((x, c) => Enum.Parse<EConsumableType>(c.name));
			v["MenuShipLookup.hullType"] = F((x, c) => Enum.Parse<EShipHull>(c.name));
			v["MenuWeaponLookup.weaponType"] = F((x, c) => Enum.Parse<EWeaponType>(c.name));
			foreach (string f in new[] { "ShipPerks.perkLookup", "LockedShipPerks.perkLookup", "PerkUpgradePopUp.perkLookup",
				"BuyConfirmationPopUp.iconLookups", "BuyConsumablePopUp.iconLookups", "PerkInfoPopUp.iconLookups" })
				v[f] = Lookups("PerkIconLookup", s_PerkIcons);

			// Perk panel of an owned ship: seven packs, each with its button "Icon1".."Icon7" (ShipPerks.OnUpgrade).
			v["ShipPerks.iconScale"] = v["LockedShipPerks.iconScale"] = v["ShipConsumables.iconScale"] = Vector3.one;
			v["ShipPerks.perkPack"] = F((x, c) => Enumerable.Range(1, 7).Select(i =>
			{
				GameObject p = x.Build("Pack" + i, "; Perk: SysFontText; Level: SysFontText", c.transform);
				Button(x, "Icon" + i, p.transform, "OnUpgrade", c);
				p.SetActive(false);
				return p;
			}).ToArray());
			v["ShipPerks.perkIcon"] = F((x, c) => c.GetComponentsInChildren<tk2dUIItem>(true).Select(i => i.gameObject).ToArray());
			v["ShipPerks.perkName"] = v["ShipPerks.perkLevel"] = SceneBuilder.Children(7, "tk2dTextMesh");
			v["ShipPerks.perkSysName"] = F((x, c) => c.GetComponentsInChildren<SysFontText>(true).Where(t => t.name == "Perk").ToArray());
			v["ShipPerks.perkSysLevel"] = F((x, c) => c.GetComponentsInChildren<SysFontText>(true).Where(t => t.name == "Level").ToArray());
			v["ShipPerks.glowEffect1"] = v["ShipPerks.glowEffect2"] = SceneBuilder.Children(7, "ParticleSystem");

			// Consumables of an owned ship: buttons "Icon1".."Icon6" (ShipConsumables.OnBuy) in the 3-, 2- and 1-slot layouts.
			v["ShipConsumables.consumableLookup"] = Lookups("SimpleConsumableLookup", Enum.GetNames(typeof(EConsumableType)).Take((int)EConsumableType.Max));
			v["ShipConsumables.consumableIcon"] = F((x, c) => Enumerable.Range(1, 6).Select(i => Button(x, "Icon" + i, c, "OnBuy")).ToArray());
			v["ShipConsumables.consumableButton"] = F((x, c) => c.GetComponentsInChildren<tk2dUIItem>(true));
			v["ShipConsumables.glowEffect1"] = v["ShipConsumables.glowEffect2"] = SceneBuilder.Children(6, "ParticleSystem");
			v["DotLookup.groupLength"] = 6;
			v["DotLookup.dotLength"] = 3;
			v["DotLookup.fullPrefab"] = v["DotLookup.emptyPrefab"] = SceneBuilder.Prefab("");

			// Perks of a locked ship: buttons "Perk1".. in the 3-slot (5 perks), 2-slot (4) and 1-slot (3) layouts (LockedShipPerks.OnClick).
			v["LockedShipPerks.perkIcon"] = F((x, c) => new[] { 5, 4, 3 }.SelectMany(n => Enumerable.Range(1, n)).Select(i =>
			{
				GameObject g = x.Build("Perk" + i, "tk2dUIItem, tk2dUITweenItem, tk2dUISoundItem", c.transform);
				SceneBuilder.Button(g, c, "OnClick");
				return g;
			}).ToArray());
			v["LockedShipPerks.perkLevel"] = SceneBuilder.Children(12, "tk2dTextMesh");
			v["LockedShipPerks.perkSysLevel"] = SceneBuilder.Children(12, "SysFontText");

			// Popups.
			v["PopUp.type"] = F((x, c) => s_MenuPopUps.First(p => p.type == c.GetType()).popup);
			v["NoLivesPopUp.textSysLifeCounter"] = SceneBuilder.SysText("%U0/%U1");
			v["PerkUpgradePopUp.buttonBuy"] = F((x, c) => Kid(c, "ButtonBuy").gameObject);
			v["PerkUpgradePopUp.textSysPrice"] = v["PerkUpgradePopUp.textSysBuy"] = TextIn("ButtonBuy");
			v["BuyConsumablePopUp.buttonBack"] = F((x, c) => Kid(c, "ButtonBack").gameObject);
			v["NoLivesPopUp.buttonShop"] = F((x, c) => Kid(c, "ButtonShop").gameObject);
			v["NoLivesPopUp.buttonBack"] = F((x, c) => Kid(c, "ButtonBack").gameObject);
			foreach (string f in new[] { "PerkUpgradePopUp.textPowerNow", "PerkUpgradePopUp.textPowerNext", "PerkUpgradePopUp.textPowerMaxed",
				"BuyConsumablePopUp.textPowerNow", "PerkInfoPopUp.textPowerNow", "PerkInfoPopUp.textPowerMax" })
				v[f] = SceneBuilder.Children(2, "tk2dTextMesh");
			foreach (string f in new[] { "PerkUpgradePopUp.textSysPowerNow", "PerkUpgradePopUp.textSysPowerNext", "PerkUpgradePopUp.textSysPowerMaxed",
				"BuyConsumablePopUp.textSysPowerNow", "PerkInfoPopUp.textSysPowerNow", "PerkInfoPopUp.textSysPowerMax" })
				v[f] = SceneBuilder.Children(2, "SysFontText");
			foreach (string f in new[] { "PerkUpgradePopUp.divider", "PerkUpgradePopUp.dividerSys", "PerkInfoPopUp.divider", "PerkInfoPopUp.dividerSys" })
				v[f] = SceneBuilder.Children(2, "");
			v["BuyShipPopUp.ships"] = Lookups("MenuShipLookup", Enum.GetNames(typeof(EShipHull)).Take((int)EShipHull.Max));
			v["BuyShipPopUp.weapons"] = Lookups("MenuWeaponLookup", new[] { "Plasma", "Laser" });
			// Shop lists: each list's panels sit in its scrolling area; a panel's "BuyItem" button selects it.
			foreach (string k in new[] { "Lives", "Cubes", "Orbs" })
				v["ShopPopUp.listContent" + k] = F((x, c) => x.Build("Content", "", Kid(c, "scrollingList" + k)));
			v["ShopPopUp.panelPrefab"] = F((x, c) =>
			{
				GameObject p = x.Build("ShopItem", "PremiumItemPanel; BuyItem: tk2dUIItem", null, true);
				SceneBuilder.Button(Kid(p.transform, "BuyItem").gameObject, p.GetComponent<PremiumItemPanel>(), "SelectItem");
				return p;
			});
			v["PopupManager.popups"] = F((x, c) => s_MenuPopUps.Select(p =>
			{
				GameObject g = new GameObject(p.type.Name);
				g.transform.parent = c.transform;
				Component popup = g.AddComponent(p.type);
				foreach (string[] bm in p.buttons.Split(' ').Select(s => s.Split(':')))
					Button(x, bm[0], popup, bm[1]);
				x.Fill(popup);
				return popup;
			}).ToArray());

			// The ship biography button of the main menu (MenuHub.OpenShipBiography).
			Button(b, "ButtonBiography", menus[0], "OpenShipBiography", hub);
			// The consumables and the locked-ship perks are panels of the main menu.
			b.Root<ShipConsumables>().transform.parent = menus[0].transform;
			b.Root<LockedShipPerks>().transform.parent = menus[0].transform;
			b.Finish();
		}
	}
}
