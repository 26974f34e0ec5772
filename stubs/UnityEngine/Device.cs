// Stand-in for UnityEngine's Screen, SystemInfo, Input, KeyCode and Touch: a fixed 640x1136 phone; keys pressed
// through Engine.PressKey; no touches.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 1136;
		public static float dpi { get { return 326f; } }

		internal static void Reset ()
		{
			width = 640;
			height = 1136;
		}
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static string deviceModel { get { return "StandIn Phone"; } }
		public static string processorType { get { return "ARMv7 VFPv3 NEON"; } }
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public struct Touch
	{
		public Vector2 position { get; internal set; }
	}

	public static class Input
	{
		public static bool GetKeyDown (KeyCode key) { return Engine.keysDown.Contains (key); }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static int touchCount { get { return 0; } }
		/// <summary>
		/// This stub always returns zero, unlike Unity, which returns the pointer's pixel position.
		/// </summary>
		public static Vector3 mousePosition { get { return Vector3.zero; } }
	}
}
