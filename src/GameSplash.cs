/*
 * Shows a splash texture for showTime seconds, or until a touch begins or is held, and then hands
 * over to a loading screen. Start sizes the image and arms the timer. Update counts the timer down
 * and starts the transition coroutine, and OnGUI draws the image until that moment. m_FadingOut is
 * shared by all three: once it is set, the coroutine cannot start a second time and the image is
 * no longer drawn. The coroutine fades to black, hides this object, shows the loading screen,
 * fades back in, and starts loading "InGame" on the tutorial path or "Menus" otherwise.
 */
using System.Collections;
using UnityEngine;

public class GameSplash : MonoBehaviour
{
	#region Serialized variables

	[SerializeField]
	private SceneLoader sceneLoader;

	[SerializeField]
	private InputHandler inputHandler;

	[SerializeField]
	private Texture2D splashImage;

	[SerializeField]
	private float showTime;

	#endregion

	#region Private variables

	/// <summary>
	/// Screen-space area the splash is drawn in, set once by ComputeRect in Start; it keeps its
	/// default value if no texture is assigned.
	/// </summary>
	private Rect m_Rect;
	private float m_Timer;
	private bool m_FadingOut;

	#endregion

	#region Unity methods

	private void Start()
	{
		ComputeRect();
		m_Timer = showTime;
		m_FadingOut = false;
	}

	private void Update()
	{
		if (!m_FadingOut)
		{
			// The check comes before the decrement, so the transition starts on the first frame
			// after the timer has gone to zero or below.
			if (m_Timer <= 0f)
			{
				StartCoroutine(FadeToGameWithTransition());
				m_FadingOut = true;
			}
			else
			{
				m_Timer -= Time.deltaTime;

				bool touch = false;

				for (int i = 0; i < Input.touchCount; ++i)
				{
					// A touch that began this frame or is held still skips the rest of the timer;
					// moving or ending touches do not.
					if ((Input.touches[i].phase == TouchPhase.Began) || (Input.touches[i].phase == TouchPhase.Stationary))
					{
						touch = true;
						break;
					}
				}

				if (touch)
				{
					StartCoroutine(FadeToGameWithTransition());
					m_FadingOut = true;
				}
			}
		}
	}

	private void OnDestroy()
	{
		if (splashImage != null)
		{
			splashImage = null;
		}

		if (Tuner.EnableGarbageCollection)
		{
			System.GC.Collect();
		}
	}

	private void OnGUI()
	{
		if ((splashImage != null) && (!m_FadingOut))
		{
			// The texture is set as the style's background, so an empty label paints the image
			// stretched to m_Rect.
			GUIStyle guiStyle = new GUIStyle();
			guiStyle.normal.background = splashImage;
			GUI.Label(m_Rect, string.Empty, guiStyle);
		}
	}

	#endregion

	#region Support methods

	/// <summary>
	/// Scales the image to the full screen height, keeping its aspect ratio, and centres it.
	/// Example: a 1920x1080 screen and a 1024x768 image give ratio 1.40625, a size of 1440x1080,
	/// and x = (1920 - 1440) / 2 = 240, y = 0. A wider image gives a negative x and is cropped at
	/// both sides.
	/// </summary>
	private void ComputeRect()
	{
		if (splashImage == null)
		{
			return;
		}

		float x = 0f;
		float y = 0f;
		float screenWidth = Screen.width;
		float screenHeight = Screen.height;
		float splashWidth = splashImage.width;
		float splashHeight = splashImage.height;
		float ratio = screenHeight / splashHeight;

		splashWidth *= ratio;
		splashHeight *= ratio;

		y = ((screenHeight - splashHeight) / 2f);
		x = ((screenWidth - splashWidth) / 2f);

		m_Rect = new Rect(x, y, splashWidth, splashHeight);
	}

	#endregion

	#region Coroutines

	private IEnumerator FadeToGameWithTransition()
	{
		if (Tuner.DebugInGameLoading)
		{
			InGameLoadingWriter.Instance.Activate();
		}

		BlackScreenFaderPopUp.SceneLoadFadeDuration();
		// The screen must be fully black before the object is moved to the hidden layer, so the
		// change is not seen.
		yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.Out));

		yield return new WaitForFixedUpdate();

		LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HIDDEN);

		LoadingScreen.Instance.Enable();
		// The loader is assigned and the screen shown only after the loading screen reports it is
		// ready.
		while (!LoadingScreen.Instance.IsReady())
		{
			yield return new WaitForFixedUpdate();
		}

		LoadingScreen.SceneLoader = sceneLoader;
		LoadingScreen.ShowProgress(true);
		LoadingScreen.Instance.Show();

		yield return new WaitForFixedUpdate();

		BlackScreenFaderPopUp.SceneLoadFadeDuration();
		yield return StartCoroutine(BlackScreenFaderPopUp.Fade(EFade.In));

		yield return new WaitForFixedUpdate();

		// Game.Intro is set before the "InGame" load starts.
		if (SaveManager.IsTutorial())
		{
			Game.Intro = true;

			// The load is timed from here, as MenuHub.FadeToGame and TimedLaunchInGame do.
			if (Tuner.DebugInGameLoading) InGameLoadingWriter.Instance.StartTime = System.DateTime.UtcNow;
			LoadingScreen.Instance.StartLoading("InGame");
		}
		else
		{
			LoadingScreen.Instance.StartLoading("Menus");
		}
	}

	#endregion
}
