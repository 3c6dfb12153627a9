// Stand-in for Google Play Games (GooglePlayGames), a sign-in service that is not here. The local user
// signs in unless the setting PLAY_GAMES_OFFLINE is set; only a signed-in user's reports are kept (a
// leaderboard keeps the best score), and the leaderboard and achievements screens print them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		SortedDictionary<string, long> scores = new SortedDictionary<string, long> ();
		SortedDictionary<string, double> achievements = new SortedDictionary<string, double> ();

		public static PlayGamesPlatform Instance { get; private set; }

		public bool authenticated { get; private set; }

		public ILocalUser localUser { get { return this; } }

		public static PlayGamesPlatform Activate ()
		{
			Social.Active = Instance = new PlayGamesPlatform ();
			return Instance;
		}

		public void Authenticate (Action<bool> callback)
		{
			authenticated = string.IsNullOrEmpty (Environment.GetEnvironmentVariable ("PLAY_GAMES_OFFLINE"));
			callback (authenticated);
		}

		public void ReportScore (long score, string board, Action<bool> callback)
		{
			if (authenticated)
				scores [board] = Math.Max (score, scores.GetValueOrDefault (board));
			callback (authenticated);
		}

		public void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			if (authenticated)
				achievements [achievementID] = Math.Max (progress, achievements.GetValueOrDefault (achievementID));
			callback (authenticated);
		}

		public void ShowLeaderboardUI (string board)
		{
			Console.WriteLine ("leaderboard " + board + ": " + (scores.ContainsKey (board) ? "best " + scores [board] : "no score"));
		}

		public void ShowAchievementsUI ()
		{
			Console.WriteLine ("achievements: " + (achievements.Count == 0 ? "none" : string.Join (", ", achievements.Select (a => a.Key + (a.Value >= 100 ? " unlocked" : " revealed")))));
		}
	}
}
