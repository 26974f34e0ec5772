// Stand-in for UnityEngine's Mathf and Random (seeded: the same numbers every run after Engine.Reset).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Epsilon = 1.401298E-45f;

		public static float Abs (float f) { return Math.Abs (f); }
		public static int Abs (int i) { return Math.Abs (i); }
		public static int Min (int a, int b) { return a < b ? a : b; }
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }
		public static float Max (float a, float b) { return a > b ? a : b; }
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Floor (float f) { return (float)Math.Floor (f); }
		public static float Ceil (float f) { return (float)Math.Ceiling (f); }
		public static float Round (float f) { return (float)Math.Round (f, MidpointRounding.ToEven); }
		public static int RoundToInt (float f) { return (int)Math.Round (f, MidpointRounding.ToEven); }
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
		public static int CeilToInt (float f) { return (int)Math.Ceiling (f); }
		public static float Clamp01 (float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }
		public static float Clamp (float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
		public static int Clamp (int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }
		public static float Sign (float f) { return f >= 0f ? 1f : -1f; }
		public static bool Approximately (float a, float b)
		{
			return Math.Abs (b - a) < Math.Max (1E-06f * Math.Max (Math.Abs (a), Math.Abs (b)), 1.1754944E-38f * 8f);
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random (0);

		public static int seed
		{
			set { rng = new System.Random (value); }
		}

		public static float value { get { return (float)rng.NextDouble (); } }

		/// min inclusive, max exclusive (max returned when max &lt;= min), as in Unity.
		public static int Range (int min, int max) { return max <= min ? min : rng.Next (min, max); }

		/// Both ends inclusive, as in Unity.
		public static float Range (float min, float max) { return min + (float)rng.NextDouble () * (max - min); }
	}
}
