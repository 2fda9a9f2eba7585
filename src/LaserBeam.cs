/*
 * Runs one timed laser shot for a WeaponBeam parent. StartFire sets the timer from the module's
 * ShootTime and plays the shot sound. While shooting, Update damages the parent's current target
 * once, then returns to Idle when the timer runs out or the player is gone. SetData must be called
 * before firing.
 */
using UnityEngine;

public class LaserBeam : MonoBehaviour
{
    public enum EState
    {
        Idle,
        Shoot
    }

    private EState m_State;
    private WeaponBeam m_ParentScript;
    private float m_ShootTime;
    private float m_ShootTimer;
    private float m_Damage;
    /// <summary>
    /// Set after the first damage check of a shot, so each shot damages at most once; reset on
    /// entering Shoot.
    /// </summary>
    private bool m_Hit;

    public EState State { get { return m_State; } }

    void Start()
    {
        SwitchState(EState.Idle);
    }

    void Update()
    {
        if (m_State == EState.Idle)
            return;

        // Losing the player ends the shot before any damage is applied.
        if (Game.PlayerManager.Player == null)
        {
            StopFire();
            return;
        }

        if (m_State == EState.Shoot)
        {
            UpdateBeam();
            m_ShootTimer -= Time.deltaTime;
            if (m_ShootTimer <= 0f)
            {
                StopFire();
            }
        }
    }

    public bool IsIdle()
    {
        return (m_State == EState.Idle);
    }

    /*
     * initial data for the beam
     */
    public void SetData(WeaponBeam parentScript, ShipUpgrade module)
    {
        m_ParentScript = parentScript;
        m_ShootTime = module.ShootTime;
        m_Damage = module.Damage;
    }

    /*
     * beam fire control
     */
    public void StartFire()
    {
        SwitchState(EState.Shoot);
    }

    public void StopFire()
    {
        SwitchState(EState.Idle);
    }

    private void SwitchState(EState state)
    {
        switch(state)
        {
            case EState.Shoot:
                m_Hit = false;
                // Entering Shoot again restarts the countdown and allows another hit, even in the
                // middle of a shot.
                m_ShootTimer = m_ShootTime;

                //sound
                Game.SoundManager.PlayWeaponShootLaser();
                break;
        }
        m_State = state;
    }

    private void UpdateBeam()
    {
        //Check for damage but only once
        if (!m_Hit)
        {
            UpdateTargetDamage();
            m_Hit = true;
        }
    }

    private void UpdateTargetDamage()
    {
        ObstacleScript obstacleScript = m_ParentScript.TargetScript;
        if (obstacleScript != null && obstacleScript.enabled)
        {
            // The explosion and mission credit happen only when AddDamage returns true and the
            // target is not a pickup.
            if (obstacleScript.AddDamage(m_Damage, true) && obstacleScript.ObstacleType != EObstacleType.Pickup)
            {
                //effect
                GameObject obstacle = m_ParentScript.TargetObject;
                Vector3 pos = obstacle.transform.position;
                Game.ParticleManager.PlayLaserHitExplosion(pos);

                //mission
                Game.MissionManager.EnemyKilled(obstacleScript);
            }
        }
    }
}
