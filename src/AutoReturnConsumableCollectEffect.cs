using UnityEngine;

/// <summary>
/// Auto return consumable collect effect.
/// </summary>
public class AutoReturnConsumableCollectEffect : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem[] particles = null;

	/// <summary>
	/// Called once per frame.
	/// </summary>
	private void LateUpdate()
	{
		bool isAlive = false;

		for (int i = 0; i < particles.Length; ++i)
		{
			if (particles[i].IsAlive())
			{
				isAlive = true;
				break;
			}
		}

		if (isAlive == false)
		{
			for (int i = 0; i < particles.Length; ++i)
			{
				particles[i].Stop();
			}

			Game.PrefabParticles.ReturnConsumableCollect(gameObject);
		}
	}
}
