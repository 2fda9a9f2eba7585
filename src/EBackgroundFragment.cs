/// <summary>
/// Three background fragment kinds numbered from zero; Count equals three.
/// </summary>
public enum EBackgroundFragment
{
	Fragment1	= 0,
	Fragment2,
	Fragment3,
	Count
}
