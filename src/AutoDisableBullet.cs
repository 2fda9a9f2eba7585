/*
 * Hides its object once the cached transform's position leaves an inclusive box: x at or beyond
 * ±500, y at or beyond ±1000, or z at or below -100 or at or above 1000.
 */
using UnityEngine;

public class AutoDisableBullet : MonoBehaviour {

	Transform m_MyTransform;
	
	// Use this for initialization
	void Start () {
		m_MyTransform = gameObject.transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (gameObject.activeSelf) {
			if (m_MyTransform.position.x >= 500.0f ||
				m_MyTransform.position.x <= -500.0f ||
				m_MyTransform.position.y >= 1000.0f ||
				m_MyTransform.position.y <= -1000.0f ||
				m_MyTransform.position.z >= 1000.0f ||
				m_MyTransform.position.z <= -100.0f) {
				gameObject.SetActive(false);
			}
		}
	}
}
