/*
 * Shows the level-up pop-up. SetStats marks it as busy and starts UpdateStats, which decides
 * whether lives get refilled, shifts the reward row, sums the orb and cube rewards for every level
 * gained, and credits them once the icon animation has finished. Show fills the texts, plays
 * music, refills lives if UpdateStats chose to, and starts fireworks. SetStats should therefore
 * run before Show so that the refill flag is current.
 */
using UnityEngine;
using System.Collections;

public class LevelupPopUp : PopUp
{
  #region Members

  [SerializeField] private tk2dTextMesh textDescription;
  [SerializeField] private tk2dTextMesh textLives;
  [SerializeField] private tk2dTextMesh textOrbs;
  [SerializeField] private tk2dTextMesh textCubes;
  [SerializeField] private tk2dTextMesh textContinue;
  [SerializeField] private SysFontText textSysDescription;
  [SerializeField] private SysFontText textSysLives;
  [SerializeField] private SysFontText textSysOrbs;
  [SerializeField] private SysFontText textSysCubes;
  [SerializeField] private SysFontText textSysContinue;

  [SerializeField] private GameObject rewardObject;
  [SerializeField] private GameObject iconOrbs;
  [SerializeField] private GameObject iconCubes;
  [SerializeField] private float rewardMarginY;

  /// <summary>
  /// Set by UpdateStats and read by Show to decide whether all lives are refilled.
  /// </summary>
  private bool m_RefillLives = false;
  private bool m_IsStatsReady = false;
  #endregion

  #region Methods

  public override void Init()
  {
    // Only the SysFont texts are filled, so the tk2d counterparts are hidden.
    textDescription.gameObject.SetActive(false);
    textLives.gameObject.SetActive(false);
    textOrbs.gameObject.SetActive(false);
    textCubes.gameObject.SetActive(false);
    textContinue.gameObject.SetActive(false);
    
    base.Init();
  }

  public override void Show()
  {
    // set strings
    string text = TextData.GetText("TID_LEVEL_UP_DESCRIPTION");
    string playerlevel = SaveManager.PlayerLevel.ToString();
    text = TextUtils.SetParameter(text, playerlevel);
    textSysDescription.Text = text;
    // The lives line is only written when UpdateStats left it active, which means a refill is due.
    if (textSysLives.gameObject.activeSelf)
    {
      textSysLives.Text = TextData.GetText("TID_LEVEL_UP_LIVES");
    }
    textSysContinue.Text = TextData.GetText("TID_CONTINUE");

    // play some music
    Game.SoundManager.PlayMusicLevelUp();

    gameObject.SetActive(true);

    // refill lives
    if (m_RefillLives)
    {
      SaveManager.RefillAllLives();
    }

    Game.Fireworks.ShowFireworks();

    base.Show();
  }

  public void SetStats(bool highscoreRefill)
  {
    // this pop-up is now occupied and should not be closed
    m_Opening = true;

    StartCoroutine(UpdateStats(highscoreRefill));
  }

  private IEnumerator UpdateStats(bool highscoreRefill)
  {
    // refill rewards
    m_RefillLives = false;
    // Lives are refilled only when the caller did not ask for a highscore refill and the player is
    // below the maximum.
    if (!highscoreRefill && SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
    {
      m_RefillLives = true;
    }

    // move rewards up if no refills
    Vector3 position = rewardObject.transform.localPosition;
    // The row sits at +rewardMarginY when the lives line is shown and at -rewardMarginY without
    // it; for example, a margin of 10 gives y = 10 or y = -10.
    position.y = rewardMarginY;
    textSysLives.gameObject.SetActive(true);
    if (!m_RefillLives)
    {
      textSysLives.gameObject.SetActive(false);
      position.y = -rewardMarginY;
    }
    rewardObject.transform.localPosition = position;

    // init currency
    int orbs = 0;
    int cubes = 0;

    // get currency
    int startLevel = SaveManager.OldPlayerLevel + 1;
    int endLevel = SaveManager.PlayerLevel;

    for (int i = startLevel; i <= endLevel; ++i)
    {
      orbs += ExperienceData.GetLevelUpOrbs(i);
      cubes += ExperienceData.GetLevelUpCubes(i);
    }

    // text
    textSysOrbs.Text = orbs.ToString();
    textSysCubes.Text = cubes.ToString();

    IconUtils.SetTextWithIcon(null, textSysOrbs, iconOrbs, TextAlign.ScreenCenter);
    IconUtils.SetTextWithIcon(null, textSysCubes, iconCubes, TextAlign.ScreenCenter);

    // wait for icons to come down and set game values
    while (IconUtils.IsActive)
    {
      yield return new WaitForFixedUpdate();
    }

    // level up currency
    SaveManager.AddOrbs(orbs);
    SaveManager.AddCubes(cubes);

    // done
    m_Opening = false;
  }

  public override void ForceClose()
  {
    // Force-closing just hides the pop-up; any UpdateStats coroutine still waiting is not stopped
    // here.
    Continue();
  }

  private void Continue()
  {
    Hide();
  }
  #endregion
}
