using UnityEngine;

/// <summary>
/// Stores background colors in a struct.
/// </summary>
public struct ColorPocket  {
	public Vector3 background;
	public Vector3 foreground;
	public Vector3 structure;
	public Vector3 effect;
	public Vector3 text1;
	public Vector3 text2;
}
