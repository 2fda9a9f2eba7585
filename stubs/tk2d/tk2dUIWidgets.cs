// Stands in for 2D Toolkit's UI widgets (scrollable area, scrollbar, text input, tween and sound items) and its UI clock tk2dUITime: they keep their values; the text input shows its text in its label, or its empty text while it has none.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;
	public float Value;
}

public class tk2dUIScrollbar : MonoBehaviour
{
	public float Value;
}

public class tk2dUITextInput : MonoBehaviour
{
	// The label that shows the text, and the one shown instead while there is none.
	public tk2dTextMesh inputLabel;
	public tk2dTextMesh emptyDisplayLabel;
	private string m_Text = string.Empty;

	public string Text
	{
		get { return m_Text; }
		set
		{
			m_Text = value;
			if (inputLabel != null) { inputLabel.text = value; inputLabel.gameObject.SetActive(value.Length > 0); }
			if (emptyDisplayLabel != null) emptyDisplayLabel.gameObject.SetActive(value.Length == 0);
		}
	}
}

public class tk2dUITweenItem : MonoBehaviour
{
	// Resets the press animation in the library; nothing is animated here.
	public void OnEnable()
	{
	}
}

public class tk2dUISoundItem : MonoBehaviour
{
	// Re-arms the button sounds in the library; no sound is played here.
	public void OnEnable()
	{
	}
}

public static class tk2dUITime
{
	// Unscaled frame time; while the game is paused (timeScale near 0) the real frame time, at most 2/30 s.
	public static float deltaTime
	{
		get { return Time.timeScale < 0.001f ? Mathf.Min(EngineHost.FrameTime, 2f / 30f) : Time.deltaTime / Time.timeScale; }
	}
}
