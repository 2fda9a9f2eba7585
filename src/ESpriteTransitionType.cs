/// <summary>
/// Sprite transition kinds, where Invalid is 0 and Orb is 1.
/// </summary>
public enum ESpriteTransitionType
{
	Invalid = 0,
	Orb
}
