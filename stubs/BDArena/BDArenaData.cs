// Stand-in for the Arena connector SDK's data types: plain records the in-memory service fills.

public class BDArenaPlayerData
{
	public int auid;
	public string nickname;
}

public class BDArenaError
{
	public string description;

	public BDArenaError(string description)
	{
		this.description = description;
	}
}

public class BDArenaLeaderboardData
{
	public int leaderboardId;
	public string leaderboardTitle;
}

public class BDArenaScoreData
{
	public BDArenaPlayerData playerData;
	public int score;
}

public class BDArenaAchievementData
{
	public int achievementId;
	public string achievementTitle;
	public float percentComplete;
	/// <summary>One point per whole percent completed.</summary>
	public int points;
}

public class BDArenaRoomData
{
	public string roomName;
	public int numberOfPlayers;
}

public class BDArenaPushData
{
	public string body;
}
