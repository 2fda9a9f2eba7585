/*
 * Each frame on Android devices, checks whether Escape was released.
 */
using UnityEngine;

public class MenuResponderKeys : MonoBehaviour {
	[SerializeField] MenuHub	menuHub;

	private void Update () {
		if (GameSettings.AndroidDevice) {
			if (Input.GetKeyUp(KeyCode.Escape)) {
			}
		}
	}
}
