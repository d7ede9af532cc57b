// Stand-in for Unity's UnityEngine.Random (not the real engine): only what the game's scripts call.
using System;

namespace UnityEngine {
	// Random numbers from one System.Random; the host may seed it with InitState.
	public static class Random {
		static System.Random s_Rng = new System.Random();

		public static void InitState(int seed) { s_Rng = new System.Random(seed); }

		// A number in [0, 1].
		public static float value => (float)s_Rng.NextDouble();

		// A number between min and max.
		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
