// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): the
// static front that forwards to the active social platform. Written from Unity's documented API,
// not Unity's code. Until a platform (GooglePlayGames.PlayGamesPlatform.Activate) takes over, a
// platform with no service answers every request as failed.
using System;

namespace UnityEngine
{
	public static class Social
	{
		private static SocialPlatforms.ISocialPlatform active;

		public static SocialPlatforms.ISocialPlatform Active
		{
			get
			{
				if (active == null)
				{
					active = new SocialPlatforms.NoSocialPlatform();
				}
				return active;
			}
			set
			{
				active = value;
			}
		}

		public static SocialPlatforms.ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void LoadAchievements(Action<SocialPlatforms.IAchievement[]> callback)
		{
			Active.LoadAchievements(callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void LoadAchievements(Action<IAchievement[]> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		void ReportProgress(Action<bool> callback);
	}

	/// <summary>
	/// The platform in place before any is activated: no service behind it, so sign-in and
	/// reports fail and the lists are empty.
	/// </summary>
	internal class NoSocialPlatform : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser
		{
			get { return this; }
		}

		public bool authenticated
		{
			get { return false; }
		}

		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("Social: no social platform is active, sign-in failed");
			if (callback != null)
			{
				callback(false);
			}
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social: no social platform is active, score " + score + " for " + board + " not reported");
			if (callback != null)
			{
				callback(false);
			}
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social: no social platform is active, progress " + progress + " for " + achievementID + " not reported");
			if (callback != null)
			{
				callback(false);
			}
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			Debug.Log("Social: no social platform is active, no achievements");
			if (callback != null)
			{
				callback(new IAchievement[0]);
			}
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Social: no social platform is active, achievements UI not shown");
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("Social: no social platform is active, leaderboard UI not shown");
		}
	}
}
