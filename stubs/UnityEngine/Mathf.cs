// Stand-in for the Unity engine: Mathf.
namespace UnityEngine {
	public static class Mathf {
		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return System.Math.Abs(f); }

		public static float Clamp(float value, float min, float max) {
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }

		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		// System.Math.Round rounds halves to even, as Unity's does.
		public static float Round(float f) { return (float)System.Math.Round(f); }
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }
		public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }

		public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }
		public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
	}
}
