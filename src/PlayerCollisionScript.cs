/*
 * Checks every physics step whether the player ship has been hit, in two ways. A sphere cast
 * around the player catches obstacles. A depth-window test catches active back trains on the
 * player's own path. Every hit goes through PlayerScript.SetDestroyed. A true result disables this
 * component, which stops all further checks. A false result leaves the player alive and marks the
 * obstacle to explode and remove itself instead.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Handles the collisions of the spaceship for death.
/// </summary>
public class PlayerCollisionScript : MonoBehaviour
{
	/// <summary>
	/// This is the half-width of the z window for back trains. Example: with margin 5 and a train
	/// at z 100, a player anywhere from z 95 to z 105 counts as hit.
	/// </summary>
	[SerializeField]
	private float backTrainMargin;

    private Transform m_MyTransform;
    private PlayerScript m_PlayerScript;

	//======================================================================================================
	// MONOBEHAVIOUR METHODS
	//======================================================================================================

	/// <summary>
	/// Cache variables.
	/// </summary>
	private void Start()
	{
		m_MyTransform = gameObject.transform;
		m_PlayerScript = gameObject.GetComponent<PlayerScript>();
	}

	/// <summary>
	/// Front checks the player to see if there is an object coming.
	/// Back checks oncoming objects with a static collision check.
	/// </summary>
	private void FixedUpdate()
	{
		// The cast length grows with speed. Example: at a speed percentage of 0.5, the length is
		// 10 × 0.5 × 2 = 10.
		float dist = 10f * Game.SpeedManager.SpeedPercentage;
		dist *= 2f; // make up for Time.fixedDeltaTime

		//------------------------------------------------
        // SPHERE CAST
        //------------------------------------------------
        Vector3 direction = m_MyTransform.InverseTransformDirection(Vector3.forward);
		// The origin moves back half the cast length along world back, so the sweep starts behind
		// the player rather than at its position.
		Vector3 origin = m_MyTransform.position + (Vector3.back * (dist / 2));
		float radius = 3.5f;
		RaycastHit hitInfo;

		if (Physics.SphereCast(origin, radius, direction, out hitInfo, dist))
		{
			CheckHit(hitInfo);
		}

		//------------------------------------------------
		// STATIC OBJECT CHECK
		//------------------------------------------------
		if(enabled)
		{
			float playerPos = m_MyTransform.position.z;
			List<Train> backTrains = Game.EnemyManager.ActiveBackTrains;
            for(int i=0; i < backTrains.Count; i++)
            {
                // Trains on other paths are ignored, so only a train sharing the player's path can
                // hit.
                if(m_PlayerScript.CurrentPath != backTrains[i].ObjectPath)
                    continue;

                float backTrainPos = backTrains[i].MyTransform.position.z;
                if(playerPos <= backTrainPos + backTrainMargin && playerPos >= backTrainPos - backTrainMargin)
				{
					if(m_PlayerScript.SetDestroyed(backTrains[i].ObstacleType.ToString()))
					{
						enabled = false;
					}
					else
					{
						backTrains[i].SetWaitingToExplode();
						backTrains[i].SetAutoDestroy(true);
					}
					// At most one back train is handled per step, even if several are inside the
					// window.
					break;
				}
			}
		}
	}

	//======================================================================================================
	// PRIVATE METHODS
	//======================================================================================================

	private void CheckHit(RaycastHit hit)
	{
		GameObject hitObject = hit.transform.gameObject;

        // Inactive objects are skipped, which covers obstacles the cast still reports after they
        // were switched off.
        if(!hitObject.activeSelf)
            return;

        if(hitObject.tag == LayerUtils.TAG_NAME_OBSTACLE)
        {
            ObstacleScript obstacleScript = hitObject.GetComponent<ObstacleScript>();
            // The parent is the fallback for colliders that sit on a child of the obstacle object.
            if(obstacleScript == null)
                obstacleScript = hitObject.transform.parent.GetComponent<ObstacleScript>();

            if(obstacleScript && !obstacleScript.WaitingToExplode)
            {
                EObstacleType obstacleType = obstacleScript.ObstacleType;
       			switch(obstacleType)
       			{
       			 	// Cars and trains hit only when they share the player's path; all other
       			 	// obstacle types hit whatever their path.
       			 	case EObstacleType.Car:
       			 	case EObstacleType.Train:
       			 		if(m_PlayerScript.CurrentPath != obstacleScript.ObjectPath)
       			 			return;
       			 		break;
       			}

                if(obstacleScript.ObstacleType == EObstacleType.Chaser)
                {
                    // The cast relies on any obstacle reporting the Chaser type being a Chaser
                    // instance; otherwise it throws.
                    Chaser chaser = (Chaser)obstacleScript;
                    if(!chaser.ValidTargetHit)
                        return;
                }

                if(m_PlayerScript.SetDestroyed(obstacleScript.ObstacleType.ToString()))
                {
                    enabled = false;

                    // After a fatal hit, only these four types remove themselves; trains and other
                    // types are left in place.
                    switch(obstacleType)
                    {
        			 	case EObstacleType.Car:
                        case EObstacleType.Copter:
                        case EObstacleType.Interceptor:
                        case EObstacleType.Chaser:
                            obstacleScript.SetAutoDestroy(true);
        				    break;
                    }
                }
                else
                {
					// When the player survives, the hit counts as a kill, earns a reward, and the
					// obstacle is set to explode and remove itself.
					Game.MissionManager.EnemyKilled(obstacleScript);
                    obstacleScript.GiveReward = true;
                    obstacleScript.SetWaitingToExplode();
                    obstacleScript.SetAutoDestroy(true);
                }
            }
        }
	}
}
