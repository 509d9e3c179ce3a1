// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform): the social
// platform that becomes Social.Active after Activate. Sign-in always succeeds; scores and
// achievement progress are kept in memory; the leaderboard and achievement screens are logged.
// Saved games are files (see SavedGame.cs). Written from the callers, not the vendor's code.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform instance;

		private readonly PlayGamesClientConfiguration configuration;
		private readonly PlayGamesLocalUser user;
		private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
		private readonly Dictionary<string, double> progress = new Dictionary<string, double>();
		private readonly FileSavedGameClient savedGameClient;

		public static bool DebugLogEnabled { get; set; }

		private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
		{
			this.configuration = configuration;
			user = new PlayGamesLocalUser(this);
			savedGameClient = new FileSavedGameClient(this);
		}

		/// <summary>
		/// The platform made by InitializeInstance, or one with the default configuration (no
		/// saved games) when nothing initialized it.
		/// </summary>
		public static PlayGamesPlatform Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration);
				}
				return instance;
			}
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (instance != null)
			{
				Debug.Log("PlayGames: already initialized, configuration ignored");
				return;
			}
			instance = new PlayGamesPlatform(configuration);
			Debug.Log("PlayGames: initialized (saved games " + (configuration.EnableSavedGames ? "on" : "off") + ")");
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			Debug.Log("PlayGames: activated as the social platform");
			return Instance;
		}

		internal PlayGamesClientConfiguration Configuration
		{
			get { return configuration; }
		}

		internal bool IsAuthenticated
		{
			get { return user.authenticated; }
		}

		public ILocalUser localUser
		{
			get { return user; }
		}

		public ISavedGameClient SavedGame
		{
			get { return savedGameClient; }
		}

		public void SignOut()
		{
			user.SignOut();
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			// Any non-empty board id is accepted here, whereas the service fails a score reported
			// to a leaderboard that the game does not define.
			bool ok = user.authenticated && string.IsNullOrEmpty(board) == false;
			if (ok)
			{
				long best;
				if (bestScores.TryGetValue(board, out best) == false || score > best)
				{
					bestScores[board] = score;
				}
				Debug.Log("PlayGames: score " + score + " reported to leaderboard " + board + " (best " + bestScores[board] + ")");
			}
			else
			{
				Debug.Log("PlayGames: score " + score + " for leaderboard " + board + " refused (not signed in or no id)");
			}
			if (callback != null)
			{
				callback(ok);
			}
		}

		/// <summary>
		/// Progress is a percentage; an achievement keeps the highest reported.
		/// </summary>
		public void ReportProgress(string achievementID, double progressDone, Action<bool> callback)
		{
			bool ok = user.authenticated && string.IsNullOrEmpty(achievementID) == false;
			if (ok)
			{
				double old;
				if (progress.TryGetValue(achievementID, out old) == false || progressDone > old)
				{
					progress[achievementID] = progressDone;
				}
				Debug.Log("PlayGames: achievement " + achievementID + " at " + progress[achievementID] + "%");
			}
			else
			{
				Debug.Log("PlayGames: progress for achievement " + achievementID + " refused (not signed in or no id)");
			}
			if (callback != null)
			{
				callback(ok);
			}
		}

		/// <summary>
		/// An achievement that has had progress reported (which reveals it), or null for one
		/// never reported.
		/// </summary>
		public Achievement GetAchievement(string achievementId)
		{
			if (achievementId == null || progress.ContainsKey(achievementId) == false)
			{
				return null;
			}
			// Always revealed here, whereas the plug-in can give a hidden achievement with
			// IsRevealed false.
			return new Achievement(true);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			List<IAchievement> list = new List<IAchievement>();
			if (user.authenticated)
			{
				// Only achievements with reported progress are listed here, whereas the plug-in
				// lists every achievement of the game, including those with no progress.
				foreach (KeyValuePair<string, double> one in progress)
				{
					list.Add(new PlayGamesAchievement(this, one.Key, one.Value));
				}
			}
			Debug.Log("PlayGames: " + list.Count + " achievements loaded");
			if (callback != null)
			{
				callback(list.ToArray());
			}
		}

		public void ShowAchievementsUI()
		{
			if (user.authenticated == false)
			{
				Debug.Log("PlayGames: achievements UI needs sign-in");
				return;
			}
			Debug.Log("PlayGames: achievements UI shown (" + progress.Count + " with progress)");
			foreach (KeyValuePair<string, double> one in progress)
			{
				Debug.Log("PlayGames:   " + one.Key + " " + one.Value + "%");
			}
		}

		public void ShowLeaderboardUI()
		{
			if (user.authenticated == false)
			{
				Debug.Log("PlayGames: leaderboard UI needs sign-in");
				return;
			}
			Debug.Log("PlayGames: leaderboard UI shown (" + bestScores.Count + " boards)");
			foreach (KeyValuePair<string, long> one in bestScores)
			{
				Debug.Log("PlayGames:   " + one.Key + " best " + one.Value);
			}
		}
	}

	/// <summary>
	/// The signed-in player. Sign-in always succeeds here.
	/// </summary>
	internal class PlayGamesLocalUser : ILocalUser
	{
		private readonly PlayGamesPlatform platform;
		private bool isAuthenticated;

		internal PlayGamesLocalUser(PlayGamesPlatform platform)
		{
			this.platform = platform;
		}

		public bool authenticated
		{
			get { return isAuthenticated; }
		}

		public void Authenticate(Action<bool> callback)
		{
			if (isAuthenticated == false)
			{
				isAuthenticated = true;
				Debug.Log("PlayGames: signed in");
			}
			if (callback != null)
			{
				callback(true);
			}
		}

		internal void SignOut()
		{
			if (isAuthenticated)
			{
				isAuthenticated = false;
				Debug.Log("PlayGames: signed out");
			}
		}
	}

	/// <summary>
	/// One achievement as LoadAchievements gives it; ReportProgress sends its percentCompleted.
	/// </summary>
	internal class PlayGamesAchievement : IAchievement
	{
		private readonly PlayGamesPlatform platform;

		internal PlayGamesAchievement(PlayGamesPlatform platform, string id, double percentCompleted)
		{
			this.platform = platform;
			this.id = id;
			this.percentCompleted = percentCompleted;
		}

		public string id { get; set; }

		public double percentCompleted { get; set; }

		public void ReportProgress(Action<bool> callback)
		{
			platform.ReportProgress(id, percentCompleted, callback);
		}
	}
}
