/// <summary>
/// Seven big background object kinds numbered from zero; Count equals seven.
/// </summary>
public enum EBackgroundBigObject
{
	BigAsteroid1 = 0,
	BigAsteroid2,
	BigAsteroid3,
	Datablock1,
	Datablock2,
	Datablock3,
	Datablock4,
	Count
}
