using UnityEngine;

/// <summary>
/// Auto return orb collect effect.
/// </summary>
public class AutoReturnOrbCollectEffect : MonoBehaviour
{
	/// <summary>
	/// Called once per frame.
	/// </summary>
	private void LateUpdate()
	{
		// Returns the effect to the orb pool once its particles have died.
		if (particleSystem.IsAlive() == false)
		{
			particleSystem.Stop();
			Game.PrefabParticles.ReturnOrbCollect(gameObject);
		}
	}
}
