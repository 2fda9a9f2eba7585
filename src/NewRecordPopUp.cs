/*
 * Shows the new-record pop-up. SetStats decides whether lives will be refilled and writes the old
 * and new record lines. Show then plays music, sets the title and continue texts, refills lives
 * and writes the lives line when the flag is set, and starts fireworks. SetStats must come first
 * because Show reads the flag it sets, and RefillLives exposes that flag to callers.
 */
using UnityEngine;

public class NewRecordPopUp : PopUp
{
  #region Members

  [SerializeField] private tk2dTextMesh textTitle;
  [SerializeField] private tk2dTextMesh textLives;
  [SerializeField] private tk2dTextMesh textContinue;
  [SerializeField] private SysFontText textSysTitle;
  [SerializeField] private SysFontText textSysLives;
  [SerializeField] private SysFontText textSysContinue;

  [SerializeField] private GameObject description;
  [SerializeField] private GameObject descriptionSys;
  [SerializeField] private tk2dTextMesh textOldRecord;
  [SerializeField] private tk2dTextMesh textNewRecord;
  [SerializeField] private SysFontText textSysOldRecord;
  [SerializeField] private SysFontText textSysNewRecord;

  /// <summary>
  /// Set by SetStats and consumed by Show; exposed read-only through RefillLives.
  /// </summary>
  private bool m_RefillLives;

  public bool RefillLives
  {
    get { return m_RefillLives; }
  }

  #endregion

  #region Methods

  public override void Init()
  {
    textTitle.gameObject.SetActive(false);
    textLives.gameObject.SetActive(false);
    textContinue.gameObject.SetActive(false);

    // The tk2d description group is hidden; the SysFont record texts carry the content.
    description.SetActive(false);

    base.Init();
  }

  public override void Show()
  {
    // play some music
    Game.SoundManager.PlayMusicLevelUp();

    gameObject.SetActive(true);

    // set strings
    textSysTitle.Text = TextData.GetText("TID_NEW_RECORD");
    textSysContinue.Text = TextData.GetText("TID_CONTINUE");

    // refill lives
    if (m_RefillLives)
    {
      SaveManager.RefillAllLives();
      textSysLives.Text = TextData.GetText("TID_LEVEL_UP_LIVES");
    }
    else
    {
      // The line is cleared so no lives text from an earlier showing remains.
      textSysLives.Text = string.Empty;
    }

    Game.Fireworks.ShowFireworks();

    base.Show();
  }

  public void SetStats(int oldScore, int newScore)
  {
    string text = string.Empty;

    // refill rewards
    m_RefillLives = false;
    // Lives are refilled only when the player is below the maximum.
    if (SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
    {
      m_RefillLives = true;
    }

    // set texts
    if (oldScore <= 0)
    {
      textSysOldRecord.Text = string.Empty;

      text = TextData.GetText("TID_NEW_RECORD_POINTS");
      text = TextUtils.SetParameter(text, newScore.ToString());
      textSysNewRecord.Text = text;
    }
    else
    {
      text = TextData.GetText("TID_RECORD_BROKEN");
      text = TextUtils.SetParameter(text, oldScore.ToString());
      textSysOldRecord.Text = text;

      text = TextData.GetText("TID_NEW_RECORD_POINTS");
      text = TextUtils.SetParameter(text, newScore.ToString());
      textSysNewRecord.Text = text;
    }
  }

  public override void ForceClose()
  {
    Continue();
  }

  private void Continue()
  {
    Hide();
  }
  #endregion
}
