// Stand-in for the Arena connector SDK's leaderboards: one score per player per board (every player's,
// kept by the manager's saved server), higher is better; answers through BDArenaConnectorManager's events.
using System;
using System.Collections.Generic;
using System.Linq;

public static class BDArenaLeaderboards
{
	public static void GetLeaderboards() { BDArenaConnectorManager.GetLeaderboards(); }
	public static void GetScoreForLeaderboardWithId(int leaderboardId, int from, int count) { BDArenaConnectorManager.GetScores(leaderboardId, from, count); }
	public static void PostScore(int score, int leaderboardId) { BDArenaConnectorManager.UpdateScore(score, leaderboardId, 0); }
	public static void SetScore(int score, int leaderboardId) { BDArenaConnectorManager.UpdateScore(score, leaderboardId, 1); }
	public static void SetHighscore(int score, int leaderboardId) { BDArenaConnectorManager.UpdateScore(score, leaderboardId, 2); }
}

public partial class BDArenaConnectorManager
{
	public static event Action<BDArenaError> ArenaLeaderboardsGetLeaderboardsDidFailEvent;
	public static event Action<List<BDArenaLeaderboardData>> ArenaLeaderboardsGetLeaderboardsSuccessfullyCompletedEvent;
	public static event Action<int, BDArenaError> ArenaLeaderboardsGetScoreForLeaderboardDidFailEvent;
	public static event Action<int, List<BDArenaScoreData>> ArenaLeaderboardsGetScoreForLeaderboardSuccessfullyCompletedEvent;
	public static event Action<int, BDArenaError> ArenaLeaderboardsPostScoreToLeaderboardDidFailEvent;
	public static event Action<int, int, int, int> ArenaLeaderboardsPostScoreSuccessfullyCompletedEvent;
	public static event Action<int, BDArenaError> ArenaLeaderboardsSetScoreToLeaderboardDidFailEvent;
	public static event Action<int, int, int> ArenaLeaderboardsSetScoreSuccessfullyCompletedEvent;
	public static event Action<int, BDArenaError> ArenaLeaderboardsSetHighscoreToLeaderboardDidFailEvent;
	public static event Action<int, int, int, int, bool> ArenaLeaderboardsSetHighscoreSuccessfullyCompletedEvent;

	/// <summary>1 + the number of scores on the board higher than this one.</summary>
	static int Placement(Dictionary<int, int> board, int score)
	{
		return 1 + board.Values.Count(s => s > score);
	}

	internal static void GetLeaderboards()
	{
		BDArenaError error = NotSignedIn();
		if (error != null)
		{
			Raise(ref ArenaLeaderboardsGetLeaderboardsDidFailEvent, h => h(error));
			return;
		}
		List<BDArenaLeaderboardData> list = Srv.boards.Keys
			.Select(id => new BDArenaLeaderboardData { leaderboardId = id, leaderboardTitle = "Leaderboard " + id }).ToList();
		Raise(ref ArenaLeaderboardsGetLeaderboardsSuccessfullyCompletedEvent, h => h(list));
	}

	/// <summary>Scores from index from (0 = best), at most count of them.</summary>
	internal static void GetScores(int id, int from, int count)
	{
		BDArenaError error = NotSignedIn();
		Dictionary<int, int> board = null;
		if (error == null && !Srv.boards.TryGetValue(id, out board))
			error = new BDArenaError("No scores on leaderboard " + id);
		if (error != null)
		{
			Raise(ref ArenaLeaderboardsGetScoreForLeaderboardDidFailEvent, h => h(id, error));
			return;
		}
		List<BDArenaScoreData> page = board.OrderByDescending(e => e.Value).ThenBy(e => e.Key)
			.Skip(Math.Max(0, from)).Take(Math.Max(0, count))
			.Select(e => new BDArenaScoreData { playerData = S.players[e.Key], score = e.Value }).ToList();
		Raise(ref ArenaLeaderboardsGetScoreForLeaderboardSuccessfullyCompletedEvent, h => h(id, page));
	}

	/// <summary>mode 0: post (adds to the player's score), 1: set (replaces it), 2: highscore (keeps
	/// the higher one).</summary>
	internal static void UpdateScore(int score, int id, int mode)
	{
		BDArenaError error = NotSignedIn();
		if (error != null)
		{
			if (mode == 0) Raise(ref ArenaLeaderboardsPostScoreToLeaderboardDidFailEvent, h => h(id, error));
			else if (mode == 1) Raise(ref ArenaLeaderboardsSetScoreToLeaderboardDidFailEvent, h => h(id, error));
			else Raise(ref ArenaLeaderboardsSetHighscoreToLeaderboardDidFailEvent, h => h(id, error));
			return;
		}
		Dictionary<int, int> board;
		if (!Srv.boards.TryGetValue(id, out board))
			Srv.boards[id] = board = new Dictionary<int, int>();
		int auid = S.local.auid;
		int old;
		bool had = board.TryGetValue(auid, out old);
		bool overwrite = mode != 2 || !had || score > old;
		if (overwrite)
			board[auid] = mode == 0 ? old + score : score;
		SaveServer();
		int now = board[auid];
		int placement = Placement(board, now);
		if (mode == 0) Raise(ref ArenaLeaderboardsPostScoreSuccessfullyCompletedEvent, h => h(id, score, now, placement));
		else if (mode == 1) Raise(ref ArenaLeaderboardsSetScoreSuccessfullyCompletedEvent, h => h(id, now, placement));
		else Raise(ref ArenaLeaderboardsSetHighscoreSuccessfullyCompletedEvent, h => h(id, old, now, placement, overwrite));
	}
}
