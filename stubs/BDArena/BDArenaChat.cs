// Stand-in for the Arena connector SDK's chat: the session's rooms (names ignore case), their
// members and messages; a message sent in a room reaches its members, this player included.
// Answers through BDArenaConnectorManager's events.
using System;
using System.Collections.Generic;
using System.Linq;

public static class BDArenaChat
{
	public static void Connect() { BDArenaConnectorManager.ChatConnect(); }
	public static bool IsConnected() { return BDArenaConnectorManager.ChatIsConnected(); }
	public static void GetRoomsList() { BDArenaConnectorManager.GetRooms(null); }
	public static void GetRoomsForPlayerWithAuid(int auid) { BDArenaConnectorManager.GetRooms(auid); }
	public static void JoinRoom(string roomName, bool createIfMissing) { BDArenaConnectorManager.JoinRoom(roomName, createIfMissing); }
	public static void SendMessageInRoom(string message, string roomName) { BDArenaConnectorManager.SendMessageInRoom(message, roomName); }
	public static void GetNumberOfPlayersInRoom(string roomName) { BDArenaConnectorManager.CountPlayers(roomName); }
	public static void GetNumberOfPlayersGlobal() { BDArenaConnectorManager.CountPlayers(null); }
}

public partial class BDArenaConnectorManager
{
	public static event Action ArenaChatConnectionEstabilishedEvent;
	public static event Action ArenaChatConnectionDidCloseEvent;
	public static event Action<BDArenaError> ArenaChatConnectionFailedEvent;
	public static event Action<BDArenaError> ArenaChatRequestDidFailEvent;
	public static event Action<string, int, List<BDArenaPlayerData>> ArenaChatRoomJoinedEvent;
	public static event Action<BDArenaPlayerData, string> ArenaChatPlayerJoinedRoomEvent;
	public static event Action<BDArenaPlayerData, string> ArenaChatPlayerLeftRoomEvent;
	public static event Action<string> ArenaChatMessageSuccessfullySentInRoomEvent;
	public static event Action<int> ArenaChatMessageSuccessfullySentToPlayerEvent;
	public static event Action<int> ArenaChatMessageFailedToSendBecauseLocalPlayerIsIgnoredByTargetPlayerEvent;
	public static event Action<string, string, BDArenaPlayerData> ArenaChatNewMessageReceivedInRoomFromPlayerEvent;
	public static event Action<List<BDArenaRoomData>> ArenaChatRoomsListReceivedEvent;
	public static event Action<List<BDArenaRoomData>, int> ArenaChatRoomsListReceivedForPlayerEvent;
	public static event Action<int, string> ArenaChatNumberOfPlayersInRoomEvent;
	public static event Action<int> ArenaChatNumberOfPlayersGlobalEvent;

	internal static bool ChatIsConnected()
	{
		return S.local != null && S.chatOnline.Contains(S.local.auid);
	}

	internal static void ChatConnect()
	{
		BDArenaError error = NotSignedIn();
		if (error != null)
		{
			Raise(ref ArenaChatConnectionFailedEvent, h => h(error));
			return;
		}
		S.chatOnline.Add(S.local.auid);
		Raise(ref ArenaChatConnectionEstabilishedEvent, h => h());
	}

	/// <summary>False, after raising the request failure, when chat is not connected.</summary>
	static bool ChatReady(string request)
	{
		if (ChatIsConnected())
			return true;
		ChatFail(request + ": chat not connected");
		return false;
	}

	static void ChatFail(string description)
	{
		BDArenaError error = new BDArenaError(description);
		Raise(ref ArenaChatRequestDidFailEvent, h => h(error));
	}

	/// <summary>Every room, or the rooms that player auid is in when auid has a value.</summary>
	internal static void GetRooms(int? auid)
	{
		if (!ChatReady("Rooms list"))
			return;
		if (auid.HasValue && !S.players.ContainsKey(auid.Value))
		{
			ChatFail("Rooms list: unknown player auid " + auid.Value);
			return;
		}
		List<BDArenaRoomData> rooms = S.rooms.Values
			.Where(r => !auid.HasValue || r.members.Any(m => m.auid == auid.Value))
			.Select(r => new BDArenaRoomData { roomName = r.name, numberOfPlayers = r.members.Count }).ToList();
		if (auid.HasValue)
			Raise(ref ArenaChatRoomsListReceivedForPlayerEvent, h => h(rooms, auid.Value));
		else
			Raise(ref ArenaChatRoomsListReceivedEvent, h => h(rooms));
	}

	internal static void JoinRoom(string roomName, bool createIfMissing)
	{
		if (!ChatReady("Join room " + roomName))
			return;
		Room room;
		if (!S.rooms.TryGetValue(roomName, out room))
		{
			if (!createIfMissing)
			{
				ChatFail("Join room: no room " + roomName);
				return;
			}
			S.rooms[roomName] = room = new Room { name = roomName };
		}
		if (!room.members.Contains(S.local))
			room.members.Add(S.local);
		List<BDArenaPlayerData> members = new List<BDArenaPlayerData>(room.members);
		Raise(ref ArenaChatRoomJoinedEvent, h => h(room.name, members.Count, members));
	}

	internal static void SendMessageInRoom(string message, string roomName)
	{
		if (!ChatReady("Send message in " + roomName))
			return;
		Room room;
		if (!S.rooms.TryGetValue(roomName, out room) || !room.members.Contains(S.local))
		{
			ChatFail("Send message: not in room " + roomName);
			return;
		}
		BDArenaPlayerData from = S.local;
		Raise(ref ArenaChatMessageSuccessfullySentInRoomEvent, h => h(room.name));
		Raise(ref ArenaChatNewMessageReceivedInRoomFromPlayerEvent, h => h(message, room.name, from));
	}

	/// <summary>Players in roomName (0 for a room nobody is in), or online in chat when roomName is null.</summary>
	internal static void CountPlayers(string roomName)
	{
		if (!ChatReady("Number of players"))
			return;
		if (roomName == null)
		{
			int online = S.chatOnline.Count;
			Raise(ref ArenaChatNumberOfPlayersGlobalEvent, h => h(online));
			return;
		}
		Room room;
		int count = S.rooms.TryGetValue(roomName, out room) ? room.members.Count : 0;
		Raise(ref ArenaChatNumberOfPlayersInRoomEvent, h => h(count, roomName));
	}
}
