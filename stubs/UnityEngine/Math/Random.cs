// Stand-in for Unity's UnityEngine.Random (engine module): a seeded pseudo-random generator.
// It is a stand-in written from the game's calls, not the engine's code.
using System;

namespace UnityEngine
{
	public static class Random
	{
		// A fixed seed: each start of the engine draws the same numbers until the game seeds it.
		private const int kStartSeed = 0;
		private static System.Random s_Generator = new System.Random(kStartSeed);

		/// <summary>Restarts the sequence from 'seed', so the same seed gives the same numbers.</summary>
		public static void InitState(int seed) { s_Generator = new System.Random(seed); }

		internal static void Reset() { InitState(kStartSeed); }

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value { get { return (float)(s_Generator.Next(0, 16777217) / 16777216.0); } }

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>An int in [min, max): max is excluded (returns min when max &lt;= min).</summary>
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return s_Generator.Next(min, max);
		}
	}
}
