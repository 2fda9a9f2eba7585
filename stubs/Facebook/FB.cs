// Stands in for the Facebook SDK's FB class: sign-in is not rebuilt, so the player is never logged in.
public static class FB
{
	public static bool IsLoggedIn
	{
		get { return false; }
	}
}
