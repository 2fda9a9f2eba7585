/// <summary>
/// Custom sounds: None is 0, then three bomb wave sounds numbered 1 to 3.
/// </summary>
public enum ECustomSound
{
	None			= 0,
	BombWave1,
	BombWave2,
	BombWave3,
}
