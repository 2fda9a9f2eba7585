/*
 * Destroys the object once its particle system has no live particles.
 */
using UnityEngine;

public class AutoDestructParticleSystem : MonoBehaviour
{
    void LateUpdate()
    {
        if(!particleSystem.IsAlive())
        {
            Destroy(gameObject);
        }
    }
}
