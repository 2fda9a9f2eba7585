/*
 * The player's bullet. Both Fire overloads place it at the weapon's position plus an offset along
 * the weapon's up and forward, copy the weapon's rotation, set velocity, play effects for the
 * bullet type, and then enable collision through the base Fire. The targeted overload turns on
 * homing: each Update re-aims at the target and resets the velocity until the target is null or
 * inactive, after which the bullet flies straight.
 */
using UnityEngine;

public class PlayerBullet : BulletScript
{
    [SerializeField]
    private EBulletType type;

    private GameObject m_TargetObject;
    private Vector3 m_RotationGoal;
    private bool m_Homing;
    

    void Update()
    {
        if (m_Homing)
        {
            // The target is checked before use, so a destroyed or deactivated target ends homing
            // for good.
            if (m_TargetObject == null ||
                !m_TargetObject.activeSelf)
            {
                m_Homing = false;
            }
        }
        if (m_Homing)
        {
            // Facing the target and reapplying speed each frame makes the path bend toward a
            // moving target.
            m_RotationGoal = m_TargetObject.transform.position - m_MyTransform.position;

            m_MyTransform.rotation = Quaternion.LookRotation(m_RotationGoal);

            SetVelocity();
        }
    }

    public void Fire(Transform weapon, GameObject target, Vector3 bulletOffset, float speed)
    {
        m_TargetObject = target;
        m_BulletSpeed = speed;

        m_MyTransform.position = weapon.position;
        m_MyTransform.position += weapon.TransformDirection(Vector3.up) * bulletOffset.y;
        m_MyTransform.position += weapon.TransformDirection(Vector3.forward) * bulletOffset.z;
        m_MyTransform.rotation = weapon.rotation;

        SetVelocity();

        if (type == EBulletType.Plasma)
        {
            Vector3 effectPos = m_MyTransform.position;
            // The plasma effect sits a further full offset.z ahead of the bullet, which is 2 ×
            // offset.z along the weapon's forward; the untargeted overload uses 1.5 ×.
            effectPos += weapon.TransformDirection(Vector3.forward) * bulletOffset.z;
            Game.ParticleManager.AddPlasmaShootEffect(effectPos);

            Game.SoundManager.PlayWeaponShootPlasma();
        }
        else if (type == EBulletType.TopDrone)
        {
            Game.SoundManager.PlayBulletFire();
        }

        m_Homing = true;
        Fire();
    }

    public void Fire(Transform weapon, Vector3 bulletOffset, float speed)
    {
        m_BulletSpeed = speed;

        m_MyTransform.position = weapon.position;
        m_MyTransform.position += weapon.TransformDirection(Vector3.up) * bulletOffset.y;
        m_MyTransform.position += weapon.TransformDirection(Vector3.forward) * bulletOffset.z;
        m_MyTransform.rotation = weapon.rotation;

        SetVelocity();

        if (type == EBulletType.Plasma)
        {
            Vector3 effectPos = m_MyTransform.position;
            effectPos += weapon.TransformDirection(Vector3.forward) * (bulletOffset.z / 2f);
            Game.ParticleManager.AddPlasmaShootEffect(effectPos);

            Game.SoundManager.PlayWeaponShootPlasma();
        }
        else if (type == EBulletType.TopDrone)
        {
            Game.SoundManager.PlayBulletFire();
        }

        // Cleared so a pooled bullet last fired with a target does not keep homing.
        m_Homing = false;
        Fire();
    }
}
