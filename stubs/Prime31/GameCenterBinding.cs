// Stand-in for Prime31's Game Center plugin (GameCenterBinding): the player is signed in, and the best score of each leaderboard is kept.
using System;
using System.Collections.Generic;

public static class GameCenterBinding
{
	// The best score reported for each leaderboard id.
	public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
	private static bool playerAuthenticated;

	public static bool isGameCenterAvailable()
	{
		return true;
	}

	public static bool isPlayerAuthenticated()
	{
		return playerAuthenticated;
	}

	// Signs the player in on a later frame, as the service answers, then raises GameCenterManager.playerAuthenticated.
	public static void authenticateLocalPlayer()
	{
		Prime31Answers.Later(() =>
		{
			playerAuthenticated = true;
			GameCenterManager.PlayerAuthenticated();
		});
	}

	public static void reportScore(long score, string leaderboardId)
	{
		long best;
		if (!Scores.TryGetValue(leaderboardId, out best) || score > best)
		{
			Scores[leaderboardId] = score;
		}
	}

	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope timeScope)
	{
		Console.WriteLine("[Leaderboard] " + timeScope);
		foreach (KeyValuePair<string, long> entry in Scores)
		{
			Console.WriteLine("[Leaderboard] " + entry.Key + ": " + entry.Value);
		}
	}
}
