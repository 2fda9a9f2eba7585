using UnityEngine;

/// <summary>
/// Overcharge meter from 0 to 1, filled by the overdrive value of each kill. When full the
/// overcharge runs for the weapon's OverDriveTime (activeTime when the data gives none) while the
/// meter drains, then it empties and starts over.
/// </summary>
public class HudOverCharge : MonoBehaviour
{
	[SerializeField]
	private tk2dClippedSprite meter;

	[SerializeField]
	private float activeTime = 10f;

	private float m_Value;
	private float m_ActiveTime;
	private float m_ActiveTimer;
	private bool m_Active;

	public bool Active
	{
		get { return m_Active; }
	}

	private void Update()
	{
		if (!m_Active || Game.Instance == null || Game.Paused)
		{
			return;
		}

		m_ActiveTimer -= Time.deltaTime;
		if (m_ActiveTimer <= 0f)
		{
			Disable();
			if (Tuner.EnableOverChargeMode)
			{
				Game.SoundManager.ResumeLevelMusic(true);
			}
			return;
		}

		m_Value = m_ActiveTimer / m_ActiveTime;
		UpdateMeter();
	}

	/// <summary>
	/// Empties the meter and ends any overcharge at once (death, run start).
	/// </summary>
	public void Disable()
	{
		m_Value = 0f;
		m_ActiveTimer = 0f;
		m_Active = false;
		UpdateMeter();
	}

	public void Increase(float value)
	{
		if (m_Active)
		{
			return;
		}

		m_Value = Mathf.Min(m_Value + value, 1f);
		if (m_Value >= 1f)
		{
			m_Active = true;
			m_ActiveTime = GetActiveTime();
			m_ActiveTimer = m_ActiveTime;
			if (Tuner.EnableOverChargeMode && SaveManager.Music)
			{
				Game.SoundManager.PlayMusicOverdrive();
			}
		}
		UpdateMeter();
	}

	private float GetActiveTime()
	{
		ShipHull ship = SaveManager.PlayerShip;
		if (ship != null)
		{
			ShipUpgrade upgrade = ShipUpgradeData.GetUpgradeItem(ship.WeaponType, ship.GetWeaponLevel(ship.WeaponType));
			if (upgrade != null && upgrade.OverDriveTime > 0f)
			{
				return upgrade.OverDriveTime;
			}
		}
		return activeTime;
	}

	private void UpdateMeter()
	{
		// Clip width follows the fill, as the overheat gauges do with their height.
		Rect rect = meter.ClipRect;
		rect.width = m_Value;
		meter.ClipRect = rect;
	}
}
