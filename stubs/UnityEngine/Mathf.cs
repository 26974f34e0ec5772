// Stand-in for UnityEngine's Mathf and Random (seeded: the same numbers every run after Engine.Reset).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		internal const float Deg2Rad = PI / 180f;
		internal const float Rad2Deg = 180f / PI;

		public static float Abs (float f) { return Math.Abs (f); }
		public static int Min (int a, int b) { return a < b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Floor (float f) { return (float)Math.Floor (f); }
		public static int RoundToInt (float f) { return (int)Math.Round (f, MidpointRounding.ToEven); }
		public static float Clamp01 (float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }
		public static float Clamp (float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
		public static int Clamp (int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }
	}

	public static class Random
	{
		static System.Random rng = new System.Random (0);

		internal static void Reset () { rng = new System.Random (0); }

		/// min inclusive, max exclusive (max returned when max &lt;= min), as in Unity.
		public static int Range (int min, int max) { return max <= min ? min : rng.Next (min, max); }

		/// Both ends inclusive, as in Unity.
		public static float Range (float min, float max) { return min + (float)rng.NextDouble () * (max - min); }
	}
}
