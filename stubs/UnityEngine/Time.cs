// Stand-in for UnityEngine.Time: simulated clock advanced by EngineHost.Step (not the wall clock).
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_DeltaTime, s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
		internal static double s_Time, s_FixedTime;
		internal static int s_FrameCount;
		internal static bool s_InFixed;

		public static float deltaTime => s_InFixed ? s_FixedDeltaTime : s_DeltaTime;
		public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0 ? 0 : value; }
		public static float fixedDeltaTime { get => s_FixedDeltaTime; set => s_FixedDeltaTime = value; }
		public static float time => (float)(s_InFixed ? s_FixedTime : s_Time);
		public static float realtimeSinceStartup => (float)EngineHost.RealTime;
		public static int frameCount => s_FrameCount;

		internal static void Reset()
		{
			s_DeltaTime = 0; s_TimeScale = 1f; s_FixedDeltaTime = 0.02f;
			s_Time = s_FixedTime = 0; s_FrameCount = 0; s_InFixed = false;
		}
	}
}
