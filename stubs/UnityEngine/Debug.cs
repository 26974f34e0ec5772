// Stand-in for UnityEngine.Debug: writes to the console and to Engine.Logs.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write (string line)
		{
			Engine.Logs.Add (line);
			Console.WriteLine (line);
		}

		public static void Log (object message) { Write (message == null ? "Null" : message.ToString ()); }
		internal static void LogError (object message) { Write ("Error: " + message); }
		internal static void LogException (Exception exception) { Write ("Exception: " + exception); }
	}

	public static class GUI
	{
		/// Nothing is drawn: a button is never pressed.
		public static bool Button (Rect position, string text) { return false; }
		public static void Label (Rect position, string text) { }
	}
}
