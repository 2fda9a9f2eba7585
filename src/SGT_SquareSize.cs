/// <summary>
/// Power of two texture size options
/// </summary>
public enum SGT_SquareSize
{
	/// <summary>
	/// Each value equals its size in pixels, so a cast to int gives the texture width, for example
	/// 512.
	/// </summary>
	Square32   = 32,
	Square64   = 64,
	Square128  = 128,
	Square256  = 256,
	Square512  = 512,
	Square1024 = 1024,
	Square2048 = 2048,
}
