// Stand-in for the Unity engine (UnityEngine): the Random number helpers. Not the real engine.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		/// <summary>Restarts the sequence from seed (repeatable runs).</summary>
		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		/// <summary>A float in 0..1 (both ends included).</summary>
		public static float value
		{
			get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
		}

		/// <summary>A float between min and max, both included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		/// <summary>An int from min (included) to max (excluded); min when the range is empty.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return generator.Next(min, max);
		}
	}
}
