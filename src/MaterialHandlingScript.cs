/*
 * Fades an object's materials in or out and tints them each frame from the level's foreground
 * color. A subclass calls SetAsFade, which applies a transparent material at the starting opacity.
 * Each Update then advances a timer scaled by game speed, passes the 0..1 fraction to
 * MaterialUtils, and holds the end state for a short wait. After that it restores the reflection
 * material when one is used and calls FadeInFinished or FadeOutFinished. Outside a fade,
 * UpdateNormalMaterial recolors each frame when gradient coloring is on; Update returns false
 * while paused so overrides can skip their own work.
 */
using UnityEngine;

public class MaterialHandlingScript : MonoBehaviour
{

	/// <summary>
	/// Seconds the end state is held before the finish callbacks, counted down at game speed.
	/// </summary>
	static float FADE_FINISH_WAIT_TIME = 0.5f;
						
	[SerializeField] protected bool menuScene;
	[SerializeField] private bool enableGradientColor;
	[SerializeField] private bool enableDarkerGradient;
	[SerializeField] private bool enableDarkestGradient;
	[SerializeField] private bool enableFadeInGradient;
	[SerializeField] private bool enableTransparentReflection;
	[SerializeField] protected bool enableCustomReflection;
	[SerializeField] private float mainColorStrength;
	[SerializeField] private float reflectionColorStrength;
	[SerializeField] private Texture fadeTexture;
	[SerializeField] private Texture defaultTexture;
	[SerializeField] private Cubemap reflectionMap;
	//default colour fade values
	[SerializeField] private Vector3 mainColorFade = Vector3.zero;
	[SerializeField] private Vector3 mainColorDefault = Vector3.zero;

	//fade
	[SerializeField] protected float fadeTime;
	private float m_FadeTime;
	private float m_FadeTimer;
	private float m_FadeFinishWaitTimer;
	/// <summary>
	/// Amounts subtracted from each channel for the darker and darkest variants, about 0.416 and
	/// 0.549.
	/// </summary>
	static float DARKER_GRADIENT_DECREASE = 106f / 255f;
	static float DARKEST_GRADIENT_DECREASE = 140f / 255f;
	protected bool m_Fading;
	private bool m_FadeInEnabled;
	private Color m_MainColorFade;
	private Color m_MainColorDefault;

	//material
	private bool m_TuneMaterial = true;

	protected virtual void Start()
	{
		// Inspector colors are given in 0..255; (255, 128, 0) becomes about (1, 0.502, 0).
		m_MainColorFade = new Color(mainColorFade.x / 255.0f, mainColorFade.y / 255.0f, mainColorFade.z / 255.0f);
		m_MainColorDefault = new Color(mainColorDefault.x / 255.0f, mainColorDefault.y / 255.0f, mainColorDefault.z / 255.0f);
	}

	protected virtual bool Update()
	{
		if (!CanUpdate())
			return false;

		TuneMaterial();

		UpdateFade();

		return true;
	}

	private bool CanUpdate()
	{
		//pause
		if (Game.Paused)
			return false;
		if (gameObject == null)
			return false;

		return true;
	}

	#region Fade
	protected void SetAsFade(GameObject gameObject, bool fadeIn)
	{
		// Tuning runs first so the reflection flags used below already reflect whether tunnel
		// reflections are enabled.
		TuneMaterial();
		UpdateFadeTimeMax();
		if (fadeIn)
		{
			// A fade-in starts fully transparent; a fade-out starts at the full duration so the
			// first factor is 1.
			m_FadeTimer = 0;
			m_FadeInEnabled = true;
		}
		else
		{
			m_FadeTimer = m_FadeTime;
			m_FadeInEnabled = false;
		}

		//set material
		if (enableTransparentReflection && Tuner.EnableTunnelReflections)
			MaterialUtils.SetTransparentReflectionMaterial(gameObject, fadeTexture, reflectionMap, m_MainColorFade, GetGradientColor(true), 0);
		else if (enableCustomReflection && Tuner.EnableTunnelReflections)
			MaterialUtils.SetCustomReflectionColor(gameObject, GetGradientColor(false), 0);
		else if (enableFadeInGradient)
			MaterialUtils.SetTransparentMaterial(gameObject, fadeTexture, GetGradientColor(true), 0);
		else
			MaterialUtils.SetTransparentMaterial(gameObject, fadeTexture, 0);

		m_FadeFinishWaitTimer = FADE_FINISH_WAIT_TIME;
		m_Fading = true;
	}

	private void UpdateFade()
	{
		if (m_Fading)
		{
			// Recomputed every frame so a change in game speed changes the remaining duration.
			UpdateFadeTimeMax();

			float speed = 1.0f;
			if (!menuScene)
				speed = Game.SpeedManager.SpeedPercentage;
			if (m_FadeInEnabled)
			{
				// The timer grows by deltaTime times speed while the duration is fadeTime / speed;
				// with fadeTime 1 and speed 2, m_FadeTime is 0.5 and the timer gains 2 per second,
				// so the fade completes in 0.25 s.
				m_FadeTimer += Time.deltaTime * speed;
				if (m_FadeTimer >= m_FadeTime)
				{
					m_FadeTimer = m_FadeTime;
				}
			}
			else
			{
				m_FadeTimer -= Time.deltaTime * speed;
				if (m_FadeTimer <= 0)
				{
					m_FadeTimer = 0;
				}
			}

			float factor = m_FadeTimer / m_FadeTime;

			//set material
			if (enableTransparentReflection && Tuner.EnableTunnelReflections)
				MaterialUtils.SetTransparentReflectionMaterial(gameObject, fadeTexture, reflectionMap, m_MainColorFade, GetGradientColor(true), factor);
			else if (enableCustomReflection && Tuner.EnableTunnelReflections)
				MaterialUtils.SetCustomReflectionColor(gameObject, GetGradientColor(false), factor);
			else if (enableFadeInGradient)
				MaterialUtils.SetTransparentMaterial(gameObject, fadeTexture, GetGradientColor(true), factor);
			else
				MaterialUtils.SetTransparentMaterial(gameObject, fadeTexture, factor);

			// Once at an end, the wait timer counts down before restoring materials and raising
			// the finish event.
			if ((m_FadeInEnabled && m_FadeTimer >= m_FadeTime) || (!m_FadeInEnabled && m_FadeTimer <= 0))
			{
				if (m_FadeFinishWaitTimer > 0)
				{
					m_FadeFinishWaitTimer -= Time.deltaTime * speed;
				}
				else
				{
					//set material back to normal
					if (enableTransparentReflection && Tuner.EnableTunnelReflections)
						MaterialUtils.SetReflectionMaterial(gameObject, defaultTexture, reflectionMap, m_MainColorDefault, GetGradientColor(false));

					//fade finish events
					if (m_FadeInEnabled)
						FadeInFinished();
					else
						FadeOutFinished();
					// The next Update falls through to UpdateNormalMaterial.
					m_Fading = false;
				}
			}
		}
		else
		{
			UpdateNormalMaterial();
		}
	}

	private void UpdateFadeTimeMax()
	{
		float speed = 1.0f;
		if (!menuScene)
			speed = Game.SpeedManager.SpeedPercentage;
		// Menu scenes use fadeTime unchanged; in game it is divided by the current speed
		// percentage.
		m_FadeTime = fadeTime;
		if (!menuScene)
			m_FadeTime = fadeTime / speed;
	}
	#endregion

	/// <summary>
	/// Starts from black in menus, else the level foreground; the darker variants subtract with a
	/// floor of 0, then a strength is added with no upper clamp. For example, a foreground channel
	/// of 0.8 with the darker gradient gives 0.384, adding a strength of 30 gives about 0.502, and
	/// the fade-in darkening by 50/255 brings it to about 0.306.
	/// </summary>
	protected Color GetGradientColor (bool fadeInColor)
	{
		//set original
		Color colour = Color.black;
		if (!menuScene)
			colour = Game.Level.ForegroundColor;

		//set gradient colours
		if (enableDarkerGradient)
		{
			colour.r = Mathf.Max(0, colour.r - DARKER_GRADIENT_DECREASE);
			colour.g = Mathf.Max(0, colour.g - DARKER_GRADIENT_DECREASE);
			colour.b = Mathf.Max(0, colour.b - DARKER_GRADIENT_DECREASE);
		}
		else if (enableDarkestGradient)
		{
			colour.r = Mathf.Max(0, colour.r - DARKEST_GRADIENT_DECREASE);
			colour.g = Mathf.Max(0, colour.g - DARKEST_GRADIENT_DECREASE);
			colour.b = Mathf.Max(0, colour.b - DARKEST_GRADIENT_DECREASE);
		}

		//set strengths
		if (enableTransparentReflection || enableCustomReflection)
		{
			colour.r = colour.r + (reflectionColorStrength / 255.0f);
			colour.g = colour.g + (reflectionColorStrength / 255.0f);
			colour.b = colour.b + (reflectionColorStrength / 255.0f);
		}
		else if (!enableTransparentReflection && !enableCustomReflection)
		{
			colour.r = colour.r + (mainColorStrength / 255.0f);
			colour.g = colour.g + (mainColorStrength / 255.0f);
			colour.b = colour.b + (mainColorStrength / 255.0f);

			//make air bumpers darker when fading in
			if (fadeInColor)
			{
				float subtractValue = 50.0f / 255.0f;
				colour.r -= subtractValue;
				colour.g -= subtractValue;
				colour.b -= subtractValue;
			}
		}

		return colour;
	}

	/// <summary>
	/// Applies the gradient color through whichever material path is active, at full factor for
	/// custom reflection.
	/// </summary>
	protected void UpdateNormalMaterial()
	{
		if (enableGradientColor)
		{
			if (enableTransparentReflection && Tuner.EnableTunnelReflections)
				MaterialUtils.SetReflectionColor(gameObject, GetGradientColor(false));
			else if (enableCustomReflection && Tuner.EnableTunnelReflections)
				MaterialUtils.SetCustomReflectionColor(gameObject, GetGradientColor(false), 1);
			else
				MaterialUtils.SetMainColor(gameObject, GetGradientColor(false));
		}
	}

	protected virtual void FadeInFinished()
	{
	}

	protected virtual void FadeOutFinished()
	{
	}

	/// <summary>
	/// Runs only once, on the first Update or SetAsFade. If tunnel reflections are off, it drops
	/// reflection mode and its textures for good and switches to a diffuse material.
	/// </summary>
	private void TuneMaterial()
	{
		if (m_TuneMaterial)
		{
			if (!Tuner.EnableTunnelReflections)
			{
				if (enableTransparentReflection || enableCustomReflection)
				{
					fadeTexture = null;
					defaultTexture = null;
					enableTransparentReflection = false;
					enableCustomReflection = false;
					MaterialUtils.SetDiffuseMaterial(gameObject, m_MainColorDefault);
				}
			}
			m_TuneMaterial = false;
		}
	}

}
