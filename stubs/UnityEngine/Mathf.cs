// Stand-in for Unity's UnityEngine.Mathf (not the real engine): only what the game's scripts call.
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float Deg2Rad = MathF.PI / 180f;
		public const float Rad2Deg = 180f / MathF.PI;

		public static float Abs(float f) => MathF.Abs(f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Sign(float f) => f >= 0 ? 1f : -1f;
		public static float Sin(float f) => MathF.Sin(f);
		public static float Tan(float f) => MathF.Tan(f);
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
		// Half-way values go to the even integer, as Math.Round does.
		public static int RoundToInt(float f) => (int)MathF.Round(f);
	}
}
