/*
 * Shows a full-screen white tk2d sprite in front of the ortho camera and fades its alpha in or
 * out, with a tk2d button on the same object. The persistent singleton builds the sprite and the
 * button once in Start and leaves them hidden and transparent. CreateFade activates the object and
 * runs Fade. Fade records the direction and runs ShowFade over m_FadeDurationSeconds. It then
 * hides the object after a fade in and resets m_State to Count, while m_PreviousState keeps the
 * last direction.
 */
using System.Collections;
using UnityEngine;

public class WhiteScreenFaderPopUp : MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>
{
	#region Member Variables

	private const string c_CameraName = "CameraOrtho";
	
	private static float NORMAL_FADE_DURATION = 1.0f;

	[SerializeField]
	public tk2dSpriteCollectionData spriteAtlas;
	
	private tk2dSprite m_SpriteWhite;
	private tk2dButton m_Button;

	private bool m_Initialized;
	private EFade m_State = EFade.Count;
	/// <summary>
	/// Unlike m_State, this is not reset when a fade ends, so WasFadingOut still reports the last
	/// direction afterwards.
	/// </summary>
	private EFade m_PreviousState = EFade.Count;
	private float m_FadeDurationSeconds = NORMAL_FADE_DURATION;

	#endregion

	#region Properties

	public static tk2dSpriteCollectionData SpriteAtlas
	{
		get { return Instance.spriteAtlas; }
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

		CreateWhiteSprite();

		// The button exists only if the sprite was built. It is enabled only when the ortho camera
		// object has a Camera to serve as its view camera.
		if (m_Button != null)
		{
			GameObject cameraObject = GameObject.Find(c_CameraName);
			m_Button.viewCamera = cameraObject.GetComponent <Camera>();
			m_Button.enabled = (m_Button.viewCamera != null);
		}

		m_Initialized = true;
	}

	private void SetPosition()
	{
		GameObject cameraObject = GameObject.Find(c_CameraName);
		transform.position = cameraObject.transform.position + Vector3.forward * 5f;
	}

	private void CreateWhiteSprite()
	{
		tk2dSpriteCollectionData spriteData = spriteAtlas;
		if (spriteData != null)
		{
			tk2dSprite sprite = gameObject.AddComponent<tk2dSprite>();
			tk2dButton button = gameObject.AddComponent<tk2dButton>();
			sprite.name = "WhiteFade";
			sprite.SetSprite(spriteData, spriteData.GetSpriteIdByName("panel_color_white"));

			button.buttonDownSprite = "solid_white";
			button.buttonUpSprite = "solid_white";
			button.buttonPressedSprite = "solid_white";

			float worldHeight = spriteData.halfTargetHeight * 2.0f / Screen.height;

			Vector2 uv0 = sprite.GetCurrentSpriteDef().uvs[0];
			Vector2 uv1 = sprite.GetCurrentSpriteDef().uvs[3];

			float width = (uv1.x - uv0.x) * sprite.renderer.material.mainTexture.width;
			float height = (uv1.y - uv0.y) * sprite.renderer.material.mainTexture.height;

			// Scale is screen pixels over sprite pixels, times world units per pixel, times 1.5,
			// so the sprite overfills the screen.
			Vector3 scale = new Vector3(Screen.width / width * worldHeight * 1.5f, Screen.height / height * worldHeight * 1.5f, 1f);
			sprite.scale = scale;

			// Keeps the camera-derived x and y but sets z to -80.
			gameObject.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, -80f);
			gameObject.transform.localScale *= 80f;

			sprite.color = new Color(1f, 1f, 1f, 0f);

			sprite.Build();
			gameObject.SetActive(false);
			m_SpriteWhite = sprite;
			m_Button = button;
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

	public static bool WasFadingOut
	{
		get { return Instance.m_PreviousState == EFade.Out; }
	}

	public static void MenuFadeDuration()
	{
		// Halves the normal duration to 0.5 s, which stays in effect until ResetFadeDuration is
		// called.
		Instance.m_FadeDurationSeconds = NORMAL_FADE_DURATION * 0.5f;
	}

	public static void ResetFadeDuration()
	{
		Instance.m_FadeDurationSeconds = NORMAL_FADE_DURATION;
	}

	#endregion

	#region Coroutines

	private IEnumerator ShowFade()
	{
		float alpha = 0f;
		float duration = m_FadeDurationSeconds;

		while (true)
		{
			// Counts down from the duration captured when the fade began, clamped at zero. With 1
			// s total and 0.25 s elapsed, a fade out is at alpha 0.25 and a fade in at 0.75.
			duration -= Time.deltaTime;
			duration = duration <= 0f ? 0f : duration;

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

			m_SpriteWhite.color = new Color(1f, 1f, 1f, alpha);

			if (duration <= 0f)
			{
				break;
			}

			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Finishes only after ShowFade does, so callers can yield on it to wait; a fade in re-aligns
	/// the fader with the camera first.
	/// </summary>
	public static IEnumerator Fade(EFade fade)
	{
		if (fade == EFade.In)
		{
			WhiteScreenFaderPopUp.Instance.SetPosition();
		}

		WhiteScreenFaderPopUp.Instance.m_State = fade;
		WhiteScreenFaderPopUp.Instance.m_PreviousState = fade;
		WhiteScreenFaderPopUp.Instance.gameObject.SetActive(true);
		
		yield return WhiteScreenFaderPopUp.Instance.StartCoroutine(WhiteScreenFaderPopUp.Instance.ShowFade());
		
		// A finished fade in leaves the sprite transparent, so the object is hidden; a fade out
		// leaves it active, which keeps the screen white.
		switch (WhiteScreenFaderPopUp.Instance.m_State)
		{
			case EFade.In:
				WhiteScreenFaderPopUp.Instance.gameObject.SetActive(false);
				break;
			case EFade.Out:
				break;
		}

		WhiteScreenFaderPopUp.Instance.m_State = EFade.Count;
		yield break;
	}

	#endregion
}
