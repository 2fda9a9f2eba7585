/*
 * Drives the main menu's player panel: currency, level and experience bar, lives and life bar,
 * name and best score, all written into SysFontText labels while the tk2d meshes stay off. Setup
 * waits until the inherited positioned flag is set and shared assets report initialized. It then
 * fills the stats once and starts three coroutines that poll every fixed step. The name and score
 * coroutines compare current values with previous ones and write labels only on a change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuMain : MenuBase {
	
	[SerializeField] tk2dTextMesh textPlayerName;
	[SerializeField] tk2dTextMesh textPlayerScore;
	[SerializeField] tk2dTextMesh textPlayerLevel;
	[SerializeField] tk2dTextMesh textExpCurrent;
	[SerializeField] tk2dTextMesh textExpMax;
	[SerializeField] tk2dTextMesh textExpSlash;
	[SerializeField] tk2dTextMesh textLivesCurrent;
	[SerializeField] tk2dTextMesh textLivesMax;
	[SerializeField] tk2dTextMesh textLivesSlash;
	[SerializeField] tk2dTextMesh textOrbsMain;
	[SerializeField] tk2dTextMesh textCubesMain;
	[SerializeField] tk2dTextMesh textOrbsLite;
	[SerializeField] tk2dTextMesh textCubesLite;
	
	[SerializeField] SysFontText textSysPlayerName;
	[SerializeField] SysFontText textSysPlayerScore;
	[SerializeField] SysFontText textSysPlayerLevel;
	[SerializeField] SysFontText textSysExp;
	[SerializeField] SysFontText textSysLives;
	[SerializeField] SysFontText textSysOrbsMain;
	[SerializeField] SysFontText textSysCubesMain;
	[SerializeField] SysFontText textSysOrbsLite;
	[SerializeField] SysFontText textSysCubesLite;
	[SerializeField] GameObject  sysPlayerNameParent;
	
	[SerializeField] tk2dClippedSprite expBar;
	[SerializeField] tk2dClippedSprite lifeBar;
	
	private List<tk2dTextMesh> m_TextParams;
	private float m_ExpBarWidthMax;
	private float m_LifeBarWidthMax;
	
	private string m_CurrentPlayerName;
	private string m_CurrentPlayerScore;
	private int    m_CurrentPlayerScoreValue;
	private string m_PreviousPlayerName;
	private string m_PreviousPlayerScore;
	private int    m_PreviousPlayerScoreValue;

	/// <summary>
	/// The clip widths the bars have at this point become the 100% reference for later scaling.
	/// </summary>
	protected override void Start () {
		base.Start();
		m_TextParams = new List<tk2dTextMesh>();
		
		textPlayerName.gameObject.SetActive(false);
		textPlayerScore.gameObject.SetActive(false);
		textPlayerLevel.gameObject.SetActive(false);
		textExpCurrent.gameObject.SetActive(false);
		textExpMax.gameObject.SetActive(false);
		textExpSlash.gameObject.SetActive(false);
		textLivesCurrent.gameObject.SetActive(false);
		textLivesMax.gameObject.SetActive(false);
		textLivesSlash.gameObject.SetActive(false);
		textOrbsMain.gameObject.SetActive(false);
		textCubesMain.gameObject.SetActive(false);
		textOrbsLite.gameObject.SetActive(false);
		textCubesLite.gameObject.SetActive(false);
		
		m_ExpBarWidthMax  = expBar.ClipRect.width;
		m_LifeBarWidthMax = lifeBar.ClipRect.width;
	}
	
	protected override void Update() {
		// Runs only once, because m_Initialized blocks repeats. The coroutines are started by
		// name, so they can also be stopped by name.
		if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized) {
			SetDefaultText();
			UpdateStats();
			StartCoroutine("RefreshLifeBar");
			StartCoroutine("UpdatePlayerName");
			StartCoroutine("UpdatePlayerScore");
			m_Initialized = true;
		}
		base.Update();
	}

	/// <summary>
	/// The placeholders differ from the empty previous values, so the first coroutine pass writes
	/// them. With both score values at -1, the text is shown before any number.
	/// </summary>
	public void SetDefaultText() {
		m_CurrentPlayerName        = TextData.GetText("TID_LEVEL_PROGRESS");
		m_CurrentPlayerScore       = TextData.GetText("TID_LOADING_SCORE");
		m_PreviousPlayerName       = string.Empty;
		m_PreviousPlayerScore      = string.Empty;
		m_CurrentPlayerScoreValue  = -1;
		m_PreviousPlayerScoreValue = -1;
	}
	
	public void UpdateStats() {
		UpdateCurrency();
		UpdateExperience();
		UpdateLives();
	}

	private void UpdateCurrency() {
		textSysOrbsMain.Text  = SaveManager.GetOrbs().ToString();
		textSysOrbsLite.Text  = textSysOrbsMain.Text;
		textSysCubesMain.Text = SaveManager.GetCubes().ToString();
		textSysCubesLite.Text = textSysCubesMain.Text;
	}
	
	private void UpdateExperience() {
		string playerLevel = TextData.GetText("TID_PLAYER_LEVEL");
		int level = SaveManager.PlayerLevel;
		
		playerLevel = TextUtils.SetParameter(playerLevel, level.ToString());
		
		int expCurrent = SaveManager.CurrentExp;
		int expMax = SaveManager.MaxExp;
		
		textSysPlayerLevel.Text = playerLevel;
		textSysExp.Text = expCurrent.ToString() + "/" + expMax.ToString();

		// The bar width is the experience fraction of the full width: 30 of 120 exp on a 200-unit
		// bar gives 50. An expMax of 0 produces an infinite or NaN width from float division.
		float percent = (float)expCurrent / (float)expMax;
		percent *= m_ExpBarWidthMax;
		Rect clip = expBar.ClipRect;
		clip.width = percent;
		expBar.ClipRect = clip;
	}
	
	private void UpdateLives() {
		textSysLives.Text = SaveManager.PlayerLives.ToString() + " / " + SaveManager.PlayerLivesMax.ToString();
	}
	
	private IEnumerator RefreshLifeBar() {
		// Starts at -1 so the first pass normally resizes the bar. The life counters start equal
		// to the saved values, so the lives text is rewritten only on later changes, and the
		// initial text comes from UpdateLives.
		float lifeCaugePercent = -1;
		int lifeCurrent = SaveManager.PlayerLives;
		int lifeMax = SaveManager.PlayerLivesMax;
		while (true) {
			if (lifeCurrent != SaveManager.PlayerLives || lifeMax != SaveManager.PlayerLivesMax) {
				textSysLives.Text = SaveManager.PlayerLives.ToString() + " / " + SaveManager.PlayerLivesMax.ToString();
				lifeCurrent = SaveManager.PlayerLives;
				lifeMax = SaveManager.PlayerLivesMax;
			}
			
			if (lifeCaugePercent != LifeTimeUpdater.LifeCaugePercent) {
				lifeCaugePercent = LifeTimeUpdater.LifeCaugePercent;
				float clipWidth = m_LifeBarWidthMax * lifeCaugePercent;
				Rect clip = lifeBar.ClipRect;
				clip.width = clipWidth;
				lifeBar.ClipRect = clip;
				
			}
			yield return new WaitForFixedUpdate();
		}
	}
	
	private IEnumerator UpdatePlayerName() {
		while (true) {
			if (!m_CurrentPlayerName.Equals(m_PreviousPlayerName)) {
				textSysPlayerName.Text = m_CurrentPlayerName;
				Vector3 scale = Vector3.one;
				// Shrinks the label by 0.005 per character, so a 20-character name scales to 0.9.
				// There is no lower bound on the scale.
				for (int i = 0; i < m_CurrentPlayerName.Length; i++) {
					scale.x -= 0.005f;
					scale.y -= 0.005f;
				}
				sysPlayerNameParent.transform.localScale = scale;
				m_PreviousPlayerName = m_CurrentPlayerName;
			}
			yield return new WaitForFixedUpdate();
			
			// The name is polled after the wait, so a login change appears on the next loop pass.
			if(FB.IsLoggedIn)
            {
                SocialNetworking.FacebookUser myProfile = MonoBehaviourSingletonPersistent <SocialNetworking>.Instance.facebookMe;
	            m_CurrentPlayerName  =  myProfile.name;
            }
			
			yield return new WaitForFixedUpdate();
		}
	}
	
	private IEnumerator UpdatePlayerScore() {
		while (true) {
			// A changed number takes precedence over the text. On the first pass both values are
			// -1, so the loading text shows until BestHighScore is read below.
			if (!m_CurrentPlayerScore.Equals(m_PreviousPlayerScore) || m_CurrentPlayerScoreValue != m_PreviousPlayerScoreValue) {
				if (m_CurrentPlayerScoreValue != m_PreviousPlayerScoreValue) {
					textSysPlayerScore.Text = m_CurrentPlayerScoreValue.ToString();
				} else if (!m_CurrentPlayerScore.Equals(m_PreviousPlayerScore)) {
					textSysPlayerScore.Text = m_CurrentPlayerScore;
				}
				m_PreviousPlayerScore      = m_CurrentPlayerScore;
				m_PreviousPlayerScoreValue = m_CurrentPlayerScoreValue;
			}
			yield return new WaitForFixedUpdate();
			
			// When connected and on the leaderboard, the local high score is overwritten with the
			// world score before BestHighScore is read.
			if (ConnectionTester.Connection && menuHub.IsLeaderboard()) {
				SaveManager.LocalHighScore = SaveManager.WorldHighScore;
			}
			
			m_CurrentPlayerScoreValue = SaveManager.BestHighScore;
			yield return new WaitForFixedUpdate();
		}
	}
}
