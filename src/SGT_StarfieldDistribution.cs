/// <summary>
/// The distribution of the stars in the SGT_Starfield
/// </summary>
public enum SGT_StarfieldDistribution
{
	/// <summary>
	/// Surface shapes come first, then the same shapes filled, then the galaxy.
	/// </summary>
	OnSphere,
	OnDome,
	OnCircle,
	OnCube,
	
	InSphere,
	InDome,
	InCircle,
	InCube,
	
	EllipticalGalaxy
}
