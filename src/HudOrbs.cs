using UnityEngine;

/// <summary>
/// Shows the orbs counted in this run (PlayerManager.OrbsTotal) on the HUD from Activate on. Orbs
/// reach that total when HudOrbAdder's flights land.
/// </summary>
public class HudOrbs : MonoBehaviour
{
	[SerializeField]
	private tk2dTextMesh textOrbs;

	private int m_LastValue = -1;
	private bool m_Active;

	/// <summary>
	/// Called once per run.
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
		int value = (int)Game.PlayerManager.OrbsTotal;
		if (value == m_LastValue)
		{
			return;
		}

		m_LastValue = value;
		textOrbs.text = value.ToString();
		textOrbs.Commit();
	}
}
