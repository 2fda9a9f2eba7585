/// <summary>
/// Used by shader builder to quickly access shaders defaults through the Inspector Component
/// </summary>
public enum SGT_ShaderUsage
{
	/// <summary>
	/// Stored as 0 to 2, ordered from never to always.
	/// </summary>
	NeverEnabled,
	SometimesEnabled,
	AlwaysEnabled,
}
