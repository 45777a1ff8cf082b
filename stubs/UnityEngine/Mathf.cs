// Stand-in for the Unity engine (not Unity's code): Mathf (Unity's float maths, rounding to
// even as Unity does) and Random (System.Random underneath, seeded by Host.Seed).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }

		public static float Max(float a, float b) { return a > b ? a : b; }

		// Math.Round: halves go to the even number, as in Unity.
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		// No caller passes from == to.
		public static float InverseLerp(float from, float to, float value) { return Clamp((value - from) / (to - from), 0f, 1f); }
	}

	public static class Random
	{
		static System.Random rng;

		static Random() { Reset(); }

		public static int seed { set { rng = new System.Random(value); } }

		internal static void Reset() { rng = new System.Random(Environment.TickCount); }

		// In [0, 1], both ends included.
		public static float value { get { return rng.Next(0, 16777217) / 16777216f; } }

		// min inclusive, max inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min inclusive, max exclusive; Range(n, n) is n. No caller passes min > max.
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min + rng.Next(max - min);
		}
	}
}
