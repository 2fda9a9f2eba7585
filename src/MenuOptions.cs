/*
 * Sets up the options menu. It hides the tk2d labels in favour of SysFontText and lays out buttons
 * from Tuner flags. Once positioned and shared assets are ready, it fills the localized labels,
 * audio icons and user ID a single time. The toggle handlers flip the saved music or sound
 * setting, persist it and refresh the icon, and About opens an info popup.
 */
using UnityEngine;

public class MenuOptions : MenuBase {
	[SerializeField] GameObject buttonMusic;
	[SerializeField] GameObject buttonSoundFx;
	[SerializeField] GameObject buttonAbout;
	[SerializeField] GameObject buttonMoreGames;
	[SerializeField] GameObject buttonCredits;
	[SerializeField] GameObject iconMusicEnabled;
	[SerializeField] GameObject iconMusicDisabled;
	[SerializeField] GameObject iconSoundFxEnabled;
	[SerializeField] GameObject iconSoundFxDisabled;
	
	[SerializeField] tk2dTextMesh textUserId;
	[SerializeField] tk2dTextMesh textMusic;
	[SerializeField] tk2dTextMesh textSoundFx;
	[SerializeField] tk2dTextMesh textCredits;
	[SerializeField] tk2dTextMesh textMoreGames;
	[SerializeField] tk2dTextMesh textAbout;
	
	[SerializeField] SysFontText textSysUserId;
	[SerializeField] SysFontText textSysMusic;
	[SerializeField] SysFontText textSysSoundFx;
	[SerializeField] SysFontText textSysCredits;
	[SerializeField] SysFontText textSysMoreGames;
	[SerializeField] SysFontText textSysAbout;
	
	private const float MENU_BUTTON_MARGIN = 22.17914f;
	
	protected override void Start () {
		textUserId.gameObject.SetActive(false);
		textMusic.gameObject.SetActive(false);
		textSoundFx.gameObject.SetActive(false);
		textCredits.gameObject.SetActive(false);
		textMoreGames.gameObject.SetActive(false);
		textAbout.gameObject.SetActive(false);
		
		// When both optional buttons are off, the other three shift down by MENU_BUTTON_MARGIN.
		// This layout happens before base.Start.
		buttonAbout.SetActive(Tuner.EnableAboutButton);
		buttonMoreGames.SetActive(Tuner.EnableMoreGamesButton);
		
		if (!(Tuner.EnableAboutButton || Tuner.EnableMoreGamesButton)) {
			buttonMusic.transform.localPosition += Vector3.down * MENU_BUTTON_MARGIN;
			buttonSoundFx.transform.localPosition += Vector3.down * MENU_BUTTON_MARGIN;
			buttonCredits.transform.localPosition += Vector3.down * MENU_BUTTON_MARGIN;
		}
		
		base.Start();
	}
	
	protected override void Update() {
		if (m_Positioned && !m_Initialized && menuHub.SharedAssets.Initialized) {
			UpdateMusicIcon();
			UpdateSoudEffectIcon();
			UpdateUserId();
			textSysMusic.Text      = TextData.GetText("TID_MUSIC");
			textSysSoundFx.Text    = TextData.GetText("TID_SOUND_FX");
			textSysCredits.Text    = TextData.GetText("TID_MENU_CREDITS");
			textSysMoreGames.Text  = TextData.GetText("TID_MORE_GAMES");
			textSysAbout.Text      = TextData.GetText("TID_ABOUT");
			m_Initialized = true;
		}
		base.Update();
	}
	
	private void UpdateMusicIcon() {
		if (SaveManager.Music) {
			iconMusicEnabled.SetActive(true);
			iconMusicDisabled.SetActive(false);
		} else {
			iconMusicEnabled.SetActive(false);
			iconMusicDisabled.SetActive(true);
		}
	}
	
	private void UpdateSoudEffectIcon() {
		if (SaveManager.Sounds) {
			iconSoundFxEnabled.SetActive(true);
			iconSoundFxDisabled.SetActive(false);
		} else {
			iconSoundFxEnabled.SetActive(false);
			iconSoundFxDisabled.SetActive(true);
		}
	}
	
	private void UpdateUserId() {
		textSysUserId.gameObject.SetActive(false);
		
		// -1 is returned when the key is absent, and then the label stays hidden.
		int userId = PlayerPrefs.GetInt("octopusid", -1);
		if (userId != -1) {
			string userText = "ID: " + userId;
			textSysUserId.Text = userText;
			
			textSysUserId.gameObject.SetActive(true);
		}
	}
	private void OnMusicUp() {
		SaveManager.Music = !SaveManager.Music;
		SaveManager.SaveAudio();
		UpdateMusicIcon();
		// Turning music on calls PlayMusicMenus with 0.0f and then SetFadeInMain. Turning it off
		// stops the main music.
		if (SaveManager.Music) {
			menuHub.SoundManager.PlayMusicMenus(0.0f);
			menuHub.SoundManager.SetFadeInMain();
		} else
			menuHub.SoundManager.StopMusicMain();
	}
	
	private void OnSoundFxUp() {
		SaveManager.Sounds = !SaveManager.Sounds;
		SaveManager.SaveAudio();
		UpdateSoudEffectIcon();
	}
	
	private void OnMoreGames() {
	}
	
	private void OnAbout() {
		// The version fills the about text's parameter, and the popup is left-aligned and shown
		// through a coroutine.
		string aboutText = TextData.GetText("TID_ABOUT_TELECOM");
		aboutText = TextUtils.SetParameter(aboutText, VersionData.Version);
		
		menuHub.PopUpManager.Info.SetAlignment(InfoPopUp.Alignment.Left);
		menuHub.PopUpManager.Info.SetText(aboutText);
		StartCoroutine(menuHub.PopUpManager.Show(EPopupType.Info));
	}
}
