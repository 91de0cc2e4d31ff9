// Stand-in for the Play Games plug-in and its sign-in and leaderboard service, which are not rebuilt: a sign-in
// always succeeds, and each leaderboard keeps the best score reported to it in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
		}

		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; }
		readonly LocalUser user = new LocalUser();
		readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

		public ILocalUser localUser => user;

		// Later calls are ignored, so the sign-in and the scores outlast a scene load.
		public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance ??= new PlayGamesPlatform();
		public static void Activate() { }

		public void Authenticate(Action<bool> callback, bool silent)
		{
			user.authenticated = true;
			callback(true);
		}

		public void SignOut() => user.authenticated = false;

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!bestScores.TryGetValue(board, out long best) || score > best) bestScores[board] = score;
			callback(true);
		}

		public void ShowLeaderboardUI(string board)
		{
			Debug.Log("Leaderboard " + board + ": " + (bestScores.TryGetValue(board, out long best) ? "you " + best : "no scores"));
		}
	}
}
