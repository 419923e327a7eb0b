// Stand-in for Google Play Games' PlayGamesPlatform: the Social platform the game activates.
// Sign-in signs the local user in (the host can make it fail with SignInSucceeds); achievement
// reports, increments and scores of a signed-in user are recorded in public lists and logged;
// the UI calls log. Saved games are files (see SavedGameClient). Callbacks run at once.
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
		// ---- host side (stand-in only) ----
		/// <summary>Host switch: false makes the next sign-ins fail.</summary>
		public static bool SignInSucceeds = true;
		/// <summary>Host: the name and id the signed-in player gets.</summary>
		public static string PlayerName = "Player";
		public static string PlayerId = "g0001";
		/// <summary>Achievements reported through ReportProgress, in order.</summary>
		public static readonly List<(string id, double progress)> Achievements = new List<(string, double)>();
		/// <summary>Steps added through IncrementAchievement, in order.</summary>
		public static readonly List<(string id, int steps)> Increments = new List<(string, int)>();
		/// <summary>Scores posted through ReportScore, in order.</summary>
		public static readonly List<(string board, long score)> Scores = new List<(string, long)>();

		static PlayGamesPlatform instance;
		static PlayGamesClientConfiguration configuration = PlayGamesClientConfiguration.DefaultConfiguration;

		static PlayGamesPlatform() { Host.ResetExtras += Reset; }
		static void Reset()
		{
			instance = null; configuration = PlayGamesClientConfiguration.DefaultConfiguration;
			SignInSucceeds = true; PlayerName = "Player"; PlayerId = "g0001"; DebugLogEnabled = false;
			Achievements.Clear(); Increments.Clear(); Scores.Clear();
		}

		// ---- plug-in surface ----
		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

		/// <summary>Takes the configuration; it applies to the instance made after it.</summary>
		public static void InitializeInstance(PlayGamesClientConfiguration config)
		{
			configuration = config;
			if (instance != null && instance.savedGames.Enabled != config.SavedGamesEnabled) Log("already initialized: the new configuration is not applied");
		}

		/// <summary>Makes Play Games the active Social platform.</summary>
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			Log("activated");
			return Instance;
		}

		readonly PlayGamesUser user;
		readonly SavedGameClient savedGames;

		PlayGamesPlatform()
		{
			user = new PlayGamesUser(this);
			savedGames = new SavedGameClient(this, configuration.SavedGamesEnabled);
		}

		public ILocalUser localUser => user;
		public ISavedGameClient SavedGame => savedGames;
		internal bool Authenticated => user.authenticated;

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (!Authenticated) { Log("ReportProgress " + achievementID + " failed: not signed in"); callback?.Invoke(false); return; }
			Achievements.Add((achievementID, progress));
			Debug.Log("Play Games: achievement " + achievementID + " progress " + progress);
			callback?.Invoke(true);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (!Authenticated) { Log("IncrementAchievement " + achievementID + " failed: not signed in"); callback?.Invoke(false); return; }
			Increments.Add((achievementID, steps));
			Debug.Log("Play Games: achievement " + achievementID + " incremented by " + steps);
			callback?.Invoke(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!Authenticated) { Log("ReportScore on " + board + " failed: not signed in"); callback?.Invoke(false); return; }
			Scores.Add((board, score));
			Debug.Log("Play Games: score " + score + " on " + board);
			callback?.Invoke(true);
		}

		public void ShowAchievementsUI() { Debug.Log("Play Games: achievements UI" + (Authenticated ? "" : " (not signed in)")); }
		public void ShowLeaderboardUI() { Debug.Log("Play Games: leaderboard UI" + (Authenticated ? "" : " (not signed in)")); }

		internal static void Log(string message) { Debug.Log("Play Games: " + message); }

		class PlayGamesUser : ILocalUser
		{
			readonly PlayGamesPlatform platform;
			public PlayGamesUser(PlayGamesPlatform platform) { this.platform = platform; }
			public bool authenticated { get; private set; }
			public string userName { get; private set; } = string.Empty;
			public string id { get; private set; } = string.Empty;

			public void Authenticate(Action<bool> callback)
			{
				if (!authenticated && SignInSucceeds)
				{
					authenticated = true; userName = PlayerName; id = PlayerId;
					Log("signed in as " + userName);
				}
				else if (!authenticated) Log("sign-in failed");
				callback?.Invoke(authenticated);
			}
		}
	}
}
