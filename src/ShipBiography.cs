/*
 * Fades a ship biography panel in and out. Open fills the name and description text and starts a
 * fade-in to alphaMax for the background and full opacity for the text. Close starts a fade-out
 * that hides the panel by layer and clears Active when it ends. Each frame UpdateFadeState
 * advances two timers and lerps both alphas from where the previous fade left them.
 */
using UnityEngine;

public class ShipBiography : MonoBehaviour
{
	private enum EFadeState
	{
		Wait,
		FadeIn,
		FadeOut
	}

	[SerializeField]
	private float alphaMax;
	[SerializeField]
	private tk2dClippedSprite background;
	[SerializeField]
	private tk2dTextMesh textName;
	[SerializeField]
	private tk2dTextMesh textDescription;
	[SerializeField]
	private SysFontText textSysName;
	[SerializeField]
	private SysFontText textSysDescription;
	/// <summary>
	/// Only the x component carries an alpha; Vector3.Lerp serves as a scalar lerp.
	/// </summary>
	private Vector3 m_AlphaStart;
	private Vector3 m_AlphaGoal;
	private Vector3 m_TextAlphaStart;
	private Vector3 m_TextAlphaGoal;
	private Vector3 m_TempVector;
	/// <summary>
	/// Timer1 follows real elapsed time; timer2 is the eased progress that drives the lerp.
	/// </summary>
	private float m_AlphaTimer1;
	private float m_AlphaTimer2;
	private float m_BackgroundAlpha;
	private float m_TextAlpha;
	private bool m_Active;
	private EFadeState m_FadeState;

	public bool Active
	{
		get
		{
			return m_Active;
		}
		set
		{
			m_Active = value;
		}
	}

	public void Init()
	{
		// Wrap width follows the screen width; the tk2d text objects are switched off and the
		// SysFont ones display the text.
		textSysName.MaxWidthPixels = PopUp.GetWrapWidth(Screen.width);
		textSysDescription.MaxWidthPixels = PopUp.GetWrapWidth(Screen.width);
		textName.gameObject.SetActive(false);
		textDescription.gameObject.SetActive(false);
		LayerUtils.SetLayerRecursively(base.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
		m_FadeState = EFadeState.Wait;
		m_BackgroundAlpha = 0f;
		m_TextAlpha = 0f;
		m_Active = false;
	}

	private void Update()
	{
		UpdateFadeState(true);
	}

	public void Open(ShipHull ship)
	{
		string text = TextData.GetText(ship.Description);
		textSysName.Text = TextData.GetText(ship.Name);
		textSysDescription.Text = text;
		LayerUtils.SetLayerRecursively(base.gameObject, LayerUtils.LAYER_NAME_HUD);
		SwitchFadeState(EFadeState.FadeIn);
		m_Active = true;
	}

	public void Close()
	{
		SwitchFadeState(EFadeState.FadeOut);
	}

	private void SwitchFadeState(EFadeState state)
	{
		switch (state)
		{
		// A fade starts from the current alpha, so closing mid fade-in reverses from the value
		// reached.
		case EFadeState.FadeIn:
			m_AlphaStart = new Vector3(m_BackgroundAlpha, 0f, 0f);
			m_AlphaGoal = new Vector3(alphaMax, 0f, 0f);
			m_TextAlphaStart = new Vector3(m_TextAlpha, 0f, 0f);
			m_TextAlphaGoal = Vector3.one;
			break;
		case EFadeState.FadeOut:
			m_AlphaStart = new Vector3(m_BackgroundAlpha, 0f, 0f);
			m_AlphaGoal = Vector3.zero;
			m_TextAlphaStart = new Vector3(m_TextAlpha, 0f, 0f);
			m_TextAlphaGoal = Vector3.zero;
			break;
		}
		m_AlphaTimer1 = 0f;
		m_AlphaTimer2 = 0f;
		m_FadeState = state;
		// Applies the start values at once without advancing time.
		UpdateFadeState(false);
	}

	private void UpdateFadeState(bool advance)
	{
		if (m_FadeState == EFadeState.Wait)
		{
			return;
		}
		float menuTransitionTime = Tuner.MenuTransitionTime;
		if (advance)
		{
			m_AlphaTimer1 += Time.deltaTime;
			if (m_AlphaTimer1 > menuTransitionTime)
			{
				m_AlphaTimer1 = menuTransitionTime;
			}
			// For the first 15% of the transition timer2 follows real time; after that each step
			// is scaled by the remaining fraction. Example: with a 0.5 s transition and timer2 at
			// 0.1, a 0.02 s frame adds 0.02 × 0.8 = 0.016.
			if (m_AlphaTimer1 >= menuTransitionTime * 0.15f)
			{
				float easeSpeed = 1f - m_AlphaTimer2 / menuTransitionTime;
				m_AlphaTimer2 += Time.deltaTime * easeSpeed;
			}
			else
			{
				m_AlphaTimer2 += Time.deltaTime;
			}
			if (m_AlphaTimer2 > menuTransitionTime)
			{
				m_AlphaTimer2 = menuTransitionTime;
			}
		}
		m_TempVector = Vector3.Lerp(m_AlphaStart, m_AlphaGoal, m_AlphaTimer2 / menuTransitionTime);
		m_BackgroundAlpha = m_TempVector.x;
		Color color = background.color;
		color.a = m_BackgroundAlpha;
		background.color = color;
		m_TempVector = Vector3.Lerp(m_TextAlphaStart, m_TextAlphaGoal, m_AlphaTimer2 / menuTransitionTime);
		m_TextAlpha = m_TempVector.x;
		color = textSysName.FontColor;
		color.a = m_TextAlpha;
		textSysName.FontColor = color;
		color = textSysDescription.FontColor;
		color.a = m_TextAlpha;
		textSysDescription.FontColor = color;
		// Timer2 only approaches the full time, so a 0.01 s tolerance lets the fade finish.
		if (m_AlphaTimer2 >= menuTransitionTime - 0.01f)
		{
			if (m_FadeState == EFadeState.FadeOut)
			{
				LayerUtils.SetLayerRecursively(base.gameObject, LayerUtils.LAYER_NAME_HIDDEN);
				m_Active = false;
			}
			m_FadeState = EFadeState.Wait;
		}
	}
}
