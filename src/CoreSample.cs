/*
 * Provides a test screen of buttons that call BDArenaConnectorCore to open the console, look up
 * player data and request ads. Local player data is returned directly and logged on the spot.
 * Lookups of other players answer through BDArenaConnectorManager events, whose handlers only log
 * the result or the error description. Handlers are subscribed in Start and removed in OnDestroy
 * so a destroyed object receives no callbacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CoreSample : MonoBehaviour {
	
	// === Cycle ===
	
	void Start() {
		BDArenaConnectorManager.ArenaConnectorAuthReceivedForLocalPlayerEvent += ArenaAuth;
		BDArenaConnectorManager.ArenaConnectorAuthFailedForLocalPlayerEvent += ArenaAuthFailed;
		BDArenaConnectorManager.ArenaConnectorProfileDidChangeForPlayerEvent += ArenaProfileChanged;
		BDArenaConnectorManager.ArenaConnectorGetPlayerDataSuccessfullyCompletedEvent += ArenaGetPlayerData;
		BDArenaConnectorManager.ArenaConnectorGetPlayerDataFailedEvent += ArenaGetPlayerDataFailed;
		BDArenaConnectorManager.ArenaConnectorGetPlayersDataSuccessfullyCompletedEvent += ArenaGetPlayersData;
		BDArenaConnectorManager.ArenaConnectorGetPlayersDataFailedEvent += ArenaGetPlayersDataFailed;
	}
	
	void OnGUI() {
		GUILayout.BeginArea(new Rect(10, 20, Screen.width - 20, Screen.height - 40));
		GUILayout.BeginVertical();
	    // ShowConsole takes three flags; going by the button labels, the first selects Me, the
	    // second Leaderboards and the third Achievements, and this button passes all three.
	    if (GUILayout.Button("Console (All Sections)", GUILayout.ExpandWidth(true), GUILayout.Height(50))) {
	    	BDArenaConnectorCore.ShowConsole(true, true, true);
	    }
		GUILayout.Space(20);
		if (GUILayout.Button("Console (Me)", GUILayout.ExpandWidth(true), GUILayout.Height(50))) {
	    	BDArenaConnectorCore.ShowConsole(true, false, false);
	    }
		GUILayout.Space(20);
		if (GUILayout.Button("Console (Leaderboards)", GUILayout.ExpandWidth(true), GUILayout.Height(50))) {
	    	BDArenaConnectorCore.ShowConsole(false, true, false);
	    }
		GUILayout.Space(20);
		if (GUILayout.Button("Console (Achievements)", GUILayout.ExpandWidth(true), GUILayout.Height(50))) {
	    	BDArenaConnectorCore.ShowConsole(false, false, true);
	    }
		GUILayout.Space(80);
		if (GUILayout.Button("Get Local Player Data", GUILayout.ExpandWidth(true), GUILayout.Height(50))) {
	    	// Returned at once rather than through an event, so it is logged right here.
	    	BDArenaPlayerData localPlayer = BDArenaConnectorCore.GetLocalPlayerData();
			Debug.Log ("Arena Get Local Player: " + localPlayer.nickname);
	    }
		GUILayout.Space(20);
		if (GUILayout.Button("Get Data For Player", GUILayout.ExpandWidth(true), GUILayout.Height(50))) {
	    	// Fixed ID literal; the answer comes back in ArenaGetPlayerData or
	    	// ArenaGetPlayerDataFailed.
	    	BDArenaConnectorCore.GetDataForPlayer(31);
	    }
		GUILayout.Space(20);
		if (GUILayout.Button("Get Data For Players", GUILayout.ExpandWidth(true), GUILayout.Height(50))) {
	    	// Three IDs go in one request; success delivers a single list to ArenaGetPlayersData,
	    	// which logs only its count, for example 3.
	    	BDArenaConnectorCore.GetDataForPlayers(new int[]{25, 31, 49});
	    }
		GUILayout.Space(40);
		if (GUILayout.Button("Play Ad Clip", GUILayout.Height(50))) {
	    	// No handler in this class listens for the outcome of either ad request.
	    	BDArenaConnectorCore.RequestAdClip(true);
	    }
		if (GUILayout.Button("Show Ad Interstitial", GUILayout.Height(50))) {
	    	BDArenaConnectorCore.RequestInterstitial();
	    }
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	void OnDestroy() {
		BDArenaConnectorManager.ArenaConnectorAuthReceivedForLocalPlayerEvent -= ArenaAuth;
		BDArenaConnectorManager.ArenaConnectorAuthFailedForLocalPlayerEvent -= ArenaAuthFailed;
		BDArenaConnectorManager.ArenaConnectorProfileDidChangeForPlayerEvent -= ArenaProfileChanged;
		BDArenaConnectorManager.ArenaConnectorGetPlayerDataSuccessfullyCompletedEvent -= ArenaGetPlayerData;
		BDArenaConnectorManager.ArenaConnectorGetPlayerDataFailedEvent -= ArenaGetPlayerDataFailed;
		BDArenaConnectorManager.ArenaConnectorGetPlayersDataSuccessfullyCompletedEvent -= ArenaGetPlayersData;
		BDArenaConnectorManager.ArenaConnectorGetPlayersDataFailedEvent -= ArenaGetPlayersDataFailed;
	}
	
	// === Handlers ===
	
	private void ArenaAuth(BDArenaPlayerData player, bool alreadyMet, bool isOffline) {
		// Only logs here; unlike ChatSample, this screen starts nothing after authentication.
		Debug.Log("Arena Auth: " + player.nickname + " - alreadyMet: " + alreadyMet + " - offline: " + isOffline);
	}
	
	private void ArenaAuthFailed(BDArenaError error) {
		Debug.Log("Arena Auth Failed: " + error.description);
	}
	
	/// <summary>
	/// Logs the nickname from the changed profile; no state is kept.
	/// </summary>
	private void ArenaProfileChanged(BDArenaPlayerData player) {
		Debug.Log("Arena Player Changed: " + player.nickname);
	}
	
	private void ArenaGetPlayerData(BDArenaPlayerData player) {
		Debug.Log ("Arena Get Player: " + player.nickname);
	}
	
	private void ArenaGetPlayerDataFailed(BDArenaError error) {
		Debug.Log ("Arena Get Player Failed: " + error.description);
	}
	
	private void ArenaGetPlayersData(List<BDArenaPlayerData> players) {
		Debug.Log ("Arena Get Players: " + players.Count);
	}
	
	private void ArenaGetPlayersDataFailed(BDArenaError error) {
		Debug.Log ("Arena Get Players Failed: " + error.description);
	}
}
