// Stand-in for the Google Play Games plugin's PlayGamesPlatform: never signed in; achievement
// calls change nothing and answer false. (Sign-in itself goes through UnityEngine's Social, which
// the engine stand-in answers.)
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform instance_ = new PlayGamesPlatform();

		public static PlayGamesPlatform Instance { get { return instance_; } }

		public static PlayGamesPlatform Activate()
		{
			return instance_;
		}

		public bool IsAuthenticated()
		{
			return false;
		}

		public void ShowAchievementsUI()
		{
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}

		public void SignOut()
		{
		}
	}
}
