using UnityEngine;

/// <summary>
/// One blinking HUD label placed over a point of the 3D scene (the intro's tap prompt at the
/// queen). It stays on screen and blinks its alpha until HideText is called with the same text.
/// </summary>
public class BlinkingText : MonoBehaviour
{
	[SerializeField]
	private SysFontText textSys;

	[SerializeField]
	private float blinkTime = 0.5f;

	private float m_BlinkTimer;
	private bool m_Showing;
	private Vector3 m_TempVector;

	public void Init()
	{
		m_Showing = false;
		m_TempVector = new Vector3();
		textSys.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (!m_Showing || Game.Instance == null || Game.Paused)
		{
			return;
		}

		// Alpha goes 1 -> 0 -> 1 over two blink times.
		m_BlinkTimer += Time.deltaTime;
		SetAlpha(1f - Mathf.PingPong(m_BlinkTimer / blinkTime, 1f));
	}

	public void ShowText(string text, Vector3 worldPos)
	{
		// Same screen spot in the HUD camera's space, keeping the label's own depth.
		m_TempVector = Game.SceneCameraMain.WorldToScreenPoint(worldPos);
		m_TempVector = Game.HudCamera.ScreenToWorldPoint(m_TempVector);
		m_TempVector.z = textSys.gameObject.transform.position.z;
		textSys.gameObject.transform.position = m_TempVector;

		textSys.Text = text;
		m_BlinkTimer = 0f;
		SetAlpha(1f);
		textSys.gameObject.SetActive(true);
		m_Showing = true;
	}

	/// <summary>
	/// Hides the label if it is showing this text.
	/// </summary>
	public void HideText(string text)
	{
		if (m_Showing && textSys.Text == text)
		{
			textSys.gameObject.SetActive(false);
			m_Showing = false;
		}
	}

	private void SetAlpha(float alpha)
	{
		Color color = textSys.FontColor;
		color.a = alpha;
		textSys.FontColor = color;
	}
}
