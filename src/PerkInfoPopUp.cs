/*
 * Shows details for a ship slot or weapon perk. Init reparents every lookup icon under iconParent
 * and hides the tk2d texts. OpenPopUp fills the name and description and shows only the icons
 * whose slot and weapon types both match. For any slot but Bomb, it also shows the current and
 * maximum upgrade effect lines from ShipUpgradeData for the ship that menuHub returns. Rows and
 * dividers are laid out for one or two effect lines, and m_Opening blocks re-entry until it is
 * cleared.
 */
using UnityEngine;

public class PerkInfoPopUp : PopUp
{
  #region Members

  /// <summary>
  /// Two-line effect rows sit at +4 and -4; a single line sits at 0.
  /// </summary>
  private const float POWER_LEVEL_MARGIN_Y = 4f;
  /// <summary>
  /// Description offset used when the upgrade rows are shown; without them the description sits at
  /// y = 0.
  /// </summary>
  private const float DESCRIPTION_MARGIN_Y = -19.1355f;

  [SerializeField] private MenuHub menuHub;
  [SerializeField] private PerkIconLookup[] iconLookups;
  [SerializeField] private GameObject iconParent;
  [SerializeField] private tk2dTextMesh textName;
  [SerializeField] private SysFontText textSysName;
  [SerializeField] private tk2dTextMesh textDescription;
  [SerializeField] private SysFontText textSysDescription;
  [SerializeField] private GameObject parentSysDescription;
  [SerializeField] private tk2dTextMesh textMaxIncrease;
  [SerializeField] private SysFontText textSysMaxIncrease;
  [SerializeField] private tk2dTextMesh[] textPowerNow;
  [SerializeField] private tk2dTextMesh[] textPowerMax;
  [SerializeField] private SysFontText[] textSysPowerNow;
  [SerializeField] private SysFontText[] textSysPowerMax;
  [SerializeField] private GameObject[] divider;
  [SerializeField] private GameObject[] dividerSys;

  #endregion

  #region Methods

  public override void Init()
  {
    textName.gameObject.SetActive(false);
    textDescription.gameObject.SetActive(false);
    textMaxIncrease.gameObject.SetActive(false);
    for (int i = 0; i < textPowerNow.Length; i++)
    {
      textPowerNow[i].gameObject.SetActive(false);
    }
    for (int i = 0; i < textPowerMax.Length; i++)
    {
      textPowerMax[i].gameObject.SetActive(false);
    }
    for (int i = 0; i < divider.Length; i++)
    {
      divider[i].SetActive(false);
    }

    for (int i = 0; i < iconLookups.Length; i++)
    {
      GameObject icon = iconLookups[i].Icon;

      // Parenting to iconParent lets IconUtils align the active icon with the name text; the
      // position is zeroed and the scale reset so each icon sits at the parent's origin.
      icon.transform.parent = iconParent.transform;
      icon.transform.localPosition = Vector3.zero;
      icon.transform.localScale = Vector3.one;
      icon.SetActive(false);
    }
    
    base.Init();
  }

  public void OpenPopUp(EShipSlot slotType, EWeaponType weaponType)
  {
    // A second call while opening is ignored until m_Opening is cleared.
    if (m_Opening)
    {
      return;
    }
    m_Opening = true;
    
    // check if this is a weapon
    bool isSystem = true;
    // Only the Bomb slot skips the upgrade rows below; every other slot shows them.
    if (slotType == EShipSlot.Bomb)
    {
      isSystem = false;
    }

    // set names
    string name = null;
    string description = null;
    // EWeaponType.Max stands for "no weapon", so the slot's own name and description are used
    // instead.
    if (weaponType != EWeaponType.Max)
    {
      name = TextData.GetPerkName(weaponType);
      description = TextData.GetPerkDescription(weaponType);
    }
    else
    {
      name = TextData.GetPerkName(slotType);
      description = TextData.GetPerkDescription(slotType);
    }
    
    textSysName.Text = name;
    textSysDescription.Text = description;
    textSysMaxIncrease.Text = TextData.GetText("TID_MENU_PERK_INFO_MAX_INCREASE");

    // move description up, if no weapon
    if (isSystem)
    {
				m_TempVector = parentSysDescription.transform.localPosition;
				m_TempVector.y = DESCRIPTION_MARGIN_Y;
				parentSysDescription.transform.localPosition = m_TempVector;
    }
    else
    {
				m_TempVector = parentSysDescription.transform.localPosition;
				m_TempVector.y = 0f;
				parentSysDescription.transform.localPosition = m_TempVector;
    }

    // activate icon
    for (int i = 0; i < iconLookups.Length; i++)
    {
      // An icon is shown only when both slot and weapon type match; if none matches, no icon is
      // visible.
      if (iconLookups[i].SlotType == slotType && iconLookups[i].WeaponType == weaponType)
      {
        iconLookups[i].Icon.SetActive(true);
      }
      else
      {
        iconLookups[i].Icon.SetActive(false);
      }
    }

    // align icons and text
    IconUtils.SetTextWithIcon(null, textSysName, iconParent, TextAlign.ScreenCenter, true);
    
    // are we dealing with an upgrade or a system?
    if (!isSystem)
    {
      // disable all upgrade text objects
      textSysMaxIncrease.gameObject.SetActive(false);
      for (int i = 0; i < textSysPowerNow.Length; i++)
      {
        textSysPowerNow[i].gameObject.SetActive(false);
      }
      for (int i = 0; i < textSysPowerMax.Length; i++)
      {
        textSysPowerMax[i].gameObject.SetActive(false);
      }
      for (int i = 0; i < dividerSys.Length; i++)
      {
        dividerSys[i].SetActive(false);
      }
    }
    else
    {
      // get ship
      ShipHull ship = menuHub.GetCurrentShip();

      // get slot level and max level
      int level = ship.GetSlotLevel(slotType);
      // The maximum level always comes from the slot, even for weapons, while the current level
      // below switches to the weapon's own level.
      int levelMax = ship.GetSlotLevelMax(slotType);
      
      // check if we dealing with a weapon.
      if (slotType == EShipSlot.Weapon)
      {
        level = ship.GetWeaponLevel(weaponType);
      }
      
      // enable all upgrade text objects and dividers
      textSysMaxIncrease.gameObject.SetActive(true);
      for (int i = 0; i < textSysPowerNow.Length; i++)
      {
        textSysPowerNow[i].gameObject.SetActive(true);
      }
      for (int i = 0; i < textSysPowerMax.Length; i++)
      {
        textSysPowerMax[i].gameObject.SetActive(true);
      }
      for (int i = 0; i < dividerSys.Length; i++)
      {
        dividerSys[i].SetActive(true);
      }

      // set current power level values
      ShipUpgrade item = null;

      if (slotType == EShipSlot.Weapon)
      {
        item = ShipUpgradeData.GetUpgradeItem(weaponType, level);
      }
      else
      {
        item = ShipUpgradeData.GetUpgradeItem(slotType, level);
      }
      // The effect text holds one or two lines; only a length of exactly 2 fills the second row.
      string[] itemText = ShipUpgradeData.GetEffectText(item);

      textSysPowerNow[0].Text = itemText[0];
      if (itemText.Length == 2)
      {
        textSysPowerNow[1].Text = itemText[1];
      }
      else
      {
        // With one line, the second row and its divider are hidden.
        textSysPowerNow[1].gameObject.SetActive(false);
        dividerSys[1].SetActive(false);
      }

      // Example: two lines place row and divider parents at y = +4 and -4; one line places the
      // first at y = 0.
      if (itemText.Length == 2)
      {
          m_TempVector = textSysPowerNow[0].gameObject.transform.parent.localPosition;
          m_TempVector.y = POWER_LEVEL_MARGIN_Y;
          textSysPowerNow[0].gameObject.transform.parent.localPosition = m_TempVector;

          m_TempVector = textSysPowerNow[1].gameObject.transform.parent.localPosition;
          m_TempVector.y = -POWER_LEVEL_MARGIN_Y;
          textSysPowerNow[1].gameObject.transform.parent.localPosition = m_TempVector;

				m_TempVector = dividerSys[0].gameObject.transform.parent.localPosition;
				m_TempVector.y = POWER_LEVEL_MARGIN_Y;
				dividerSys[0].gameObject.transform.parent.localPosition = m_TempVector;

				m_TempVector = dividerSys[1].gameObject.transform.parent.localPosition;
				m_TempVector.y = -POWER_LEVEL_MARGIN_Y;
				dividerSys[1].gameObject.transform.parent.localPosition = m_TempVector;
      }
      else
      {
				m_TempVector = textSysPowerNow[0].gameObject.transform.parent.localPosition;
				m_TempVector.y = 0f;
				textSysPowerNow[0].gameObject.transform.parent.localPosition = m_TempVector;

				m_TempVector = dividerSys[0].gameObject.transform.parent.localPosition;
				m_TempVector.y = 0f;
				dividerSys[0].gameObject.transform.parent.localPosition = m_TempVector;
      }
      
      // set max level values
      if (slotType == EShipSlot.Weapon)
      {
        // Same lookup as above but at levelMax, giving the effect at full upgrade.
        item = ShipUpgradeData.GetUpgradeItem(weaponType, levelMax);
      }
      else
      {
        item = ShipUpgradeData.GetUpgradeItem(slotType, levelMax);
      }
      itemText = ShipUpgradeData.GetEffectText(item);

      textSysPowerMax[0].Text = itemText[0];
      if (itemText.Length == 2)
      {
        textSysPowerMax[1].Text = itemText[1];
      }
      else
      {
        // Only the second max row is hidden here; dividerSys[1] keeps the state set by the
        // current-level branch.
        textSysPowerMax[1].gameObject.SetActive(false);
      }
      
      if (itemText.Length == 2)
      {
          m_TempVector = textSysPowerMax[0].gameObject.transform.parent.localPosition;
          m_TempVector.y = POWER_LEVEL_MARGIN_Y;
          textSysPowerMax[0].gameObject.transform.parent.localPosition = m_TempVector;

          m_TempVector = textSysPowerMax[1].gameObject.transform.parent.localPosition;
          m_TempVector.y = -POWER_LEVEL_MARGIN_Y;
          textSysPowerMax[1].gameObject.transform.parent.localPosition = m_TempVector;
      }
      else
      {
				m_TempVector = textSysPowerMax[0].gameObject.transform.parent.localPosition;
				m_TempVector.y = 0f;
				textSysPowerMax[0].gameObject.transform.parent.localPosition = m_TempVector;
      }
		}
    
    // tell the game that a pop-up is on it's way
    StartCoroutine("Opening");
  }
  #endregion
}
