/*
 * Each physics step, this casts a ray along an obstacle's forward axis, centred on the obstacle
 * and scaled by game speed, and resolves what it hits: another obstacle or the top drone. Start
 * finds the ObstacleScript on this object or its parent, and caches the Train cast and the
 * transform that FixedUpdate and CheckHit use. Depending on both obstacle types and the player's
 * shield, a hit marks obstacles as waiting to explode and auto-destroyed, or hides the drone with
 * explosion effects.
 */
using UnityEngine;

public class EnemyCollisionScript : MonoBehaviour
{
    #region Fields

    private ObstacleScript m_ObstacleScript = null;
    private Train m_Train = null;

    private Transform m_MyTransform = null;

    #endregion

    #region Init

    // Use this for initialization
    void Start()
    {
        m_ObstacleScript = gameObject.GetComponent<ObstacleScript>();
        if (m_ObstacleScript == null)
        {
            // Start needs an ObstacleScript on this object or on its parent.
            m_ObstacleScript = gameObject.transform.parent.GetComponent<ObstacleScript>();
        }
        
        if (m_ObstacleScript.ObstacleType == EObstacleType.Train)
        {
            // m_Train stays null for non-train obstacles and is used only in CheckHit's train
            // branch.
            m_Train = (Train)m_ObstacleScript;
        }

        m_MyTransform = gameObject.transform;
    }

    #endregion
    
    void FixedUpdate()
    {
        // Once marked to explode, the obstacle stops scanning, so it triggers no further hits.
        if (m_ObstacleScript.WaitingToExplode)
        {
            return;
        }

        float range = 12f;
        range *= Game.SpeedManager.SpeedPercentage;

        Vector3 forward = m_MyTransform.TransformDirection(Vector3.forward);
        // The origin is pulled back by half the range, so the ray runs from half behind to half
        // ahead. For example, at SpeedPercentage 0.5 the range is 6, and the ray runs from 3 units
        // behind to 3 units ahead.
        Vector3 origin = m_MyTransform.position - forward * (range/2f);

        RaycastHit hit;
        if (Physics.Raycast(origin, forward, out hit, range))
        {
            CheckHit(hit);
        }
    }

    void CheckHit(RaycastHit hit)
    {
        GameObject go = hit.transform.gameObject;

        // Skip inactive objects and hits on this obstacle itself.
        if (!go.activeSelf || go == gameObject)
        {
            return;
        }

        if (go.tag == LayerUtils.TAG_NAME_OBSTACLE)
        {
			ObstacleScript otherObstacle = go.GetComponent<ObstacleScript>();
			if (otherObstacle == null)
			{
				otherObstacle = go.transform.parent.GetComponent<ObstacleScript>();
			}

            if (otherObstacle)
			{
				if (otherObstacle == m_ObstacleScript || otherObstacle.WaitingToExplode)
				{
					return;
				}

				if (m_ObstacleScript.ObstacleType == EObstacleType.Train)
				{
					if (otherObstacle.ObstacleType == EObstacleType.Train)
					{
						Train otherTrain = (Train)otherObstacle;
                        // Trains with the same token pass through each other; trains with
                        // different tokens both explode.
                        if(m_Train.TrainToken != otherTrain.TrainToken)
						{
							m_Train.SetWaitingToExplode();
							m_Train.SetAutoDestroy(true);

							otherTrain.SetWaitingToExplode();
							otherTrain.SetAutoDestroy(true);
						}
					}
					else if (otherObstacle.ObstacleType == EObstacleType.Pillar || otherObstacle.ObstacleType == EObstacleType.RoadBlock)
					{
						m_Train.SetWaitingToExplode();
						m_Train.SetAutoDestroy(true);
					}
					else
                    {
						// A train destroys any other obstacle type and carries on unharmed.
						otherObstacle.SetAutoDestroy(true);
					}
				}
				else if (m_ObstacleScript.ObstacleType == EObstacleType.Chaser)
				{
					// The chaser and interceptor branches change no state; they only return.
					if (otherObstacle.ObstacleType == EObstacleType.Chaser)
					{
						return;
					}
				}
				else if (m_ObstacleScript.ObstacleType == EObstacleType.Interceptor)
				{
					if (otherObstacle.ObstacleType == EObstacleType.Chaser ||
					    otherObstacle.ObstacleType == EObstacleType.Interceptor)
					{
						return;
					}
				}
				else
				{
					if (otherObstacle.ObstacleType == EObstacleType.Pillar || otherObstacle.ObstacleType == EObstacleType.RoadBlock)
					{
						m_ObstacleScript.SetWaitingToExplode();
						m_ObstacleScript.SetAutoDestroy(true);
					}
					else
					{
                        // A train survives this hit and other types are destroyed; either way this
                        // obstacle explodes.
                        if (otherObstacle.ObstacleType != EObstacleType.Train)
                        {
                            otherObstacle.SetAutoDestroy(true);
                        }

						m_ObstacleScript.SetWaitingToExplode();
						m_ObstacleScript.SetAutoDestroy(true);
					}
				}
			}
        }
        else if (go.tag == LayerUtils.TAG_NAME_TOP_DRONE)
        {
            switch (m_ObstacleScript.ObstacleType)
            {
                //Cases for objects that can only hit a drone on your path
                //These cases don't hit if there on a different path
                case EObstacleType.Copter:
                {
                    // A copter only hits the drone when the player is on the copter's path.
                    if (Game.PlayerManager.Player.CurrentPath != m_ObstacleScript.ObjectPath)
                    {
                        return;
                    }

                    break;
                }
            }

			// With the shield up, only the obstacle explodes and the drone is untouched.
			if (Game.PlayerManager.Player != null && Game.PlayerManager.Player.ShieldActive) // Shield
			{
				m_ObstacleScript.SetWaitingToExplode();
				m_ObstacleScript.SetAutoDestroy(true);
			}
			else
			{
				Game.ParticleManager.PlayExplosionShip(go);
				Game.PlayerManager.TopDrone.Hidden();
				Game.SoundManager.PlayExplosionPlayer();

				// A train that hits the unshielded drone stays in play.
				if (m_ObstacleScript.ObstacleType != EObstacleType.Train)
				{
					m_ObstacleScript.SetWaitingToExplode();
					m_ObstacleScript.SetAutoDestroy(true);
				}
			}
        }
    }
}
