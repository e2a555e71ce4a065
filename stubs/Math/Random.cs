// Stand-in for Unity's Random (the engine does not run here): only the members the game and the host call.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		// Restarts the sequence from a seed, so runs can repeat.
		public static void InitState(int seed) { generator = new System.Random(seed); }

		// A number in [0, 1], both ends included.
		public static float value { get { return generator.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

		// A number in [min, max], both ends included.
		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		// A whole number in [min, max); min itself when they are equal; (max, min] when max < min.
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (maxExclusive > minInclusive) return (int)(minInclusive + (long)(generator.NextDouble() * ((long)maxExclusive - minInclusive)));
			if (maxExclusive == minInclusive) return minInclusive;
			return (int)(minInclusive - (long)(generator.NextDouble() * ((long)minInclusive - maxExclusive)));
		}

		// A point on the sphere of radius 1.
		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					float sqr = p.sqrMagnitude;
					if (sqr > 1e-4f && sqr <= 1f) return p / Mathf.Sqrt(sqr);
				}
			}
		}

		// A point inside the ball of radius 1.
		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}

		// A point inside the disc of radius 1.
		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f) return p;
				}
			}
		}
	}
}
