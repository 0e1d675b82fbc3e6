using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

// The Arena samples' screens played from the player
public class ArenaSampleTests
{
	public ArenaSampleTests()
	{
		EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "arena-" + Guid.NewGuid().ToString("N"));
		Arena("1", "Ann", "");
		// the samples' reports are not the game's: the game's player data stays out of them
		PlayerData pd = GameLogicStatic.playerData;
		BDArenaConnectorManager.ArenaAchievementsReportAchievementSuccessfullyCompletedEvent -= pd.ReportAchSuccess;
		BDArenaConnectorManager.ArenaAchievementsReportAchievementDidFailEvent -= pd.ReportAchFailure;
	}

	static void Arena(string auid, string nickname, string players)
	{
		Environment.SetEnvironmentVariable("KOALA_ARENA_AUID", auid);
		Environment.SetEnvironmentVariable("KOALA_ARENA_NICKNAME", nickname);
		Environment.SetEnvironmentVariable("KOALA_ARENA_PLAYERS", players);
	}

	static string Play(string scene, params string[] lines) => Runner.Run(scene, "frames 2\n" + string.Join("\n", lines));

	static string Press(string label) => "gui-button " + label + "\nframes 1\ngui";

	static void Has(string log, params string[] parts)
	{
		foreach (string p in parts) Assert.Contains(p, log);
		Assert.DoesNotContain("player: ", log);
	}

	// consoles, local player, one and several players, ad requests
	[Fact]
	public void CoreSampleButtons()
	{
		Arena("7", "Ann", "25:Bao,31:Koko,49:Mei");
		Has(Play("CoreSample", Press("Console (All Sections)"), Press("Get Local Player Data"), Press("Get Data For Player"),
				Press("Get Data For Players"), Press("Play Ad Clip"), Press("Show Ad Interstitial")),
			"Arena Auth: Ann - alreadyMet: False", "Arena console - Me: Ann (auid 7)", "Arena console - Leaderboards: 0",
			"Arena console - Achievements: 0", "Arena Get Local Player: Ann", "Arena Get Player: Koko", "Arena Get Players: 3",
			"ad clip requested (True)", "interstitial requested");
	}

	// a score posted, then the boards and the board's scores listed after the scene loads again;
	// another player's later start places and sorts its scores against the first player's
	[Fact]
	public void LeaderboardsSamplePostsAndLists()
	{
		Has(Play("LeaderboardsSample", "gui-text 0 5", "gui-text 1 300", Press("Post Score For Leaderboard"),
				"scene LeaderboardsSample", "frames 2", Press("Get Leadeboards"), "gui-text 0 5", Press("Get Scores For Leaderboard")),
			"Label: Posted score: 300 - New score: 300 - Placement: 1", "Label: Title: Leaderboard 5\nLabel: ID: 5",
			"Label: Player: Ann\nLabel: Score: 300");
		Arena("25", "Bao", "");
		Has(Play("LeaderboardsSample", "gui-text 0 5", "gui-text 1 200", Press("Post Score For Leaderboard"),
				Press("Post Score For Leaderboard"), Press("Get Scores For Leaderboard"), "scene CoreSample", "frames 2",
				Press("Console (Leaderboards)")),
			"New score: 200 - Placement: 2", "New score: 400 - Placement: 1",
			"Label: Player: Bao\nLabel: Score: 400\nLabel: Player: Ann\nLabel: Score: 300",
			"Arena console - Leaderboards: 1\n  Leaderboard 5: 2 scores - my score 400, placement 1");
	}

	// text that is not a number (or too large) reports nothing and the screen still draws; progress
	// reported, then the list loaded with its points after the scene loads again; the console counts them for
	// this player, not for another
	[Fact]
	public void AchievementsSampleReportsAndLoads()
	{
		string log = Play("AchievementsSample", "gui-text 0 abc", "gui-text 1 50", Press("Report Achievement"), "gui-text 0 7",
			"gui-text 1 99999999999", Press("Report Achievement"));
		Has(log, "TextField[1]: 50\nButton: Report Achievement\nLabel: Insert an achievement id",
			"TextField[1]: 99999999999\nButton: Report Achievement\nLabel: Insert a completion percentage");
		Assert.DoesNotContain("ERROR: ", log);
		Assert.DoesNotContain("New achievement percentage", log);
		Has(Play("AchievementsSample", "gui-text 0 7", "gui-text 1 50", Press("Report Achievement"), "scene AchievementsSample",
				"frames 2", Press("Load Achievements"), "scene CoreSample", "frames 2", Press("Console (Achievements)")),
			"Label: New achievement percentage: 50", "Label: Achievement: Achievement 7\nLabel: ID: 7\nLabel: Points: 50",
			"Arena console - Achievements: 1\n  Achievement 7: 50%");
		Arena("25", "Bao", "");
		Has(Play("CoreSample", Press("Console (Achievements)")), "Arena console - Achievements: 0");
	}

	// connected at sign-in, a message sent in the joined room, rooms and player counts
	[Fact]
	public void ChatSampleSendsInJoinedRoom()
	{
		string log = Play("ChatSample", "gui-text 0 hello", Press("Send"), Press("Rooms list"), Press("Rooms list for player"),
			"seconds 1.1", "gui", "gui-toolbar 2", "frames 1", "gui");
		Has(log, "Arena Chat Connected", "Arena Chat Message Sent In Room: Room 1", "Arena Chat Rooms: 4\n",
			"Arena Chat Rooms: 4 For Auid: 1", "Label: Room 1 - Players: 1 - Global online players: 1\nToolbar: [Room 1] Room 2 Room 3 Room 4\nLabel: Ann (1): hello",
			"Toolbar: Room 1 Room 2 [Room 3] Room 4\nTextField[0]: hello");
	}

	// registered, channels subscribed and listed after the scene loads again, pushes sent (none while the
	// target is the placeholder or a name), a channel removed; another player's channels are its own, and a push
	// to a channel counts every player's devices
	[Fact]
	public void PushSampleSubscribesSendsUnsubscribes()
	{
		Arena("1", "Ann", "31:Koko");
		string log = Play("PushSample", "gui-text 0 news", Press("Subscribe"), "gui-text 0 sport", Press("Subscribe"), "scene PushSample",
				"frames 2", Press("Get Subscribed Channels"), "gui-text 1 Hi", Press("Send to Auid"), "gui-text 2 Koko",
				Press("Send to Auid"), "gui-text 2 31", Press("Send to Auid"), "gui-text 3 news", Press("Send to Channel"),
				"gui-text 0 news", Press("Unsubscribe"), Press("Get Subscribed Channels"));
		Has(log, "Label: My Auid: 1\nLabel: Push token: push-00000001\nLabel: Subscribed channels: \nnews\nsport\n\n",
			"TextField[2]: <Push Target Auid>\nButton: Send to Auid", "TextField[2]: Koko\nButton: Send to Auid",
			"Arena push #1 sent to player Koko (auid 31): Hi", "Arena push #2 sent to channel 'news' (1 subscribed devices): Hi",
			"Label: Subscribed channels: \nsport\n\n");
		Assert.DoesNotContain("ERROR: ", log);
		Arena("31", "Koko", "");
		Has(Play("PushSample", "gui-text 0 news", Press("Subscribe"), Press("Get Subscribed Channels"), "gui-text 1 Yo",
				"gui-text 3 sport", Press("Send to Channel")),
			"Label: Subscribed channels: \nnews\n\n", "sent to channel 'sport' (1 subscribed devices): Yo");
	}

	// the empty component starts and does nothing
	[Fact]
	public void PlaySampleStarts()
	{
		Assert.Equal("scene PlaySample\n/PlaySample: active=True pos=(0, 0, 0)\n",
			Play("PlaySample", "frames 3", "dump /PlaySample").Replace("\r", ""));
	}

	// Post adds to the score, set replaces it, set-highscore keeps the higher one
	[Fact]
	public void ScoreUpdateModes()
	{
		Has(Play("LeaderboardsSample", "gui-text 0 2", "gui-text 1 100", Press("Post Score For Leaderboard"),
				Press("Post Score For Leaderboard"), Press("Set Score For Leaderboard"), "gui-text 1 50",
				Press("Set Highscore For Leaderboard"), "gui-text 1 150", Press("Set Highscore For Leaderboard"),
				Press("Get Scores For Leaderboard")),
			"Posted score: 100 - New score: 200 - Placement: 1", "New score set: 100 - Placement: 1",
			"New highscore set: 100 - Placement: 1 - Did overwrite: False", "New highscore set: 150 - Placement: 1 - Did overwrite: True",
			"Label: Score: 150");
	}

	// Data for an unknown player fails; a batch with one unknown player fails whole
	[Fact]
	public void UnknownPlayerDataFails()
	{
		Arena("1", "Ann", "31:Koko");
		Has(Play("CoreSample", Press("Get Data For Players")), "Arena Get Players Failed: Unknown player auids 25, 49");
		Arena("1", "Ann", "");
		Has(Play("CoreSample", Press("Get Data For Player")), "Arena Get Player Failed: Unknown player auid 31");
	}
}
