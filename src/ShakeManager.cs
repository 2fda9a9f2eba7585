using UnityEngine;

/// <summary>
/// Run-lifecycle holder for shakes: switched on at run start and cleared when the run is torn
/// down. The camera shakes themselves live in CameraShake and the obstacle jitter in
/// ObstacleScript; no caller asks this manager for a shake of its own.
/// </summary>
public class ShakeManager : MonoBehaviour
{
	private bool m_Active;

	public void Activate()
	{
		m_Active = true;
	}

	public void Clear()
	{
		m_Active = false;
	}
}
