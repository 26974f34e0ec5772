// Stand-in for UnityEngine.Application: level loads (the scene's objects are destroyed, the name recorded and
// logged; no scene files), persistentDataPath from PERSISTENT_DATA_PATH, OpenURL and Quit logged.
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		static string loadedLevelName_ = "";
		static int targetFrameRate_ = -1;

		public static string loadedLevelName { get { return loadedLevelName_; } }

		/// The load happens at the end of the frame, as in Unity.
		public static void LoadLevel (string name)
		{
			Debug.Log ("LoadLevel: " + name);
			Engine.pendingLevel = name;
		}

		internal static void DoLoadLevel (string name)
		{
			Engine.UnloadScene ();
			loadedLevelName_ = name;
			Engine.LoadedLevels.Add (name);
		}

		public static void OpenURL (string url) { Debug.Log ("OpenURL: " + url); }

		public static void Quit () { Debug.Log ("Application.Quit"); }

		public static int targetFrameRate { get { return targetFrameRate_; } set { targetFrameRate_ = value; } }

		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static string persistentDataPath
		{
			get {
				string path = Environment.GetEnvironmentVariable ("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty (path)) path = Path.Combine (Directory.GetCurrentDirectory (), "persistent");
				Directory.CreateDirectory (path);
				return path;
			}
		}

		internal static void Reset ()
		{
			loadedLevelName_ = "";
			targetFrameRate_ = -1;
		}
	}
}
