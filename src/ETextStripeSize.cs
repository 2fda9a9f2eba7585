using UnityEngine;

/// <summary>
/// Text stripe sizes Small, Normal and Big, numbered 0 to 2.
/// </summary>
public enum ETextStripeSize
{
	Small,
	Normal,
	Big
}
