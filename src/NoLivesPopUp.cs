/*
 * Shows the pop-up for running out of lives. Init wires the shop button to OnLifeShop and the back
 * button to either its own OnBack or, when a Game instance exists, to the game's
 * CloseNoLivesPopUp. Show fills the localized texts.
 */
using UnityEngine;

public class NoLivesPopUp : PopUp
{
  #region Members

  [SerializeField] private GameObject playerLives;
  [SerializeField] private tk2dUIItem buttonShop;
  [SerializeField] private tk2dUIItem buttonBack;
  [SerializeField] private tk2dTextMesh textDescription;
  [SerializeField] private tk2dTextMesh textBack;
  [SerializeField] private SysFontText textSysDescription;
  [SerializeField] private SysFontText textSysBack;
  #endregion

  #region Methods

  public override void Init()
  {
    buttonShop.sendMessageTarget = gameObject;
    buttonShop.SendMessageOnClickMethodName = "OnLifeShop";

    // Without a Game instance the pop-up closes itself; otherwise the back press is routed to the
    // game object.
    if (Game.Instance == null)
    {
      buttonBack.sendMessageTarget = gameObject;
      buttonBack.SendMessageOnClickMethodName = "OnBack";
    }
    else
    {
      buttonBack.sendMessageTarget = Game.Instance.gameObject;
      buttonBack.SendMessageOnClickMethodName = "CloseNoLivesPopUp";
    }

    textDescription.gameObject.SetActive(false);
    textBack.gameObject.SetActive(false);
    
    base.Init();
  }

  public override void ForceClose()
  {
    // ForceClose simulates a press and release, so whichever handler Init assigned to the back
    // button runs.
    buttonBack.isPressed = true;
    buttonBack.Release();
  }

  public override void Show()
  {
    // set sys font language
    textSysDescription.Text = TextData.GetText("TID_HAS_NO_LIVES");
    textSysBack.Text = TextData.GetText("TID_BACK");

    base.Show();
  }

  #region Callbacks

  private void OnLifeShop()
  {
    // Opens the shop on the lives category, then hides this pop-up.
    m_PopUpManager.Shop.Open(ShopPopUp.ECategory.Lives);

    Hide();
  }

  private void OnBack()
  {
    Hide();
  }

  #endregion
  #endregion
}
