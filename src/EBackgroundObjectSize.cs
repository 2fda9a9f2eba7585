/// <summary>
/// Size class of a background object: Big is 0, Fragment is 1.
/// </summary>
public enum EBackgroundObjectSize
{
	Big	 = 0,
	Fragment
}
