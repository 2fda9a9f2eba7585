/*
 * Shows the pause menu. Init hides the tk2d texts; Show fills the SysFont title, continue and exit
 * texts and shows the exit button except during the tutorial.
 */
using UnityEngine;

public class PausePopUp : PopUp
{
  #region Members

  [SerializeField] private tk2dTextMesh textTitle;
  [SerializeField] private tk2dTextMesh textContinue;
  [SerializeField] private tk2dTextMesh textExit;
  [SerializeField] private SysFontText textSysTitle;
  [SerializeField] private SysFontText textSysContinue;
  [SerializeField] private SysFontText textSysExit;

  [SerializeField] private GameObject buttonContinue;
  [SerializeField] private GameObject buttonExit;

  #endregion

  #region Methods

  public override void Init()
  {
    textTitle.gameObject.SetActive(false);
    textContinue.gameObject.SetActive(false);
    textExit.gameObject.SetActive(false);
    
    base.Init();
  }

  public override void Show()
  {
    // set the text
    textSysTitle.Text = TextData.GetText("TID_PAUSE_MENU");
    textSysContinue.Text = TextData.GetText("TID_CONTINUE");
    textSysExit.Text = TextData.GetText("TID_EXIT");

    // The button is re-enabled first so that hiding it for a tutorial does not persist into a
    // later non-tutorial pause.
    buttonExit.SetActive(true);
    if (SaveManager.IsTutorial())
    {
      buttonExit.SetActive(false);
    }

    base.Show();
  }

  #endregion
}
