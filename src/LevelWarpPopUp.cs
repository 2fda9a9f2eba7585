/*
 * Builds the warp-selection pop-up. CanAfford scans WarpData for warps the player has unlocked by
 * best stage and can pay for. For each one it fills a HUD button with the warp's level, price and
 * currency icon, records the button in m_ButtonInfo, and then spaces the visible buttons
 * vertically. Show only announces the warp and shows the currency stripes; it does not call
 * base.Show. When a button is pressed, Warp finds it by name in m_ButtonInfo, charges the price
 * unless the cheat flag is on, and hands the level to Game.Level, so CanAfford must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelWarpPopUp : PopUp
{
  #region Members

  /// <summary>
  /// Vertical spacing between neighbouring button centres: three buttons sit at +31.94, 0 and
  /// -31.94, and two buttons at +15.97 and -15.97.
  /// </summary>
  private const float BUTTON_MARGIN = 31.94439f;

  [SerializeField] private GameObject[] buttons;
  [SerializeField] private tk2dTextMesh[] textLevel;
  [SerializeField] private tk2dTextMesh[] textPrice;
  [SerializeField] private SysFontText[] textSysLevel;
  [SerializeField] private SysFontText[] textSysPrice;
  [SerializeField] private GameObject[] iconOrb;
  [SerializeField] private GameObject[] iconCube;
  [SerializeField] private GameObject[] sysParentTextLevel;
  [SerializeField] private GameObject[] sysParentTextPrice;

  /// <summary>
  /// One entry per button filled by the last CanAfford call, in button order; Warp matches pressed
  /// items against these entries by name.
  /// </summary>
  private List<ButtonStruct> m_ButtonInfo;

  private struct ButtonStruct
  {
    public int buttonIndex;
    public string buttonName;
    public int level;
    public int price;
    public EPriceType type;
  }

  #endregion

  #region Methods

  public override void Init()
  {
    m_ButtonInfo = new List<ButtonStruct>();

    // Only the SysFont texts are written later, so the tk2d meshes stay hidden for the pop-up's
    // lifetime.
    for (int i = 0; i < textLevel.Length; i++)
    {
      textLevel[i].gameObject.SetActive(false);
    }
    for (int i = 0; i < textPrice.Length; i++)
    {
      textPrice[i].gameObject.SetActive(false);
    }

    base.Init();
  }

  public override void Show()
  {
    // announce the warp and show the currencies
    TextStripe.FadeInText("TID_WARP_AHEAD", TextColor.Golden, -1000f, ETextStripePosition.ScreenTop, ETextStripeSize.Big);
    ShowCurrencyStripes();
    m_WaitingStripes = true;
  }

  public bool CanAfford()
  {
    // Cleared first so entries from an earlier call cannot match a button that is now hidden.
    m_ButtonInfo.Clear();

    // hide all buttons
    for (int i = 0; i < buttons.Length; i++)
    {
      // Every button starts hidden, so any button the fill loop below does not reach stays
      // invisible.
      LayerUtils.SetLayerRecursively(buttons[i], LayerUtils.LAYER_NAME_HIDDEN);
    }

    List<WarpStruct> warps = WarpData.Data;

    // count the warps the player can buy
    int affordableCount = 0;
    // With the cheat on, every warp counts, whatever the stage or currency.
    if (Tuner.CheatWarp)
    {
      affordableCount = warps.Count;
    }
    else
    {
      foreach (WarpStruct warp in warps)
      {
        if (SaveManager.BestStage >= warp.level && HasCurrency(warp.priceType, warp.priceValue))
        {
          affordableCount++;
        }
      }
    }

    // a single warp uses the second button
    int buttonIndex = 0;
    // Example: with one affordable warp it goes into buttons[1]; with two, they use buttons[0] and
    // buttons[1].
    if (affordableCount == 1)
    {
      buttonIndex = 1;
    }

    // fill the buttons
    foreach (WarpStruct warp in warps)
    {
      // This is the same test as the counting loop; the two must stay in step or the chosen start
      // index won't fit the number of buttons filled.
      if (!Tuner.CheatWarp && (SaveManager.BestStage < warp.level || !HasCurrency(warp.priceType, warp.priceValue)))
      {
        continue;
      }

      LayerUtils.SetLayerRecursively(buttons[buttonIndex], LayerUtils.LAYER_NAME_HUD);
      // Only the parents' own layer is set back to hidden; their children keep the HUD layer set
      // recursively just above.
      sysParentTextLevel[buttonIndex].layer = LayerUtils.LAYER_ID_HIDDEN;
      sysParentTextPrice[buttonIndex].layer = LayerUtils.LAYER_ID_HIDDEN;

      string text = TextData.GetText("TID_STAGE_LEVEL");
      text = TextUtils.SetParameter(text, warp.level.ToString());
      textSysLevel[buttonIndex].Text = text;
      textSysPrice[buttonIndex].Text = warp.priceValue.ToString();

      // show the matching currency icon
      LayerUtils.SetLayerRecursively(iconOrb[buttonIndex], LayerUtils.LAYER_NAME_HIDDEN);
      LayerUtils.SetLayerRecursively(iconCube[buttonIndex], LayerUtils.LAYER_NAME_HIDDEN);
      switch (warp.priceType)
      {
        case EPriceType.Orbs:
          iconOrb[buttonIndex].layer = LayerUtils.LAYER_ID_HUD;
          break;
        case EPriceType.Cubes:
          iconCube[buttonIndex].layer = LayerUtils.LAYER_ID_HUD;
          break;
      }

      ButtonStruct info = new ButtonStruct();
      info.buttonIndex = buttonIndex;
      // The button's GameObject name is the key Warp later compares with the pressed item's name.
      info.buttonName = buttons[buttonIndex].name;
      info.level = warp.level;
      info.price = warp.priceValue;
      info.type = warp.priceType;
      m_ButtonInfo.Add(info);

      buttonIndex++;
    }

    // Nothing affordable: all buttons stay hidden and the caller learns that no warp can be
    // offered.
    if (m_ButtonInfo.Count <= 0)
    {
      return false;
    }

    // align the visible buttons
    if (m_ButtonInfo.Count == 1)
    {
      SetButtonY(m_ButtonInfo[0].buttonIndex, 0f);
    }
    else if (m_ButtonInfo.Count == 2)
    {
      float halfMargin = BUTTON_MARGIN / 2f;
      SetButtonY(m_ButtonInfo[0].buttonIndex, halfMargin);
      SetButtonY(m_ButtonInfo[1].buttonIndex, -halfMargin);
    }
    else if (m_ButtonInfo.Count == 3)
    {
      SetButtonY(m_ButtonInfo[0].buttonIndex, BUTTON_MARGIN);
      SetButtonY(m_ButtonInfo[1].buttonIndex, 0f);
      SetButtonY(m_ButtonInfo[2].buttonIndex, -BUTTON_MARGIN);
    }

    return true;
  }

  /// <summary>
  /// Any price type other than Orbs or Cubes returns false, so such warps only appear when the
  /// cheat is on.
  /// </summary>
  private bool HasCurrency(EPriceType type, int price)
  {
    switch (type)
    {
      case EPriceType.Orbs:
        return SaveManager.GetOrbs() >= price;
      case EPriceType.Cubes:
        return SaveManager.GetCubes() >= price;
    }
    return false;
  }

  private void SetButtonY(int index, float y)
  {
    // Reuses the shared m_TempVector, keeping the button's x and z and replacing only y.
    m_TempVector = buttons[index].transform.localPosition;
    m_TempVector.y = y;
    buttons[index].transform.localPosition = m_TempVector;
  }

  #region Callbacks

  private void Warp(tk2dUIItem item)
  {
    // The defaults below stay in place unless a stored entry's name equals the pressed item's
    // name.
    string buttonName = item.name;
    int level = 0;
    int price = 0;
    EPriceType type = EPriceType.Orbs;

    // find the pressed button
    foreach (ButtonStruct info in m_ButtonInfo)
    {
      if (buttonName.Equals(info.buttonName))
      {
        level = info.level;
        price = info.price;
        type = info.type;
        break;
      }
    }

    // pay for the warp
    if (!Tuner.CheatWarp)
    {
      // The currency is removed according to the stored price type; the affordability check was
      // already made in CanAfford.
      switch (type)
      {
        case EPriceType.Orbs:
          SaveManager.RemoveOrbs(price);
          break;
        case EPriceType.Cubes:
          SaveManager.RemoveCubes(price);
          break;
      }
    }

    // The selection is hidden before the warp target is handed to the level.
    Game.Level.HideLevelWarpSelection(true);
    Game.Level.SetWarp(level);
  }

  #endregion
  #endregion
}
