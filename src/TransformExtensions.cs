using UnityEngine;

/// <summary>
/// Placement of a transform at a ScreenPosition anchor (used by ScreenPlacement). Offsets are
/// measured inward from the anchored edges: positive moves right from a left edge, left from a
/// right edge, down from the top and up from the bottom; on a centred axis positive is right/up.
/// </summary>
public static class TransformExtensions {

	/// <summary>
	/// Places the transform at the anchor of the screen as seen by the camera, moved by a pixel
	/// offset and then by world units. The depth from the camera is kept.
	/// </summary>
	public static void ScreenPlacement(this Transform t, ScreenPosition position, Vector2 pixelOffset, Vector2 offsetByUnits, Camera cam) {
		Vector2 anchor = Anchor(position, new Vector2(0f, 0f), new Vector2(Screen.width, Screen.height));
		Vector2 dir = Inward(position);
		float depth = cam.WorldToScreenPoint(t.position).z;
		Vector3 world = cam.ScreenToWorldPoint(new Vector3(anchor.x + dir.x * pixelOffset.x, anchor.y + dir.y * pixelOffset.y, depth));
		world.x += offsetByUnits.x;
		world.y += offsetByUnits.y;
		t.position = world;
	}

	/// <summary>
	/// Places the transform at the anchor of the parent's world bounds, moved by the pixel offset
	/// (converted with the world size of one pixel) and by world units. The z position is kept.
	/// unitOffset is the caller's pixel offset already in world units, so it is not added again.
	/// </summary>
	public static void ScreenPlacement(this Transform t, GameObject parent, ScreenPosition position, Vector2 unitOffset, Vector2 pixelOffset, Vector2 offsetByUnits, Vector2 singlePixelSize, Camera cam) {
		Bounds b = BoundsUtils.GetBounds(parent);
		Vector2 anchor = Anchor(position, new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.max.y));
		Vector2 dir = Inward(position);
		Vector3 world = t.position;
		world.x = anchor.x + dir.x * pixelOffset.x * Mathf.Abs(singlePixelSize.x) + offsetByUnits.x;
		world.y = anchor.y + dir.y * pixelOffset.y * Mathf.Abs(singlePixelSize.y) + offsetByUnits.y;
		t.position = world;
	}

	private static Vector2 Anchor(ScreenPosition position, Vector2 min, Vector2 max) {
		Vector2 mid = (min + max) * 0.5f;
		switch (position) {
			case ScreenPosition.UpperLeft:		return new Vector2(min.x, max.y);
			case ScreenPosition.UpperMiddle:	return new Vector2(mid.x, max.y);
			case ScreenPosition.UpperRight:		return new Vector2(max.x, max.y);
			case ScreenPosition.Left:
			case ScreenPosition.MiddleLeft:		return new Vector2(min.x, mid.y);
			case ScreenPosition.Right:
			case ScreenPosition.MiddleRight:	return new Vector2(max.x, mid.y);
			case ScreenPosition.LowerLeft:		return new Vector2(min.x, min.y);
			case ScreenPosition.LowerMiddle:	return new Vector2(mid.x, min.y);
			case ScreenPosition.LowerRight:		return new Vector2(max.x, min.y);
			default:							return mid;
		}
	}

	private static Vector2 Inward(ScreenPosition position) {
		float x = 1f, y = 1f;
		switch (position) {
			case ScreenPosition.UpperRight:
			case ScreenPosition.Right:
			case ScreenPosition.MiddleRight:
			case ScreenPosition.LowerRight:
				x = -1f;
				break;
		}
		switch (position) {
			case ScreenPosition.UpperLeft:
			case ScreenPosition.UpperMiddle:
			case ScreenPosition.UpperRight:
				y = -1f;
				break;
		}
		return new Vector2(x, y);
	}
}
