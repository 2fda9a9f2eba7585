using UnityEngine;

/// <summary>
/// Auto return trail effect.
/// </summary>
public class AutoReturnTrailEffect : MonoBehaviour
{
	/// <summary>
	/// Called once per frame.
	/// </summary>
	private void LateUpdate()
	{
		// Returns the effect to the trail pool once its particles have died.
		if (particleSystem.IsAlive() == false)
		{
			particleSystem.Stop();
			Game.PrefabTouchEffects.ReturnTrailEffect(gameObject);
		}
	}
}
