using System.Collections.Generic;

/// <summary>
/// One level of a ship slot or weapon, as ShipUpgradeData parses it. SlotType is Max for weapon
/// entries and WeaponType is Max for slot entries.
/// </summary>
public class ShipUpgrade
{
	public EShipSlot SlotType = EShipSlot.Max;
	public EWeaponType WeaponType = EWeaponType.Max;
	public string EffectText = string.Empty;
	public int Level;
	public string Name = string.Empty;
	public string Description = string.Empty;
	public int Price;

	public float EffectTime;
	public float EffectValue;
	public float Damage;
	public float HeatPoints;
	public float OverheatPauseTime;
	public float OverheatCoolDownTime;
	// -1 when the data does not set it.
	public float NormalCoolDownSpeed = -1;
	public float RotationTime;
	public float ShootTime;
	public float OverDriveTime;
	public float BulletSpeed;
	public int Bullets;

	private float m_FireRate;
	private List<EObstacleType> m_Targets;

	/// <summary>Shots per second, shown as rounds per second.</summary>
	public float FireRate { get { return m_FireRate; } }

	public void AddTarget(EObstacleType target)
	{
		if(m_Targets == null)
			m_Targets = new List<EObstacleType>();
		if(!m_Targets.Contains(target))
			m_Targets.Add(target);
	}

	/// <summary>
	/// The targets given in the data, or null when none were given.
	/// </summary>
	public List<EObstacleType> GetTargets()
	{
		return m_Targets;
	}

	public float GetEffectTime()
	{
		return EffectTime;
	}

	/// <summary>
	/// Effect value as a whole number (boost and shield distances, multiplier), rounded.
	/// </summary>
	public int GetEffectValue()
	{
		return (int)System.Math.Round(EffectValue, System.MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// Damage per hit in units of enemy health: the parsed value, never negative.
	/// </summary>
	public void SetDamage()
	{
		if(Damage < 0)
			Damage = 0;
	}

	/// <summary>
	/// Shots per ShootTime: one for the guns, Bullets for the drone's burst (WeaponTopDrone spreads
	/// a burst of Bullets over ShootTime). 0 when ShootTime is not set.
	/// </summary>
	public void SetFireRate()
	{
		float shots = Bullets > 0 ? Bullets : 1;
		m_FireRate = ShootTime > 0 ? (float)System.Math.Round(shots / ShootTime, 1) : 0;
	}

	/// <summary>
	/// Heat per shot as a fraction of the heat bar. The parsed value is used as it is: negative
	/// values are allowed (WeaponScript clamps the heat at empty) and how the original derived it
	/// is not known.
	/// </summary>
	public void SetHeatPoints()
	{
	}
}
