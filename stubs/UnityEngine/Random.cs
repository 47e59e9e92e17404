// Stand-in for UnityEngine.Random: one seeded generator; the seed comes from the setting CASINO_SEED
// when it is set, else from the clock.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = NewGenerator();

		static System.Random NewGenerator()
		{
			int seed;
			string env = Environment.GetEnvironmentVariable("CASINO_SEED");
			if (!string.IsNullOrEmpty(env) && int.TryParse(env.Trim(), out seed))
				return new System.Random(seed);
			return new System.Random((int)DateTime.Now.Ticks);
		}

		internal static void Reseed()
		{
			rng = NewGenerator();
		}

		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		// max excluded
		public static int Range(int min, int max)
		{
			return max <= min ? min : rng.Next(min, max);
		}

		// max included
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static float value
		{
			get { return (float)(rng.Next(0, 16777217) / 16777216.0); }
		}
	}
}
