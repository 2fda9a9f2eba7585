/*
 * Shows the upgrade details for one ship slot and sends the player on to buying it. Open picks the
 * slot's icon and its name and description, then reads the current level and the level cap. It
 * fills either a maxed view or a now/next view with effect texts and the price, and then starts
 * the Opening coroutine. That coroutine waits for icon work and readiness before the base class
 * slides the popup in. CanAfford and SkipToBuyConfirmation repeat the same level and price lookup
 * without touching the display, and OnBuy routes to the buy confirmation or to the orb shop.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class PerkUpgradePopUp : PopUp
{
	[SerializeField]
	private PerkIconLookup[] perkLookup;

	[SerializeField]
	private GameObject perkIcon;

	[SerializeField]
	private tk2dTextMesh perkName;

	[SerializeField]
	private tk2dTextMesh perkDescription;

	[SerializeField]
	private tk2dTextMesh perkLevel;

	[SerializeField]
	private tk2dTextMesh textPrice;

	[SerializeField]
	private tk2dTextMesh textBuy;

	[SerializeField]
	private tk2dTextMesh[] textPowerNow;

	[SerializeField]
	private tk2dTextMesh[] textPowerNext;

	[SerializeField]
	private tk2dTextMesh[] textPowerMaxed;

	[SerializeField]
	private GameObject[] divider;

	[SerializeField]
	private GameObject[] dividerSys;

	[SerializeField]
	private GameObject buttonBuy;

    [SerializeField]
    private SysFontText perkSysName;

    [SerializeField]
    private SysFontText perkSysLevel;

    [SerializeField]
    private SysFontText perkSysDescription;

    [SerializeField]
    private SysFontText textSysPrice;

    [SerializeField]
    private SysFontText textSysBuy;

    [SerializeField]
    private SysFontText[] textSysPowerNow;

    [SerializeField]
    private SysFontText[] textSysPowerNext;

    [SerializeField]
    private SysFontText[] textSysPowerMaxed;

    /// <summary>
    /// The ship, slot and price are kept from the last Open so OnBuy can act on them after the
    /// display is built.
    /// </summary>
    private ShipHull m_ShipHull;

	private EShipSlot m_SlotType;

	private int m_Price;

	/// <summary>
	/// Hides every tk2d text mesh and divider up front; all text this popup writes goes through the
	/// SysFontText fields instead.
	/// </summary>
	public override void Init()
	{
		perkName.gameObject.SetActive(false);
		perkDescription.gameObject.SetActive(false);
		perkLevel.gameObject.SetActive(false);
		textPrice.gameObject.SetActive(false);
		textBuy.gameObject.SetActive(false);
		for (int i = 0; i < textPowerNow.Length; i++)
		{
			textPowerNow[i].gameObject.SetActive(false);
		}
		for (int j = 0; j < textPowerNext.Length; j++)
		{
			textPowerNext[j].gameObject.SetActive(false);
		}
		for (int k = 0; k < textPowerMaxed.Length; k++)
		{
			textPowerMaxed[k].gameObject.SetActive(false);
		}
		for (int l = 0; l < divider.Length; l++)
		{
			divider[l].SetActive(false);
		}
		base.Init();
	}

	public void Open(ShipHull ship, EShipSlot slotType)
	{
		// A second Open while one is still in progress is ignored; Enable in the base class clears
		// m_Opening once the slide-in starts.
		if (!m_Opening)
		{
			m_Opening = true;
			m_ShipHull = ship;
			m_SlotType = slotType;
			// Every lookup icon is detached and hidden first, so only the one matched below ends
			// up under perkIcon.
			HideIcons();
			EWeaponType wType = ship.WeaponType;
			string nameText = string.Empty;
			string descriptionText = string.Empty;
			if (slotType == EShipSlot.Weapon)
			{
				for (int i = 0; i < perkLookup.Length; i++)
				{
					// Weapon icons are chosen by slot and weapon type together; the first match
					// wins and the loop stops.
					if (perkLookup[i].SlotType == EShipSlot.Weapon && perkLookup[i].WeaponType == wType)
					{
						GameObject icon = perkLookup[i].Icon;
						// The shared icon object is reparented under perkIcon and reset to its
						// local origin and unit scale, so it sits at the same spot whichever entry
						// it comes from.
						icon.transform.parent = perkIcon.transform;
						icon.transform.localPosition = Vector3.zero;
						icon.transform.localScale = Vector3.one;
						icon.SetActive(true);
						break;
					}
				}
				nameText = TextData.GetPerkName(wType);
				descriptionText = TextData.GetPerkDescription(wType);
			}
			else
			{
				for (int j = 0; j < perkLookup.Length; j++)
				{
					if (perkLookup[j].SlotType == slotType)
					{
						GameObject icon = perkLookup[j].Icon;
						icon.transform.parent = perkIcon.transform;
						icon.transform.localPosition = Vector3.zero;
						icon.transform.localScale = Vector3.one;
						icon.SetActive(true);
						break;
					}
				}
				nameText = TextData.GetPerkName(slotType);
				descriptionText = TextData.GetPerkDescription(slotType);
			}
			perkSysName.Text = nameText;
			perkSysDescription.Text = descriptionText;
			// The cap always comes from the slot, but for the weapon slot the current level is
			// replaced by the equipped weapon's own level.
			int level = ship.GetSlotLevel(slotType);
			int nextLevel = level + 1;
			int slotLevelMax = ship.GetSlotLevelMax(slotType);
			if (m_SlotType == EShipSlot.Weapon)
			{
				level = ship.GetWeaponLevel(ship.WeaponType);
				nextLevel = level + 1;
			}
			// Maxed view, shown when the level has reached the cap: the buy button and the
			// now/next texts are hidden and only the effect at the cap level is shown.
			if (level == slotLevelMax)
			{
				buttonBuy.SetActive(false);
				for (int k = 0; k < textSysPowerNow.Length; k++)
				{
					textSysPowerNow[k].gameObject.SetActive(false);
				}
				for (int l = 0; l < textSysPowerNext.Length; l++)
				{
					textSysPowerNext[l].gameObject.SetActive(false);
				}
				for (int m = 0; m < textSysPowerMaxed.Length; m++)
				{
					textSysPowerMaxed[m].gameObject.SetActive(true);
				}
				for (int n = 0; n < dividerSys.Length; n++)
				{
					dividerSys[n].SetActive(false);
				}
				ShipUpgrade shipUpgrade = null;
				if (m_SlotType == EShipSlot.Weapon)
				{
					shipUpgrade = ShipUpgradeData.GetUpgradeItem(wType, slotLevelMax);
				}
				else
				{
					shipUpgrade = ShipUpgradeData.GetUpgradeItem(slotType, slotLevelMax);
				}
				string[] effectText = ShipUpgradeData.GetEffectText(shipUpgrade);
				// textSysPowerMaxed needs at least two entries; a single-line effect hides the
				// second one.
				textSysPowerMaxed[0].Text = effectText[0];
				if (effectText.Length == 2)
				{
					textSysPowerMaxed[1].Text = effectText[1];
				}
				else
				{
					textSysPowerMaxed[1].gameObject.SetActive(false);
				}
				// At the cap the level reads as cap over cap, for example 5/5.
				perkSysLevel.Text = slotLevelMax.ToString() + "/" + slotLevelMax.ToString();
			}
			else
			{
				// Upgrade view: the effect at the current level and at the next level appear side
				// by side. For example, level 3 with cap 5 shows the effects of levels 3 and 4,
				// the label 4/5, and the price of the level-4 upgrade.
				buttonBuy.SetActive(true);
				for (int k = 0; k < textSysPowerNow.Length; k++)
				{
					textSysPowerNow[k].gameObject.SetActive(true);
				}
				for (int l = 0; l < textSysPowerNext.Length; l++)
				{
					textSysPowerNext[l].gameObject.SetActive(true);
				}
				for (int m = 0; m < textSysPowerMaxed.Length; m++)
				{
					textSysPowerMaxed[m].gameObject.SetActive(false);
				}
				for (int n = 0; n < dividerSys.Length; n++)
				{
					dividerSys[n].SetActive(true);
				}
				ShipUpgrade shipUpgrade = null;
				if (m_SlotType == EShipSlot.Weapon)
				{
					shipUpgrade = ShipUpgradeData.GetUpgradeItem(wType, level);
				}
				else
				{
					shipUpgrade = ShipUpgradeData.GetUpgradeItem(slotType, level);
				}
				string[] effectTextNow = ShipUpgradeData.GetEffectText(shipUpgrade);
				textSysPowerNow[0].Text = effectTextNow[0];
				if (effectTextNow.Length == 2)
				{
					textSysPowerNow[1].Text = effectTextNow[1];
				}
				else
				{
					// With a one-line current effect, the second now-text and the second divider
					// are both hidden, so dividerSys also needs at least two entries.
					textSysPowerNow[1].gameObject.SetActive(false);
					dividerSys[1].SetActive(false);
				}
				if (m_SlotType == EShipSlot.Weapon)
				{
					shipUpgrade = ShipUpgradeData.GetUpgradeItem(wType, nextLevel);
				}
				else
				{
					shipUpgrade = ShipUpgradeData.GetUpgradeItem(slotType, nextLevel);
				}
				string[] effectTextNext = ShipUpgradeData.GetEffectText(shipUpgrade);
				textSysPowerNext[0].Text = effectTextNext[0];
				if (effectTextNext.Length == 2)
				{
					textSysPowerNext[1].Text = effectTextNext[1];
				}
				else
				{
					textSysPowerNext[1].gameObject.SetActive(false);
				}
				// shipUpgrade now holds the next-level item, so the stored price is the cost of
				// the step being offered. m_Price is set only in this branch; in the maxed branch
				// the buy button is hidden.
				m_Price = shipUpgrade.Price;
				perkSysLevel.Text = nextLevel.ToString() + "/" + slotLevelMax.ToString();
				textSysPrice.Text = shipUpgrade.Price.ToString();
			}
			StartCoroutine("Opening");
		}
	}

	/// <summary>
	/// Returns true when the slot is already at its cap. Otherwise it compares the player's orbs
	/// with the price of the next level, using the weapon level for the weapon slot as Open does.
	/// </summary>
	public bool CanAfford(ShipHull ship, EShipSlot slotType)
	{
		int slotLevel = ship.GetSlotLevel(slotType);
		int slotLevelMax = ship.GetSlotLevelMax(slotType);
		if (slotType == EShipSlot.Weapon)
		{
			slotLevel = ship.GetWeaponLevel(ship.WeaponType);
		}
		if (slotLevel == slotLevelMax)
		{
			return true;
		}
		int nextLevel = slotLevel + 1;
		if (slotType == EShipSlot.Weapon)
		{
			slotLevel = ship.GetWeaponLevel(ship.WeaponType);
			nextLevel = slotLevel + 1;
		}
		ShipUpgrade shipUpgrade = null;
		if (slotType == EShipSlot.Weapon)
		{
			EWeaponType wType = ship.WeaponType;
			shipUpgrade = ShipUpgradeData.GetUpgradeItem(wType, nextLevel);
		}
		else
		{
			shipUpgrade = ShipUpgradeData.GetUpgradeItem(slotType, nextLevel);
		}
		int orbs = SaveManager.GetOrbs();
		return orbs >= shipUpgrade.Price;
	}

	/// <summary>
	/// Looks up the next-level price the same way as CanAfford, but without a cap check. If the
	/// orbs cover it, it opens the buy confirmation straight away and returns true; otherwise
	/// nothing opens and it returns false.
	/// </summary>
	public bool SkipToBuyConfirmation(ShipHull ship, EShipSlot slotType)
	{
		int slotLevel = ship.GetSlotLevel(slotType);
		int nextLevel = slotLevel + 1;
		if (slotType == EShipSlot.Weapon)
		{
			slotLevel = ship.GetWeaponLevel(ship.WeaponType);
			nextLevel = slotLevel + 1;
		}
		ShipUpgrade shipUpgrade = null;
		if (slotType == EShipSlot.Weapon)
		{
			EWeaponType wType = ship.WeaponType;
			shipUpgrade = ShipUpgradeData.GetUpgradeItem(wType, nextLevel);
		}
		else
		{
			shipUpgrade = ShipUpgradeData.GetUpgradeItem(slotType, nextLevel);
		}
		int price = shipUpgrade.Price;
		int orbs = SaveManager.GetOrbs();
		if (orbs >= price)
		{
			m_PopUpManager.BuyConfirmation.OpenPerkConfirmation(ship, slotType);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Setting the parent to null moves each icon back to the scene root, so it no longer follows
	/// perkIcon.
	/// </summary>
	private void HideIcons()
	{
		for (int i = 0; i < perkLookup.Length; i++)
		{
			perkLookup[i].Icon.transform.parent = null;
			perkLookup[i].Icon.SetActive(false);
		}
	}

	public override void Show()
	{
		// The buy label is refreshed from the text table each time the popup is shown.
		textSysBuy.Text = TextData.GetText("TID_BUY");
		base.Show();
	}

	/// <summary>
	/// Both paths hide this popup: if the orbs suffice, the confirmation opens for the stored ship
	/// and slot; if not, the shop opens on the orb category with the missing purchase's price.
	/// </summary>
	private void OnBuy()
	{
		if (SaveManager.GetOrbs() >= m_Price)
		{
			m_PopUpManager.BuyConfirmation.OpenPerkConfirmation(m_ShipHull, m_SlotType);
		}
		else
		{
			m_PopUpManager.Shop.Open(ShopPopUp.ECategory.Orbs, m_Price);
		}
		Hide();
	}

	private void OnBack()
	{
		Hide();
	}

	/// <summary>
	/// Waits until IconUtils is idle, runs Show, polls IsReady once per fixed update, and then
	/// calls Enable to start the slide-in.
	/// </summary>
	protected override IEnumerator Opening()
	{
		while (IconUtils.IsActive)
		{
			yield return new WaitForFixedUpdate();
		}
		Show();
		while (!IsReady())
		{
			yield return new WaitForFixedUpdate();
		}
		Enable();
	}
}
