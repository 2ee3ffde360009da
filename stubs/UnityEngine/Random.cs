// Stand-in for the Unity engine: Random.
namespace UnityEngine {
	public static class Random {
		static readonly System.Random rng = new System.Random();

		// 0..1 with both ends included.
		public static float value { get { return rng.Next(0, 0x1000001) / (float)0x1000000; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// The maximum is excluded; gives min when min >= max.
		public static int Range(int min, int max) {
			if (min >= max) return min;
			return rng.Next(min, max);
		}
	}
}
