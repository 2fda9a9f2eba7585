/*
 * Debug touch view that keeps a particle effect on each finger, drawing from ten pre-made
 * instances. A parallel array maps each slot to a finger id, with -1 marking a free slot. When a
 * touch begins, it raycasts up to 100 units from the main camera and logs any hit on an object
 * tagged TouchObject. It then claims a slot, places the effect 5 units in front of the camera and
 * plays it. Moves keep the effect under the finger, and an end or cancel stops the effect and
 * frees the slot.
 */
#pragma warning disable 219
using UnityEngine;

public class TouchTest : MonoBehaviour
{
    public GameObject particlePrefab;

    private GameObject[] touchParticles;
    /// <summary>
    /// Finger id held by each slot in touchParticles; -1 means the slot is free.
    /// </summary>
    private int[] touchParticleFingerId;

    void Start()
    {
        touchParticles = new GameObject[10];
        touchParticleFingerId = new int[10];

        for (int i = 0; i < 10; ++i)
        {
            // Every instance is made up front at the origin and stopped, ready to be claimed by a
            // finger.
            touchParticles[i] = (GameObject)Instantiate(particlePrefab, new Vector3(0, 0, 0), Quaternion.identity);
            ParticleSystem ps = touchParticles[i].GetComponentInChildren<ParticleSystem>();
            ps.Stop();
            touchParticleFingerId[i] = -1;
        }
    }

    /// <summary>
    /// Claims the first free slot for the finger; if all ten are taken, the loop ends after index
    /// 10 without claiming one.
    /// </summary>
    void AttachParticleSystem(int fingerId)
    {
        bool found = false;
        int index = 0;

        while (!found)
        {
            if (touchParticleFingerId[index] == -1)
            {
                found = true;
                touchParticleFingerId[index] = fingerId;
            }
            else
            {
                index++;

                if (index >= 10)
                {
                    found = true;
                }
            }
        }
    }

    /// <summary>
    /// Returns the last slot holding this finger id, or -1 when none does.
    /// </summary>
    int GetParticleSystem(int fingerId)
    {
        int index = -1;

        for (int i = 0; i < 10; ++i)
        {
            if (touchParticleFingerId[i] == fingerId)
            {
                index = i;
            }
        }

        return index;
    }

    /// <summary>
    /// Frees every slot holding the id, so a finger that somehow claimed two slots leaves none
    /// behind.
    /// </summary>
    void FreeParticleSystem(int fingerId)
    {
        for (int i = 0; i < 10; ++i)
        {
            if (touchParticleFingerId[i] == fingerId)
            {
                touchParticleFingerId[i] = -1;
            }
        }
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; ++i)
            {
                if (Input.touches[i].phase == TouchPhase.Began)
                {
                    Ray ray = Camera.main.ScreenPointToRay(
                        new Vector3(Input.touches[i].position.x, Input.touches[i].position.y, 0.0f));

                    RaycastHit hit = new RaycastHit();
                    if (Physics.Raycast(ray, out hit, 100.0f))
                    {
                        if (hit.transform.tag == "TouchObject")
                        {
                            Debug.Log("Found touchobject");
                        }
                    }

                    AttachParticleSystem(Input.touches[i].fingerId);

                    // The z of 5 is the distance in front of the main camera at which the effect
                    // is placed.
                    touchParticles[GetParticleSystem(Input.touches[i].fingerId)].transform.position =
                        Camera.main.ScreenToWorldPoint(
                            new Vector3(Input.touches[i].position.x, Input.touches[i].position.y, 5f));

                    ParticleSystem ps = touchParticles[GetParticleSystem(Input.touches[i].fingerId)].GetComponentInChildren<ParticleSystem>();
                    ps.Play();
                }
                else if (Input.touches[i].phase == TouchPhase.Moved)
                {
                    touchParticles[GetParticleSystem(Input.touches[i].fingerId)].transform.position =
                        Camera.main.ScreenToWorldPoint(
                            new Vector3(Input.touches[i].position.x, Input.touches[i].position.y, 5f));
                }
                else if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
                {
                    touchParticles[GetParticleSystem(Input.touches[i].fingerId)].transform.position =
                        Camera.main.ScreenToWorldPoint(
                            new Vector3(Input.touches[i].position.x, Input.touches[i].position.y, 5f));

                    ParticleSystem ps = touchParticles[GetParticleSystem(Input.touches[i].fingerId)].GetComponentInChildren<ParticleSystem>();
                    ps.Stop();
                    // Freed after stopping, so the slot can be claimed by the next finger that
                    // touches down.
                    FreeParticleSystem(Input.touches[i].fingerId);
                }
            }
        }
    }
}
