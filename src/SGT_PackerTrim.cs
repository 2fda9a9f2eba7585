/// <summary>
/// Texture packer trimming logic
/// </summary>
public enum SGT_PackerTrim
{
	/// <summary>
	/// Do not remove any pixels from the packer
	/// </summary>
	None,
	
	/// <summary>
	/// Only trim transparent pixels
	/// </summary>
	Transparent,

	/// <summary>
	/// Only trim pixels the same as the second pixel
	/// </summary>
	Colour,
	
	/// <summary>
	/// Try to trim transparent pixels, but trim colours if that's not possible
	/// </summary>
	Auto,
}
