// Stand-in for the Facebook SDK (FB, FBResult and its delegates): Init calls back at once; Login
// (after Init) marks the user logged in with an id, unless the host makes it fail; Feed records
// the post in FB.Posts and logs it. Callbacks run at once.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);

	public class FBResult
	{
		public FBResult(string text, string error) { Text = text; Error = error; }
		public string Text { get; private set; }
		public string Error { get; private set; }
	}

	/// <summary>A post made with FB.Feed (stand-in record for the host).</summary>
	public class FBFeedPost
	{
		public string ToId, Link, LinkName, LinkCaption, LinkDescription, Picture;
	}

	public static class FB
	{
		// ---- host side (stand-in only) ----
		/// <summary>Host switch: false makes the next logins fail (the user cancels).</summary>
		public static bool LoginSucceeds = true;
		/// <summary>Host: the id a logged-in user gets.</summary>
		public static string LoginUserId = "100001";
		/// <summary>Posts made with Feed, oldest first.</summary>
		public static readonly List<FBFeedPost> Posts = new List<FBFeedPost>();

		static FB() { Host.ResetExtras += Reset; }
		static void Reset()
		{
			IsInitialized = false; IsLoggedIn = false; UserId = string.Empty;
			LoginSucceeds = true; LoginUserId = "100001"; Posts.Clear();
		}

		// ---- SDK surface ----
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }
		public static string UserId { get; private set; } = string.Empty;

		public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			Debug.Log("Facebook: initialized");
			onInitComplete?.Invoke();
		}

		public static void Login(string scope = "", FacebookDelegate callback = null)
		{
			FBResult result;
			if (!IsInitialized) { Debug.LogError("Facebook: FB.Init() has not been called"); result = new FBResult(string.Empty, "FB.Init() has not been called"); }
			else if (!LoginSucceeds) { Debug.Log("Facebook: login cancelled"); result = new FBResult("{\"cancelled\":true}", null); }
			else
			{
				IsLoggedIn = true; UserId = LoginUserId;
				Debug.Log("Facebook: logged in as " + UserId + " (" + scope + ")");
				result = new FBResult("{\"user_id\":\"" + UserId + "\"}", null);
			}
			callback?.Invoke(result);
		}

		public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
			string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
			Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
		{
			if (!IsInitialized)
			{
				Debug.LogError("Facebook: FB.Init() has not been called");
				callback?.Invoke(new FBResult(string.Empty, "FB.Init() has not been called"));
				return;
			}
			Posts.Add(new FBFeedPost { ToId = toId, Link = link, LinkName = linkName, LinkCaption = linkCaption, LinkDescription = linkDescription, Picture = picture });
			Debug.Log("Facebook: feed post \"" + linkCaption + "\" " + link);
			callback?.Invoke(new FBResult("{\"id\":\"" + UserId + "_" + Posts.Count + "\"}", null));
		}
	}
}
