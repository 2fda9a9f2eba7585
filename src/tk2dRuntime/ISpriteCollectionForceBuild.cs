using UnityEngine;

namespace tk2dRuntime
{
	/// <summary>
	/// Generic interface to let tk2d know that a sprite collection needs to be built.
	/// </summary>
	public interface ISpriteCollectionForceBuild {
		/// <summary>
		/// Returns whether this object depends on the given sprite collection.
		/// </summary>
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		/// <summary>
		/// Asks for the sprite collection to be built again.
		/// </summary>
		void ForceBuild();
	}
}
