/// <summary>
/// Cross-hair kinds, where Hazard is 0 and Target is 1.
/// </summary>
public enum ECrossHairType
{
	Hazard = 0,
	Target
}
