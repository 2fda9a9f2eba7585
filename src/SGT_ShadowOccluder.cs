/// <summary>
/// The shadow component can use a SphereCollider (SGT_Planet) or a BoxCollider (SGT_Ring) to project a non-hardcoded shadow from
/// </summary>
public enum SGT_ShadowOccluder
{
	/// <summary>
	/// Ring is zero and so the default occluder.
	/// </summary>
	Ring,
	Planet,
}
