// Stand-in for Unity's engine type Random: Range(int, int) excludes the maximum, Range(float, float) includes it.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static float value
		{
			get { return (float)rng.NextDouble(); }
		}

		public static int Range(int min, int max)
		{
			if (min >= max)
			{
				return min;
			}
			return rng.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (float)rng.NextDouble() * (max - min);
		}
	}
}
