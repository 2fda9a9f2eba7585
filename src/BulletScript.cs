/*
 * Base bullet behaviour: caches its transform and its BulletCollisionScript, starts inactive, and
 * moves through the rigidbody along the transform's forward at m_BulletSpeed. Init must run before
 * FreeShooting, Fire or the velocity methods, which use the cached fields; ParentObject looks up
 * the collision script itself if needed.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{
    private BulletCollisionScript m_CollisionScript;
    protected Transform m_MyTransform;
    protected float m_BulletSpeed;

    public bool FreeShooting
    {
        set
        {
            // Unlike ParentObject, there is no lookup here, so Init or ParentObject must have run
            // first.
            m_CollisionScript.FreeShooting = value;
        }
    }

    public GameObject ParentObject
    {
        set
        {
            if (m_CollisionScript == null)
            {
                m_CollisionScript = gameObject.GetComponent<BulletCollisionScript>();
            }
            m_CollisionScript.ParentObject = value;
        }
    }

    public Transform MyTransform
    {
        get
        {
            return m_MyTransform;
        }
    }

    public void Init()
    {
        m_MyTransform = gameObject.transform;
        if (m_CollisionScript == null)
        {
            m_CollisionScript = gameObject.GetComponent<BulletCollisionScript>();
        }

        m_CollisionScript.Init();
        // Bullets start disabled; the caller activates them when firing.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only turns on collision handling; subclasses set position and velocity before calling it.
    /// </summary>
    public void Fire()
    {
        m_CollisionScript.enabled = true;
    }

    /// <summary>
    /// Angular velocity is cleared so the rigidbody moves only straight along the current forward
    /// direction.
    /// </summary>
    public void SetVelocity()
    {
        m_MyTransform.rigidbody.angularVelocity = Vector3.zero;
        m_MyTransform.rigidbody.velocity = m_MyTransform.forward * m_BulletSpeed;
    }

    public void FreezeBullet()
    {
        m_MyTransform.rigidbody.angularVelocity = Vector3.zero;
        m_MyTransform.rigidbody.velocity = Vector3.zero;
    }
}
