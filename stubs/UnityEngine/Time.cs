// Stand-in for UnityEngine.Time: advances by the engine's fixed frame time (deltaTime scaled by timeScale).
namespace UnityEngine
{
	public static class Time
	{
		static float time_, unscaledTime_, deltaTime_, timeScale_ = 1f;
		static int frameCount_;

		public static float time { get { return time_; } }
		public static float deltaTime { get { return deltaTime_; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		/// <summary>
		/// Advances only by the frame time passed to Advance, not by wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime_; } }
		public static int frameCount { get { return frameCount_; } }

		public static float timeScale
		{
			get { return timeScale_; }
			set { timeScale_ = value < 0f ? 0f : value; }
		}

		internal static void Advance (float frame)
		{
			frameCount_++;
			unscaledTime_ += frame;
			deltaTime_ = frame * timeScale_;
			time_ += deltaTime_;
		}

		internal static void Reset ()
		{
			time_ = unscaledTime_ = deltaTime_ = 0f;
			timeScale_ = 1f;
			frameCount_ = 0;
		}
	}
}
