/// <summary>
/// Texture border size used by the packer
/// </summary>
public enum SGT_PackerBorderSize
{
	/// <summary>
	/// No border at all (INSEAD: Turn off resampling or add a transparent border to your textures)
	/// </summary>
	None,

	/// <summary>
	/// A 1 pixel (relative to the atlas resolution) border around each texture
	/// </summary>
	OnePixel,
	
	/// <summary>
	/// A border around each texture relative to its size (ten percent)
	/// </summary>
	TenPercent,
	
	/// <summary>
	/// A border around each texture relative to its size (twenty percent)
	/// </summary>
	TwentyPercent,
	
	/// <summary>
	/// A border around each texture relative to its size (thirty percent)
	/// </summary>
	ThirtyPercent,
	
	/// <summary>
	/// A border around each texture relative to its size (fourty percent)
	/// </summary>
	FourtyPercent,
	
	/// <summary>
	/// A border around each texture relative to its size (fifty percent)
	/// </summary>
	FiftyPercent,
}
