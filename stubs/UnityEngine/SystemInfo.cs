// Stand-in for UnityEngine.SystemInfo: fixed plain values of a headless device.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => "headless-device-0001";
		public static string operatingSystem => "Headless";
		public static int systemMemorySize => 2048;
		public static int graphicsMemorySize => 512;
	}
}
