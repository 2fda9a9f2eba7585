/*
 * Weapon that drives a LaserBeam component on the same object. SetData hands the beam this weapon
 * and the upgrade, FireTarget starts it and Stop ends it. Each frame the projectile object is
 * shown only while a player exists and the beam is in its Shoot state. Entering Targeting plays a
 * laser charge sound for this slot and keeps its index for StopChargeSound.
 */
using UnityEngine;

public class WeaponBeam : WeaponScript {
    
    //-------------------------------------------------------------------------
    // Vars
    //-------------------------------------------------------------------------
	private LaserBeam m_BeamScript;
	
	//-------------------------------------------------------------------------
	// Event functions
	//-------------------------------------------------------------------------
	protected override void Start() {
        base.Start();
        
        // The component is fetched lazily both here and in SetData, so whichever runs first finds
        // it.
        if (!m_BeamScript)
            m_BeamScript = GetComponent<LaserBeam>();
	}
	
	protected override bool Update() {
        if (!base.Update())
            return false;
		
		// The projectile is hidden whenever there is no player, whatever the beam's state.
		if (m_ProjectileObject) {
			if (Game.PlayerManager.Player) {
				if(m_BeamScript.State == LaserBeam.EState.Shoot)
					m_ProjectileObject.SetActive(true);
				else
					m_ProjectileObject.SetActive(false);
			}
			else {
				m_ProjectileObject.SetActive(false);
			}
		}
        
        return true;
	}	

	//-------------------------------------------------------------------------
	// WeaponScript overrides
	//-------------------------------------------------------------------------
	public override void SetData(Transform shipTransform) {
		base.SetData(shipTransform);
		
		if (!m_BeamScript)
            m_BeamScript = GetComponent<LaserBeam>();
			
		m_BeamScript.SetData(this, m_Upgrade);
	}

	protected override void SwitchWeaponState(EWeaponState state) {
		base.SwitchWeaponState(state);
		
		switch (m_WeaponState) {
			case EWeaponState.Targeting:
				m_ChargeSoundIndex = Game.SoundManager.PlayPlayerLaserCharge(m_Slot);
				break;
		}
	}

	protected override void FireTarget() {
        base.FireTarget();        
		m_BeamScript.StartFire();
	}	

	public override void Stop() {
		base.Stop();		
		m_BeamScript.StopFire();
	}
	
	protected override void StopChargeSound()
	{
        Game.SoundManager.StopPlayerLaserCharge(m_ChargeSoundIndex);
    }

}
