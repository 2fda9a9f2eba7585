/*
 * Draws a full-screen black tk2d sprite in front of the ortho camera and fades its alpha to black
 * or back. The persistent singleton builds the sprite once in Start, then leaves it transparent
 * and the object inactive. CreateFade activates the object and runs Fade. Fade stores the
 * direction in m_State and runs ShowFade over m_FadeDurationSeconds. Afterwards it hides the
 * object if the fade was inward and resets m_State to Count. Callers choose a duration with a
 * setter first, and can poll IsFading or the faded-in flags while a fade runs.
 */
using System.Collections;
using UnityEngine;

public class BlackScreenFaderPopUp : MonoBehaviourSingletonPersistent<BlackScreenFaderPopUp>
{
	#region Member Variables

	private const string c_CameraOrthoName = "CameraOrtho";
	private const string c_CameraCreditsName = "CameraCredits";

	/// <summary>
	/// Fade lengths in seconds. Each setter below copies one of these into m_FadeDurationSeconds,
	/// where it stays for every later fade until another setter is called.
	/// </summary>
	private static float SCENE_LOAD_FADE_DURATION = 0.25f;
	private static float FAST_FADE_DURATION = 0.5f;
	private static float NORMAL_FADE_DURATION = 1.0f;
	private static float MENU_IN_FADE_DURATION = 1.5f;
	private static float MENU_LAUNCH_FADE_DURATION = 2.5f;
	private static float INTRO_FADE_DURATION = 3.5f;
	private static float CREDITS_OUT_FADE_DURATION = 3.5f;

	[SerializeField]
	public tk2dSpriteCollectionData spriteAtlas; 

	private tk2dSprite m_SpriteBlack;

	private bool m_Initialized;
	/// <summary>
	/// Progress flags that every fade clears at its start and that are set only while fading in.
	/// </summary>
	private bool m_FullFadedIn = false;
	private bool m_HalfFadedIn = false;
	private bool m_QuarterFadedIn = false;
	/// <summary>
	/// Count doubles as the idle value, so IsFading is true for any other state.
	/// </summary>
	private EFade m_State = EFade.Count;
	private float m_FadeDurationSeconds = NORMAL_FADE_DURATION;

	#endregion

	#region Properties

	public static tk2dSpriteCollectionData SpriteAtlas
	{
		get { return Instance.spriteAtlas; }
	}

	public static bool FullFadedIn
	{
		get { return Instance.m_FullFadedIn; }
	}

	public static bool HalfFadedIn
	{
		get { return Instance.m_HalfFadedIn; }
	}

	public static bool QuarterFadedIn
	{
		get { return Instance.m_QuarterFadedIn; }
	}

	#endregion

	#region MonoBehaviour Callbacks

	private void Start()
	{
		InitFader();
	}

	#endregion

	#region Init

	private void InitFader()
	{
		SetPosition();

		CreateBlackSprite();

		m_Initialized = true;
	}

	private void SetPosition()
	{
		// Falls back to the credits camera when the ortho camera is absent or inactive, then
		// places the object 5 units in front of whichever camera was found.
		GameObject cameraObject = GameObject.Find(c_CameraOrthoName);
		if (cameraObject == null || !cameraObject.activeSelf)
		{
			cameraObject = GameObject.Find(c_CameraCreditsName);
		}
		transform.position = cameraObject.transform.position + Vector3.forward * 5f;
	}

	private void CreateBlackSprite()
	{
		tk2dSpriteCollectionData spriteData = spriteAtlas;
		if (spriteData != null)
		{
			tk2dSprite sprite = gameObject.AddComponent<tk2dSprite>();
			sprite.name = "BlackFade";
			sprite.SetSprite(spriteData, spriteData.GetSpriteIdByName("panel_black"));

			// World units per screen pixel; the sprite's pixel size comes from its UV span times
			// its texture size. With halfTargetHeight 360 on a 720-pixel-high screen this is 1, so
			// a 4x4-pixel sprite on a 1280-wide screen gets x scale 1280 / 4 * 1 * 1.5 = 480,
			// which covers 1.5 screen widths before the 80x local scale.
			float worldHeight = spriteData.halfTargetHeight * 2.0f / Screen.height;

			Vector2 uv0 = sprite.GetCurrentSpriteDef().uvs[0];
			Vector2 uv1 = sprite.GetCurrentSpriteDef().uvs[3];

			float width = (uv1.x - uv0.x) * sprite.renderer.material.mainTexture.width;
			float height = (uv1.y - uv0.y) * sprite.renderer.material.mainTexture.height;

			Vector3 scale = new Vector3(Screen.width / width * worldHeight * 1.5f, Screen.height / height * worldHeight * 1.5f, 1f);
			sprite.scale = scale;

			// Keeps the camera-derived x and y but replaces z with -195.
			gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -195f);
			gameObject.transform.localScale *= 80f;

			// Starts fully transparent and inactive, so nothing shows until a fade activates it.
			sprite.color = new Color(0f, 0f, 0f, 0f);

			sprite.Build();
			gameObject.SetActive(false);
			m_SpriteBlack = sprite;
		}
	}

	#endregion

	#region Public Functions

	public static void CreateFade(EFade fade)
	{
		Instance.gameObject.SetActive(true);
		Instance.StartCoroutine(Fade(fade));
	}

	public static bool Initialized
	{
		get { return Instance.m_Initialized; }
	}

	public static bool IsFading
	{
		get { return Instance.m_State != EFade.Count; }
	}

	public static bool IsFadingIn
	{
		get { return Instance.m_State == EFade.In; }
	}

	public static bool IsFadingOut
	{
		get { return Instance.m_State == EFade.Out; }
	}

	public static void MenuInFadeDuration()
	{
		Instance.m_FadeDurationSeconds = MENU_IN_FADE_DURATION;
	}

	public static void MenuLaunchFadeDuration()
	{
		Instance.m_FadeDurationSeconds = MENU_LAUNCH_FADE_DURATION;
	}

	public static void IntroFadeDuration()
	{
		Instance.m_FadeDurationSeconds = INTRO_FADE_DURATION;
	}

	public static void CreditsFadeOutDuration()
	{
		Instance.m_FadeDurationSeconds = CREDITS_OUT_FADE_DURATION;
	}

	public static void NormalFadeDuration()
	{
		Instance.m_FadeDurationSeconds = NORMAL_FADE_DURATION;
	}

	public static void FastFadeDuration()
	{
		Instance.m_FadeDurationSeconds = FAST_FADE_DURATION;
	}

	public static void SceneLoadFadeDuration()
	{
		Instance.m_FadeDurationSeconds = SCENE_LOAD_FADE_DURATION;
	}

	public static void SetFadeDuration(float duration)
	{
		Instance.m_FadeDurationSeconds = duration;
	}

	#endregion

	#region Coroutines

	/// <summary>
	/// Finishes only after ShowFade does, so a caller can yield on it to wait for the whole fade; a
	/// fade in first re-aligns the fader with the camera.
	/// </summary>
	public static IEnumerator Fade(EFade fade)
	{
		if (fade == EFade.In)
		{
			BlackScreenFaderPopUp.Instance.SetPosition();
		}

		BlackScreenFaderPopUp.Instance.m_State = fade;
		BlackScreenFaderPopUp.Instance.gameObject.SetActive(true);

		yield return BlackScreenFaderPopUp.Instance.StartCoroutine(BlackScreenFaderPopUp.Instance.ShowFade());

		// A finished fade in leaves the sprite transparent, so the object is hidden; a fade out
		// leaves it active, which keeps the screen black.
		switch (BlackScreenFaderPopUp.Instance.m_State)
		{
			case EFade.In:
				BlackScreenFaderPopUp.Instance.gameObject.SetActive(false);
				break;
			case EFade.Out:
				break;
		}

		BlackScreenFaderPopUp.Instance.m_State = EFade.Count;
		yield break;
	}

	private IEnumerator ShowFade()
	{
		float alpha = 0f;
		float duration = m_FadeDurationSeconds;

		m_FullFadedIn = false;
		m_HalfFadedIn = false;
		m_QuarterFadedIn = false;

		while (true)
		{
			// Counts down from the duration read when the fade began, clamped at zero; alpha and
			// the flags divide by the current field value.
			duration -= Time.deltaTime;
			duration = duration <= 0f ? 0f : duration;

			if (m_State == EFade.In)
			{
				// With a 2-second fade, the quarter flag is set once 1.5 s remain, the half flag
				// at 1 s and the full flag at 0.
				if (duration <= m_FadeDurationSeconds * 0.75f)
				{
					m_QuarterFadedIn = true;
				}

				if (duration <= m_FadeDurationSeconds / 2f)
				{
					m_HalfFadedIn = true;
				}

				if (duration <= 0f)
				{
					m_FullFadedIn = true;
				}
			}

			// Out and Count raise alpha from 0 to 1 (to black); In lowers it from 1 to 0,
			// revealing the scene.
			if (m_State == EFade.Out)
			{
				alpha = 1f - (duration / m_FadeDurationSeconds);
			}
			else if (m_State == EFade.In)
			{
				alpha = duration / m_FadeDurationSeconds;
			}
			else if (m_State == EFade.Count)
			{
				alpha = 1f - (duration / m_FadeDurationSeconds);
			}

			m_SpriteBlack.color = new Color(0f, 0f, 0f, alpha);

			if (duration <= 0f)
			{
				break;
			}

			yield return new WaitForEndOfFrame();
		}
	}

	#endregion
}
