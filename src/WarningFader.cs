/*
 * Pulses the alpha of a model's materials or of a sliced sprite. Activate raises the alpha from
 * zero, then it falls back and the object deactivates itself. Init must run first to gather the
 * targets. Duration must be set before Activate, which splits it into a three-quarter fade-in and
 * a one-quarter fade-out.
 */
using System.Collections.Generic;
using UnityEngine;

public class WarningFader : MonoBehaviour 
{
	[SerializeField]
	private EFaderObjectType m_Type;
	private Vector3 m_AlphaStart;
	private Vector3 m_AlphaGoal;
	private float m_Timer;
	private float m_Duration;
	private float m_FadeInTime;
	private float m_FadeOutTime;
	private bool m_Increase;
	private List<Material> m_Materials;
	private tk2dSlicedSprite m_Sprite;

	#region Setting Properties

	public float Duration
	{
		set { m_Duration = value; }
	}

	#endregion

	#region MonoBehaviour Callbacks

	public void Init()
	{
		m_AlphaStart = Vector3.zero;
		m_AlphaGoal = Vector3.zero;
		if (m_Type == EFaderObjectType.Model)
		{
			m_Materials = new List<Material>();
			List<Material> sourceMaterials = MaterialUtils.GetMaterials(gameObject);
			for (int i = 0; i < sourceMaterials.Count; i++)
			{
				m_Materials.Add(sourceMaterials[i]);
			}
		}
		else if (m_Type == EFaderObjectType.Image)
		{
			m_Sprite = gameObject.GetComponent<tk2dSlicedSprite>();
		}
		Deactivate();
	}

	private void Update()
	{
		if (Game.Paused)
		{
			return;
		}
		UpdateAlpha();
	}

	#endregion
	
	#region Private Functions

	public void Activate()
	{
		m_AlphaStart.x = 0f;
		if (m_Type == EFaderObjectType.Model)
		{
			m_AlphaGoal.x = 125f / 255f;
		}
		else if (m_Type == EFaderObjectType.Image)
		{
			m_AlphaGoal.x = 200f / 255f;
		}
		m_Timer = 0f;
		// A Duration of 2 gives a 0.5 s fade-out and a 1.5 s fade-in.
		m_FadeOutTime = m_Duration / 4f;
		m_FadeInTime = m_Duration - m_FadeOutTime;
		m_Increase = true;
		// Applies the zero start alpha before the object becomes visible.
		UpdateAlpha(false);
		gameObject.SetActive(true);
	}
	
	private void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public void FadeOut()
	{
		if (m_Increase)
		{
			// Maps progress into the shorter fade-out so alpha continues from the same level: 0.75
			// s into a 1.5 s fade-in is ratio 0.5, which becomes 0.25 s into a 0.5 s fade-out.
			float currentRatio = m_Timer / m_FadeInTime;
			m_Timer = m_FadeOutTime * currentRatio;
			m_Increase = false;
		}
	}
	
	private void UpdateAlpha()
	{
		UpdateAlpha(true);
	}
	
	private void UpdateAlpha(bool advance)
	{
		if (advance)
		{
			if (m_Increase)
			{
				m_Timer += Time.deltaTime;
				if (m_Timer >= m_FadeInTime)
				{
					// Setting the timer to the full fade-out length keeps alpha at its peak as the
					// countdown begins.
					m_Timer = m_FadeOutTime;
					m_Increase = false;
				}
			}
			else
			{
				// Only the fade-out is scaled by game speed; the fade-in uses plain frame time.
				float speedFactor = Game.SpeedManager.SpeedPercentage;
				m_Timer -= Time.deltaTime * speedFactor;
				if (m_Timer <= 0f)
				{
					m_Timer = 0f;
				}
			}
		}

		float duration = m_FadeInTime;
		if (!m_Increase)
		{
			duration = m_FadeOutTime;
		}
		// Only x of these vectors is used, and the ratio compares the timer with the length of the
		// current phase.
		Vector3 newAlpha = Vector3.Lerp(m_AlphaStart, m_AlphaGoal, m_Timer / duration);
		if (m_Type == EFaderObjectType.Model)
		{
			for (int i = 0; i < m_Materials.Count; i++)
			{
				Color color = m_Materials[i].color;
				color.a = newAlpha.x;
				m_Materials[i].color = color;
			}
		}
		else if (m_Type == EFaderObjectType.Image)
		{
			Color color = m_Sprite.color;
			color.a = newAlpha.x;
			m_Sprite.color = color;
		}

		if (!m_Increase && m_Timer == 0f)
		{
			Deactivate();
		}
	}

	#endregion
}
