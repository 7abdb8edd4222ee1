// Stand-in for Unity's Random: a seeded generator; the same fixed seed at start so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		private const int DefaultSeed = 12345;
		private static System.Random s_random = new System.Random(DefaultSeed);

		// Back to the fixed start seed (the host calls this when it resets the scene).
		internal static void ResetState() { s_random = new System.Random(DefaultSeed); }

		// Between min and max, both inclusive.
		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }

		// Between min (inclusive) and max (exclusive); min when they are equal.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_random.Next(min, max);
		}
	}
}
