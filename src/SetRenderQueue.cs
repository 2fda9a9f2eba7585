using UnityEngine;


// A script intended to allocate the renderqueue for a material.
// Each entry sets the renderqueue of the material at the same index.


[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
	[SerializeField] protected int[] m_queues = new int[]{3000};
	
	protected void Awake()
	{
		Material[] mats = renderer.materials;
		// Stops at the shorter array; materials beyond the queue list keep their queue. Accessing
		// renderer.materials creates per-renderer material instances.
		for(int i = 0; i < mats.Length && i < m_queues.Length; ++i) {
			mats[i].renderQueue = m_queues[i];
		}
	}
}
