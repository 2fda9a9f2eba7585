using System.Globalization;

using UnityEngine;

/// <summary>
/// Colours of the data files. A colour string is "R,G,B" with channels 0-255 (e.g.
/// "255,200,40"); game code keeps colours as Vector3 on that 0-255 scale.
/// </summary>
public class ColorUtils {

	/// <summary>
	/// "R,G,B" (0-255, spaces allowed, decimals read invariantly) to a 0-255 vector. Missing or
	/// unreadable channels are 0; a fourth value is ignored.
	/// </summary>
	public static Vector3 GetColorFromValue(string value) {
		float[] channels = new float[3];
		string[] parts = value.Split(',');
		for (int i = 0; i < parts.Length && i < 3; i++) {
			float channel;
			if (float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out channel)) {
				channels[i] = System.Math.Max(0f, System.Math.Min(channel, 255f));
			}
		}
		return new Vector3(channels[0], channels[1], channels[2]);
	}

	/// <summary>
	/// 0-255 vector to an opaque colour.
	/// </summary>
	public static Color GetColorFromValue(Vector3 rgb) {
		return new Color(rgb.x / 255f, rgb.y / 255f, rgb.z / 255f, 1f);
	}

	/// <summary>
	/// Colour of one game layer from its 0-255 value. Every layer uses the value as it is.
	/// </summary>
	public static Color GetGameColorFromValue(EGameColor layer, Vector3 rgb) {
		return GetColorFromValue(rgb);
	}
}
