using UnityEngine;

/// <summary>
/// World bounds of objects and their projection to the screen.
/// </summary>
public class BoundsUtils {

	/// <summary>
	/// World bounds of the object and its active children, from their renderers. An object
	/// without any renderer gives a zero-size box at its position.
	/// </summary>
	public static Bounds GetBounds(GameObject go) {
		Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
		bool found = false;
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++) {
			if (!found) {
				bounds = renderers[i].bounds;
				found = true;
			}
			else {
				bounds.Encapsulate(renderers[i].bounds);
			}
		}
		return bounds;
	}

	/// <summary>
	/// Pixel rectangle covered on screen by the eight corners of the bounds as seen by the camera.
	/// </summary>
	public static Rect BoundsToScreenRect(Bounds bounds, Camera cam) {
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
		for (int i = 0; i < 8; i++) {
			Vector3 corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
			Vector3 p = cam.WorldToScreenPoint(corner);
			xMin = Mathf.Min(xMin, p.x);
			yMin = Mathf.Min(yMin, p.y);
			xMax = Mathf.Max(xMax, p.x);
			yMax = Mathf.Max(yMax, p.y);
		}
		return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
	}
}
