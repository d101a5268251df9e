// Stand-in for the outside services the game calls: rewarded video ads
// (UnityEngine.Advertisements) and sign-in with a leaderboard (UnityEngine.Social,
// UnityEngine.SocialPlatforms, GooglePlayGames). No service is reached: no video is ever ready,
// the local player signs in on this machine, and scores are kept for the run only.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// Never ready and always Failed; only a test's own call may change these.
		public static bool TestReady;
		public static ShowResult TestResult = ShowResult.Failed;

		public static bool IsReady(string placementId) { return TestReady; }

		// The answer comes on the next frame, as it comes after the video.
		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = TestResult;
			Debug.Log("Ad " + placementId + ": " + result);
			EngineLoop.nextFrame.Add(() => { if (options != null && options.resultCallback != null) options.resultCallback(result); });
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string userName { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; }
		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public class LocalUser : ILocalUser
	{
		public bool authenticated { get; internal set; }
		public string userName { get { return "Player"; } }
		public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
	}
}

namespace GooglePlayGames
{
	using UnityEngine;
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;
		readonly LocalUser user = new LocalUser();
		readonly Dictionary<string, long> best = new Dictionary<string, long>();

		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
		public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }
		public static void Reset() { instance = null; Social.Active = null; }

		public ILocalUser localUser { get { return user; } }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!user.authenticated) { callback(false); return; }
			long old;
			if (!best.TryGetValue(board, out old) || score > old) best[board] = score;
			callback(true);
		}

		public void ShowLeaderboardUI(string board)
		{
			long score;
			Debug.Log("Leaderboard " + board + ": " + (best.TryGetValue(board, out score) ? user.userName + " " + score : "no scores yet"));
		}

		public void SignOut() { user.authenticated = false; Debug.Log("Signed out"); }
	}
}
