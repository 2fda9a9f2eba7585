using System;

/// <summary>
/// Angles between points, in degrees.
/// </summary>
public class AngleUtils {

	/// <summary>
	/// Direction of the vector (dx, dy) in degrees in -180..180: 0 = right, 90 = up, -90 = down.
	/// A zero vector has no direction and gives NaN, which matches no swipe range.
	/// </summary>
	public static float AngleBetweenPoints(float dx, float dy) {
		if (dx == 0f && dy == 0f) {
			return float.NaN;
		}
		return (float)(Math.Atan2(dy, dx) * 180.0 / Math.PI);
	}
}
