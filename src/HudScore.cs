using UnityEngine;

/// <summary>
/// Shows the run's score (ScoreManager.BaseScore) on the HUD from Activate on.
/// </summary>
public class HudScore : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh textScore;

	private int m_LastValue = -1;
	private bool m_Active;

	/// <summary>
	/// Called once per run; the counter restarts from the current score (0 after
	/// ScoreManager.Activate).
	/// </summary>
	public void Activate()
	{
		m_Active = true;
		m_LastValue = -1;
		UpdateValue();
	}

	private void Update()
	{
		if (m_Active && Game.Instance != null)
		{
			UpdateValue();
		}
	}

	private void UpdateValue()
	{
		int value = (int)Game.ScoreManager.BaseScore;
		if (value == m_LastValue)
		{
			return;
		}

		m_LastValue = value;
		textScore.text = value.ToString();
		textScore.Commit();
	}
}
