// Stand-in for UnityEngine's Random (plain stand-in of the engine; no rendering).
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		// max exclusive; min == max gives min, max < min gives a value in (max, min]
		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			if (max < min)
			{
				return min - rng.Next(0, min - max);
			}
			return rng.Next(min, max);
		}

		// both ends inclusive
		public static float Range(float min, float max)
		{
			return min + (max - min) * (float)(rng.Next() / (double)(int.MaxValue - 1));
		}
	}
}
