/// <summary>
/// Texture packer border settings
/// </summary>
public enum SGT_PackerBorder
{
	/// <summary>
	/// Pixels outside of the atlased texture will be transparent
	/// </summary>
	Transparent,
	
	/// <summary>
	/// Pixels outside of the atlased texture will take the nearest opaque pixel colour instead
	/// </summary>
	Clamp,
	
	/// <summary>
	/// Pixels outside of the atlased texture will take the colour of the opposite pixel (WARNING: May cause imperfections in 3D texturing!)
	/// </summary>
	Repeat,
}
