// Stand-in for UnityEngine.Random: one shared generator, seedable for deterministic runs.
namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = System.Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static int seed
		{
			get { return s_Seed; }
			set { InitState(value); }
		}

		public static void InitState(int seed)
		{
			s_Seed = seed;
			s_Rng = new System.Random(seed);
		}

		// Uniform in [0, 1], both ends included.
		public static float value => s_Rng.Next(0x1000001) / (float)0x1000000;

		// Max exclusive; min when max <= min.
		public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);

		// Max inclusive.
		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
