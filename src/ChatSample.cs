/*
 * Runs a chat screen over four fixed rooms. Once the local player is authenticated it connects to
 * chat. When the connection is made it joins every room and starts polling once a second for the
 * global and current-room player counts. Incoming room messages are appended to a per-room list in
 * messagesReceived, keyed by the lower-cased room name. OnGUI shows the selected room's messages,
 * the counts, a send field and buttons for the profile console and room lists. All handlers are
 * subscribed in Start and removed in OnDestroy, and many of them only log.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChatSample : MonoBehaviour {
	
	/// <summary>
	/// Index into roomNames chosen by the toolbar; it also decides which room's messages are shown
	/// and which room's player count is requested.
	/// </summary>
	private int currentRoomIndex = 0;
	/// <summary>
	/// Keys are lower-cased room names, for example "room 1"; Start creates one list per room, so
	/// lookups for any of the four names find a list.
	/// </summary>
	private Dictionary<string, List<string>> messagesReceived;
	/// <summary>
	/// Last reported count for the selected room; after a room switch it shows the old room's count
	/// until the next poll answers.
	/// </summary>
	private int numberOfPlayers = 0;
	private int numberOfPlayersGlobal = 0;
	private GUIStyle centeredTextStyle;
	private GUIStyle textStyle;
	private GUIStyle buttonStyle;
	private GUIStyle textFieldStyle;
	private Vector2 scrollPosition;
	/// <summary>
	/// Serves both as toolbar labels and as the exact names passed to JoinRoom, SendMessageInRoom
	/// and GetNumberOfPlayersInRoom.
	/// </summary>
	private string[] roomNames = new string[]{"Room 1", "Room 2", "Room 3", "Room 4"};
	private string messageToSend = string.Empty;
	
	// === Cycle ===
	
	void Start() {
		messagesReceived = new Dictionary<string, List<string>>();
		foreach (string room in roomNames) {
			// Lower-cased here and again at every lookup, so a room named "ROOM 2" in an event
			// maps to the same list as "Room 2".
			messagesReceived.Add(room.ToLower(), new List<string>());
		}
		centeredTextStyle = new GUIStyle();
		centeredTextStyle.alignment = TextAnchor.MiddleCenter;
		centeredTextStyle.fontSize = 22;
		textStyle = new GUIStyle();
		textStyle.normal.textColor = Color.white;
		textStyle.fontSize = 22;
		BDArenaConnectorManager.ArenaConnectorAuthReceivedForLocalPlayerEvent += ArenaAuth;
		BDArenaConnectorManager.ArenaConnectorAuthFailedForLocalPlayerEvent += ArenaAuthFailed;
		BDArenaConnectorManager.ArenaChatConnectionEstabilishedEvent += ChatConnected;
		BDArenaConnectorManager.ArenaChatConnectionDidCloseEvent += ChatDisconnected;
		BDArenaConnectorManager.ArenaChatConnectionFailedEvent += ChatConnectionFailed;
		BDArenaConnectorManager.ArenaChatRequestDidFailEvent += ChatRequestFailed;
		BDArenaConnectorManager.ArenaChatRoomJoinedEvent += RoomJoined;
		BDArenaConnectorManager.ArenaChatPlayerJoinedRoomEvent += PlayerJoinedRoom;
		BDArenaConnectorManager.ArenaChatPlayerLeftRoomEvent += PlayerLeftRoom;
		BDArenaConnectorManager.ArenaChatMessageSuccessfullySentInRoomEvent += MessageSent;
		BDArenaConnectorManager.ArenaChatMessageSuccessfullySentToPlayerEvent += MessageSentToPlayer;
		BDArenaConnectorManager.ArenaChatMessageFailedToSendBecauseLocalPlayerIsIgnoredByTargetPlayerEvent += MessageNotSentBecausePlayerIsIgnoringMe;
		BDArenaConnectorManager.ArenaChatNewMessageReceivedInRoomFromPlayerEvent += MessageReceivedInRoom;
		BDArenaConnectorManager.ArenaChatRoomsListReceivedEvent += RoomsList;
		BDArenaConnectorManager.ArenaChatRoomsListReceivedForPlayerEvent += RoomsListForPlayer;
		BDArenaConnectorManager.ArenaChatNumberOfPlayersInRoomEvent += NumberOfPLayersInRoom;
		BDArenaConnectorManager.ArenaChatNumberOfPlayersGlobalEvent += NumberOfPLayersGlobal;
	}
	
	void OnGUI() {
		if (buttonStyle == null) {
			buttonStyle = GUI.skin.GetStyle("button");
			buttonStyle.fontSize = 22;
		}
		if (textFieldStyle == null) {
			textFieldStyle = GUI.skin.GetStyle("textfield");
			textFieldStyle.fontSize = 22;
		}
		GUILayout.BeginArea(new Rect(10, 20, Screen.width - 20, Screen.height - 40));
		GUILayout.BeginVertical();
		// Until BDArenaChat.IsConnected() reports true, the header shows only "Connecting..." and
		// no counts.
		if (BDArenaChat.IsConnected() == false) {
			GUILayout.Label("Connecting...", centeredTextStyle);
		}
		else {
			GUILayout.Label(roomNames[currentRoomIndex] + " - Players: " + numberOfPlayers + " - Global online players: " + numberOfPlayersGlobal, centeredTextStyle);
		}
		GUILayout.Space(20);
		int prevRoomIndex = currentRoomIndex;
		// Toolbar returns the clicked index; comparing it with the earlier value detects a switch,
		// and the scroll is reset so the new room's messages start at the top instead of at the
		// previous room's offset.
		currentRoomIndex = GUILayout.Toolbar(currentRoomIndex, roomNames, buttonStyle, GUILayout.Height(100), GUILayout.ExpandWidth(true));
		if (currentRoomIndex != prevRoomIndex) {
			scrollPosition = Vector2.zero;
		}
		GUILayout.Space(20);
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUI.skin.GetStyle("button"), GUILayout.Height(400), GUILayout.ExpandWidth(true));
		GUILayout.Space(10);
		// Same lower-casing as in Start, so the key always matches.
		List<string> roomMessages = messagesReceived[roomNames[currentRoomIndex].ToLower()];
		foreach (string message in roomMessages) {
			GUILayout.Label(message, textStyle);
		}
		GUILayout.Space(10);
		GUILayout.EndScrollView();
		GUILayout.Space(20);
		messageToSend = GUILayout.TextField(messageToSend, textFieldStyle, GUILayout.Height(50), GUILayout.ExpandWidth(true));
		if (GUILayout.Button("Send", GUILayout.Height(50))) {
			// Sends the current field text to the selected room; the field keeps its text after
			// sending, and delivery is reported through MessageSent.
			BDArenaChat.SendMessageInRoom(messageToSend, roomNames[currentRoomIndex]);
		}
		GUILayout.Space(40);
		if (GUILayout.Button("Profile", GUILayout.Height(50))) {
			// Same flags as the "Console (Me)" button in CoreSample.
			BDArenaConnectorCore.ShowConsole(true, false, false);
		}
		GUILayout.Space(40);
		if (GUILayout.Button("Rooms list", GUILayout.Height(50))) {
			BDArenaChat.GetRoomsList();
		}
		if (GUILayout.Button("Rooms list for player", GUILayout.Height(50))) {
			// Asks for the rooms of the local player's auid; the reply only reaches
			// RoomsListForPlayer, which logs its count.
			BDArenaChat.GetRoomsForPlayerWithAuid(BDArenaConnectorCore.GetLocalPlayerData().auid);
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	void OnDestroy() {
		BDArenaConnectorManager.ArenaConnectorAuthReceivedForLocalPlayerEvent -= ArenaAuth;
		BDArenaConnectorManager.ArenaConnectorAuthFailedForLocalPlayerEvent -= ArenaAuthFailed;
		BDArenaConnectorManager.ArenaChatConnectionEstabilishedEvent -= ChatConnected;
		BDArenaConnectorManager.ArenaChatConnectionDidCloseEvent -= ChatDisconnected;
		BDArenaConnectorManager.ArenaChatConnectionFailedEvent -= ChatConnectionFailed;
		BDArenaConnectorManager.ArenaChatRequestDidFailEvent -= ChatRequestFailed;
		BDArenaConnectorManager.ArenaChatRoomJoinedEvent -= RoomJoined;
		BDArenaConnectorManager.ArenaChatPlayerJoinedRoomEvent -= PlayerJoinedRoom;
		BDArenaConnectorManager.ArenaChatPlayerLeftRoomEvent -= PlayerLeftRoom;
		BDArenaConnectorManager.ArenaChatMessageSuccessfullySentInRoomEvent -= MessageSent;
		BDArenaConnectorManager.ArenaChatMessageSuccessfullySentToPlayerEvent -= MessageSentToPlayer;
		BDArenaConnectorManager.ArenaChatMessageFailedToSendBecauseLocalPlayerIsIgnoredByTargetPlayerEvent -= MessageNotSentBecausePlayerIsIgnoringMe;
		BDArenaConnectorManager.ArenaChatNewMessageReceivedInRoomFromPlayerEvent -= MessageReceivedInRoom;
		BDArenaConnectorManager.ArenaChatRoomsListReceivedEvent -= RoomsList;
		BDArenaConnectorManager.ArenaChatRoomsListReceivedForPlayerEvent -= RoomsListForPlayer;
		BDArenaConnectorManager.ArenaChatNumberOfPlayersInRoomEvent -= NumberOfPLayersInRoom;
		BDArenaConnectorManager.ArenaChatNumberOfPlayersGlobalEvent -= NumberOfPLayersGlobal;
	}
	
	// === Events ===

	void RequestGlobalNumberOfPlayer() {
		BDArenaChat.GetNumberOfPlayersGlobal();
	}
	
	void RequestNumberOfPlayerForCurrentRoom() {
		BDArenaChat.GetNumberOfPlayersInRoom(roomNames[currentRoomIndex]);
	}
	
	// === Handlers ===
	
	void ArenaAuth(BDArenaPlayerData player, bool alreadyMet, bool isOffline) {
		Debug.Log("Arena Auth: " + player.nickname + " - alreadyMet: " + alreadyMet + " - offline: " + isOffline);
		// Chat connection is opened only after authentication succeeds; a failed authentication
		// just logs and never connects.
		BDArenaChat.Connect();
	}
	
	void ArenaAuthFailed(BDArenaError error) {
		Debug.Log("Arena Auth Failed: " + error.description);
	}
	
	void ChatConnected() {
		Debug.Log("Arena Chat Connected");
		// Joining all rooms, not just the selected one, lets messages for every room accumulate
		// while another room is on screen.
		foreach (string room in roomNames) {
			BDArenaChat.JoinRoom(room, true);
		}
		// First call after 1 second, then every second; the count requests begin only once chat is
		// connected.
		InvokeRepeating("RequestGlobalNumberOfPlayer", 1, 1);
		InvokeRepeating("RequestNumberOfPlayerForCurrentRoom", 1, 1);
	}
	
	void ChatDisconnected() {
		Debug.Log("Arena Chat Disconnected");
	}
	
	void ChatConnectionFailed(BDArenaError error) {
		Debug.Log("Arena Chat Connection Failed: " + error.description);
	}
	
	void ChatRequestFailed(BDArenaError error) {
		Debug.Log("Arena Chat Request Failed: " + error.description);
	}
	
	/// <summary>
	/// Subscribed but empty: joins and leaves change nothing on screen, and the counts come only
	/// from the polled requests.
	/// </summary>
	void RoomJoined(string roomName, int numberOfPlayers, List<BDArenaPlayerData> players) {
		
	} 
	
	void PlayerJoinedRoom(BDArenaPlayerData player, string roomName) {
		
	}
	
	void PlayerLeftRoom(BDArenaPlayerData player, string roomName) {
		
	}
	
	void NumberOfPLayersInRoom(int numberOfPlayers, string roomName) {
		// Replies for any room other than the one currently selected are dropped, including a late
		// reply for a room the user has just left; the name is compared exactly as written in
		// roomNames.
		if (roomName == roomNames[currentRoomIndex]) {
			this.numberOfPlayers = numberOfPlayers;
		}
	}
	
	void NumberOfPLayersGlobal(int numberOfPlayers) {
		numberOfPlayersGlobal = numberOfPlayers;
	}
	
	void MessageSent(string roomName) {
		Debug.Log("Arena Chat Message Sent In Room: " + roomName);
	}
	
	void MessageSentToPlayer(int targetAuid) {
		Debug.Log("Arena Chat Message Sent To Player: " + targetAuid);
	}
	
	void MessageNotSentBecausePlayerIsIgnoringMe(int targetAuid) {
		Debug.Log("Arena Chat Message Not Sent To Player Because Player Is Ignoring Me: " + targetAuid);
	}
	
	void MessageReceivedInRoom(string message, string roomName, BDArenaPlayerData player) {
		List<string> roomMessages = messagesReceived[roomName.ToLower()];
		// Each stored line reads as nickname, auid in brackets, then the text, for example "Ann
		// (42): hello".
		roomMessages.Add(player.nickname + " (" + player.auid + "): " + message);
	}
	
	/// <summary>
	/// Only the number of rooms is logged; the room data itself is not kept.
	/// </summary>
	void RoomsList(List<BDArenaRoomData> rooms) {
		Debug.Log("Arena Chat Rooms: " + rooms.Count);
	}
	
	void RoomsListForPlayer(List<BDArenaRoomData> rooms, int auid) {
		Debug.Log("Arena Chat Rooms: " + rooms.Count + " For Auid: " + auid);
	}
}
