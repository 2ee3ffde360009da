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

		// Lerp along the shorter way round, in degrees.
		public static float LerpAngle(float from, float to, float t) {
			float delta = (to - from) % 360f;
			if (delta > 180f) delta -= 360f;
			if (delta < -180f) delta += 360f;
			return from + delta * Clamp01(t);
		}

		/// <summary>
		/// Only int versions exist here; Unity also has float and params overloads, so float
		/// arguments do not compile against this stub.
		/// </summary>
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Floor(float f) { return (float)System.Math.Floor(f); }
		// System.Math.Round rounds halves to even, as Unity's does.
		public static float Round(float f) { return (float)System.Math.Round(f); }
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }
		public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }

		public static float Pow(float f, float p) { return (float)System.Math.Pow(f, p); }
		public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }
	}
}
