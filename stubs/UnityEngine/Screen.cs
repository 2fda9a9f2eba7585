// Stand-in for UnityEngine.Screen: size from EngineHost settings; sleep timeout is storage.
namespace UnityEngine
{
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width => EngineHost.ScreenWidth;
		public static int height => EngineHost.ScreenHeight;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
