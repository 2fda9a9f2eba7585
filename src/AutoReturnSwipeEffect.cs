using UnityEngine;

/// <summary>
/// Auto return swipe effect.
/// </summary>
public class AutoReturnSwipeEffect : MonoBehaviour
{
	/// <summary>
	/// Called once per frame.
	/// </summary>
	private void LateUpdate()
	{
		// Returns the effect to the swipe pool once its particles have died.
		if (particleSystem.IsAlive() == false)
		{
			particleSystem.Stop();
			Game.PrefabTouchEffects.ReturnSwipeEffect(gameObject);
		}
	}
}
