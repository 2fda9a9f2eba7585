using UnityEngine;

/// <summary>
/// Text stripe colors. Invalid is 0, followed by Black and White.
/// </summary>
public enum ETextStripeColor
{
	Invalid,
	Black,
	White
}
