/// <summary>
/// The SGT_Surface configuration
/// </summary>
public enum SGT_SurfaceConfiguration
{
	/// <summary>
	/// A mesh of SGT_Settings.SurfaceSubdivisions quad terrain
	/// </summary>
	Sphere,
	
	/// <summary>
	/// A mesh of 6 * SGT_Settings.SurfaceSubdivisions quad terrain
	/// </summary>
	Cube,
}
