// Stand-in for the Arena connector SDK: a local Arena service. The manager component starts the
// connector on its first frame (after every Start has subscribed): a new session, the local player
// authenticated and the auth event raised. Any SDK call made with no session starts one the same way.
// What a server keeps (the players who signed in, every player's scores on the boards, each player's
// achievements and push channels) lives outside the session, saved in arena-server.json in the save folder.
// Answers are raised synchronously, inside the call, through the static events below.
// Settings: KOALA_ARENA_AUID (default 1), KOALA_ARENA_NICKNAME (default "Player"), KOALA_ARENA_PLAYERS (other players
// the service knows, "auid:nickname,auid:nickname", default none).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public partial class BDArenaConnectorManager : MonoBehaviour
{
	public static event Action<BDArenaPlayerData, bool, bool> ArenaConnectorAuthReceivedForLocalPlayerEvent;
	public static event Action<BDArenaError> ArenaConnectorAuthFailedForLocalPlayerEvent;
	public static event Action<BDArenaPlayerData> ArenaConnectorProfileDidChangeForPlayerEvent;
	public static event Action<BDArenaPlayerData> ArenaConnectorGetPlayerDataSuccessfullyCompletedEvent;
	public static event Action<BDArenaError> ArenaConnectorGetPlayerDataFailedEvent;
	public static event Action<List<BDArenaPlayerData>> ArenaConnectorGetPlayersDataSuccessfullyCompletedEvent;
	public static event Action<BDArenaError> ArenaConnectorGetPlayersDataFailedEvent;

	class Room
	{
		public string name;
		public List<BDArenaPlayerData> members = new List<BDArenaPlayerData>();
	}

	class Session
	{
		public BDArenaPlayerData local;
		public Dictionary<int, BDArenaPlayerData> players = new Dictionary<int, BDArenaPlayerData>();
		public Dictionary<string, Room> rooms = new Dictionary<string, Room>(StringComparer.OrdinalIgnoreCase);
		public HashSet<int> chatOnline = new HashSet<int>();
		public string pushToken;
		public int pushesSent;
	}

	/// <summary>The server's saved data; boards: board id -> auid -> score; the others by auid.</summary>
	class Server
	{
		public Dictionary<int, string> players = new Dictionary<int, string>();
		public SortedDictionary<int, Dictionary<int, int>> boards = new SortedDictionary<int, Dictionary<int, int>>();
		public Dictionary<int, SortedDictionary<int, float>> achievements = new Dictionary<int, SortedDictionary<int, float>>();
		public Dictionary<int, List<string>> channels = new Dictionary<int, List<string>>();
	}

	static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
	static Server server;
	static string serverFolder;
	static Session session;
	bool connectorStarted;

	static Session S
	{
		get
		{
			if (session == null)
				StartConnector();
			return session;
		}
	}

	static string ServerFile => Path.Combine(EngineHost.PersistentDataPath, "arena-server.json");

	/// <summary>The server of the current save folder, read from its file when the folder changes or a
	/// connector starts.</summary>
	static Server Srv
	{
		get
		{
			if (serverFolder != EngineHost.PersistentDataPath)
			{
				serverFolder = EngineHost.PersistentDataPath;
				server = File.Exists(ServerFile) ? JsonSerializer.Deserialize<Server>(File.ReadAllText(ServerFile), json) : new Server();
			}
			return server;
		}
	}

	static void SaveServer()
	{
		Directory.CreateDirectory(EngineHost.PersistentDataPath);
		File.WriteAllText(ServerFile, JsonSerializer.Serialize(Srv, json));
	}

	/// <summary>The local player's entry in one of the server's per-player tables (made when missing).</summary>
	static V Mine<V>(Dictionary<int, V> table) where V : new()
	{
		V v;
		if (!table.TryGetValue(S.local.auid, out v))
			table[S.local.auid] = v = new V();
		return v;
	}

	void Update()
	{
		if (!connectorStarted)
		{
			connectorStarted = true;
			StartConnector();
		}
	}

	/// <summary>New session: the server read again from its file, the known players from the settings and
	/// those who signed in to the server, then the local player's sign-in and the push registration of
	/// this device.</summary>
	static void StartConnector()
	{
		session = new Session();
		serverFolder = null;
		foreach (string entry in EngineHost.Setting("KOALA_ARENA_PLAYERS", "").Split(',', StringSplitOptions.RemoveEmptyEntries))
		{
			string[] parts = entry.Split(':', 2);
			int id;
			if (parts.Length == 2 && int.TryParse(parts[0].Trim(), out id))
				session.players[id] = new BDArenaPlayerData { auid = id, nickname = parts[1].Trim() };
		}
		foreach (KeyValuePair<int, string> p in Srv.players)
			session.players[p.Key] = new BDArenaPlayerData { auid = p.Key, nickname = p.Value };
		string auidSetting = EngineHost.Setting("KOALA_ARENA_AUID", "1");
		int auid;
		if (!int.TryParse(auidSetting, out auid) || auid <= 0)
		{
			BDArenaError error = new BDArenaError("Authentication failed: invalid auid '" + auidSetting + "'");
			Raise(ref ArenaConnectorAuthFailedForLocalPlayerEvent, h => h(error));
			Raise(ref ArenaPushRegisterDeviceTokenDidFailEvent, h => h(string.Empty, error));
			return;
		}
		session.local = new BDArenaPlayerData { auid = auid, nickname = EngineHost.Setting("KOALA_ARENA_NICKNAME", "Player") };
		session.players[auid] = session.local;
		Srv.players[auid] = session.local.nickname;
		SaveServer();
		// Whether this device has signed in this player before.
		string metKey = "BDArenaMet_" + auid;
		bool alreadyMet = PlayerPrefs.GetInt(metKey, 0) == 1;
		PlayerPrefs.SetInt(metKey, 1);
		Raise(ref ArenaConnectorAuthReceivedForLocalPlayerEvent, h => h(session.local, alreadyMet, false));
		session.pushToken = "push-" + auid.ToString("x8");
		Raise(ref ArenaPushRegisterDeviceDidSucceedEvent, h => h(session.pushToken));
	}

	/// <summary>Calls each handler; handlers of destroyed components are dropped.</summary>
	static void Raise<T>(ref T handlers, Action<T> call) where T : Delegate
	{
		if (handlers == null)
			return;
		foreach (Delegate d in handlers.GetInvocationList())
		{
			if (d.Target is UnityEngine.Object target && target == null)
				handlers = (T)Delegate.Remove(handlers, d);
			else
				call((T)d);
		}
	}

	/// <summary>The error for a request made while no local player is signed in, else null.</summary>
	static BDArenaError NotSignedIn()
	{
		return S.local == null ? new BDArenaError("Local player not authenticated") : null;
	}

	internal static BDArenaPlayerData GetLocalPlayerData()
	{
		return S.local;
	}

	internal static void GetDataForPlayer(int auid)
	{
		BDArenaError error = NotSignedIn();
		BDArenaPlayerData player = null;
		if (error == null && !S.players.TryGetValue(auid, out player))
			error = new BDArenaError("Unknown player auid " + auid);
		if (error != null)
			Raise(ref ArenaConnectorGetPlayerDataFailedEvent, h => h(error));
		else
			Raise(ref ArenaConnectorGetPlayerDataSuccessfullyCompletedEvent, h => h(player));
	}

	internal static void GetDataForPlayers(int[] auids)
	{
		BDArenaError error = NotSignedIn();
		List<BDArenaPlayerData> found = new List<BDArenaPlayerData>();
		List<string> unknown = new List<string>();
		foreach (int auid in auids)
		{
			BDArenaPlayerData player;
			if (S.players.TryGetValue(auid, out player))
				found.Add(player);
			else
				unknown.Add(auid.ToString());
		}
		if (error == null && unknown.Count > 0)
			error = new BDArenaError("Unknown player auids " + string.Join(", ", unknown));
		if (error != null)
			Raise(ref ArenaConnectorGetPlayersDataFailedEvent, h => h(error));
		else
			Raise(ref ArenaConnectorGetPlayersDataSuccessfullyCompletedEvent, h => h(found));
	}

	internal static void ShowConsole(bool me, bool leaderboards, bool achievements)
	{
		if (S.local == null)
		{
			Debug.Log("Arena console: no player signed in");
			return;
		}
		if (me)
			Debug.Log("Arena console - Me: " + S.local.nickname + " (auid " + S.local.auid + ")");
		if (leaderboards)
		{
			Debug.Log("Arena console - Leaderboards: " + Srv.boards.Count);
			foreach (KeyValuePair<int, Dictionary<int, int>> board in Srv.boards)
			{
				int score;
				string mine = board.Value.TryGetValue(S.local.auid, out score)
					? " - my score " + score + ", placement " + Placement(board.Value, score) : "";
				Debug.Log("  Leaderboard " + board.Key + ": " + board.Value.Count + " scores" + mine);
			}
		}
		if (achievements)
		{
			Debug.Log("Arena console - Achievements: " + Mine(Srv.achievements).Count);
			foreach (KeyValuePair<int, float> ach in Mine(Srv.achievements))
				Debug.Log("  Achievement " + ach.Key + ": " + ach.Value + "%");
		}
	}
}
