/*
 * Shows a magnet effect's spheres one at a time. After Activate(true), Update turns on the next
 * inactive sphere every sphereWaitTime seconds until the last array slot is switched on.
 * Activate(false) marks the effect active without starting spheres. Deactivate hides all spheres
 * and stops the sequence.
 */
using UnityEngine;

public class MagnetEffect : MonoBehaviour
{
    [SerializeField]
    private SpriteScale[] spheres;
    [SerializeField]
    private float sphereWaitTime;

    private float m_WaitTimer;
    private bool m_Active;
    private bool m_ActivateSpheres;

    void Start()
    {
        for (int i = 0; i < spheres.Length; i++)
        {
            spheres[i].gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (m_Active && m_ActivateSpheres)
        {
            m_WaitTimer -= Time.deltaTime;
            if (m_WaitTimer <= 0f)
            {
                m_WaitTimer = sphereWaitTime;
                for (int i = 0; i < spheres.Length; i++)
                {
                    if (!spheres[i].gameObject.activeSelf)
                    {
                        spheres[i].gameObject.SetActive(true);
                        spheres[i].Activate();
                        // The sequence stops once the final slot is switched on; if no sphere is
                        // inactive, the loop finds nothing and the timer keeps cycling.
                        if (i == spheres.Length - 1)
                        {
                            m_ActivateSpheres = false;
                        }
                        break;
                    }
                }
            }
        }
    }

    public void Activate(bool effect)
    {
        // A zero wait makes the first sphere appear on the next update.
        m_WaitTimer = 0f;
        m_Active = true;
        if (effect)
        {
            m_ActivateSpheres = true;
        }
    }

    public void Deactivate()
    {
        for (int i = 0; i < spheres.Length; i++)
        {
            if (spheres[i] != null && spheres[i].gameObject != null)
            {
                spheres[i].Deactivate();
                spheres[i].gameObject.SetActive(false);
            }
        }
        m_Active = false;
        m_ActivateSpheres = false;
    }
}
