/*
 * Deactivates rather than destroys the object once its particles have all died.
 */
using UnityEngine;

public class AutoDisableParticleSystem : MonoBehaviour
{
    void LateUpdate()
    {
        if (gameObject.activeSelf && !particleSystem.IsAlive())
        {
            gameObject.SetActive(false);
        }
    }
}
