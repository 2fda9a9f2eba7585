/// <summary>
/// Result of the texture packer method
/// </summary>
public enum SGT_PackerResult
{
	/// <summary>
	/// The packing process did not fail
	/// </summary>
	Success,
	
	/// <summary>
	/// The packing failed because the minimum atlas size was too small to fit the packed textures
	/// </summary>
	AtlasTooSmall,
	
	/// <summary>
	/// The packing failed because the max atlas size only allowed a certain number of atlases, and that limit was exceed
	/// </summary>
	NotEnoughAtlases,
	
	/// <summary>
	/// The packing failed due to an unknown cause
	/// </summary>
	Unknown,
}
