// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): the active
// platform, its local user, achievement reports and the achievements UI. Until a plug-in sets
// Social.Active, a plain local platform answers: its user signs in at once, reports are logged.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	/// <summary>The platform Social uses when no plug-in has set one.</summary>
	public class LocalPlatform : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; }
			public string userName { get; private set; } = string.Empty;
			public string id { get; private set; } = "0";
			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				userName = "Local User";
				id = "1000";
				callback?.Invoke(true);
			}
		}

		readonly LocalUser user = new LocalUser();
		public ILocalUser localUser => user;

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Debug.Log("Social (local): achievement " + achievementID + " progress " + progress);
			callback?.Invoke(user.authenticated);
		}
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social (local): score " + score + " on " + board);
			callback?.Invoke(user.authenticated);
		}
		public void ShowAchievementsUI() { Debug.Log("Social (local): achievements UI"); }
		public void ShowLeaderboardUI() { Debug.Log("Social (local): leaderboard UI"); }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static ISocialPlatform active;

		static Social() { Host.ResetExtras += () => active = null; }

		/// <summary>The platform in use; a plug-in sets it (Play Games' Activate).</summary>
		public static ISocialPlatform Active
		{
			get { return active ?? (active = new LocalPlatform()); }
			set { active = value; }
		}
		public static ILocalUser localUser => Active.localUser;

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}
