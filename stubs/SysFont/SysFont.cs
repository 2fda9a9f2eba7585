// Stands in for the SysFont plugin's SysFont class: only its Alignment enum is used.
public static class SysFont
{
	public enum Alignment
	{
		Left = 0,
		Center = 1,
		Right = 2,
	}
}
