/*
 * Runs a Unity immediate-mode screen for trying leaderboard calls. OnGUI redraws the controls on
 * every GUI pass, and its buttons start requests through BDArenaLeaderboards. The answers arrive
 * later through static BDArenaConnectorManager events that Start attaches and OnDestroy detaches.
 * The two list handlers refill listItems and set listForLeaderboard, which OnGUI reads to pick
 * each row's keys. The three update handlers report through arenaMessage instead, and failures go
 * only to the debug log.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LeaderboardsSample : MonoBehaviour
{
	/// <summary>
	/// Each entry holds one row's text: keys title and id after a leaderboard list, or nickname and
	/// score after a score list. Start creates it and OnGUI walks it, so OnGUI relies on Start
	/// having run first.
	/// </summary>
	private List<Dictionary<string, string>> listItems;
	/// <summary>
	/// Set by the same handler that refills listItems, so it matches the keys present. OnGUI
	/// indexes rows by key, and a row lacking the asked key would throw.
	/// </summary>
	private bool listForLeaderboard;
	private GUIStyle centeredTextStyle;
	private GUIStyle textStyle, buttonStyle, textFieldStyle;
	
	private Vector2 scrollPosition;
	
	/// <summary>
	/// Keeps its text until a validation error or an update success replaces it, because the
	/// failure handlers leave it alone.
	/// </summary>
	private string arenaMessage = string.Empty;
	
	private string textFieldValue = string.Empty;
	private string scoreFieldValue = string.Empty;
	
	void Start ()
	{
		listItems = new List<Dictionary<string, string>>();
		
		centeredTextStyle = new GUIStyle();
        centeredTextStyle.alignment = TextAnchor.MiddleCenter;
        centeredTextStyle.fontSize = 22;
		
		textStyle = new GUIStyle();
		textStyle.normal.textColor = Color.white;
		textStyle.fontSize = 22;
		
		// Start adds handlers to static events and OnDestroy removes them, so the manager does not
		// keep holding this component.
		BDArenaConnectorManager.ArenaLeaderboardsGetLeaderboardsDidFailEvent += GetLeaderboardsFailure;
		BDArenaConnectorManager.ArenaLeaderboardsGetLeaderboardsSuccessfullyCompletedEvent += GetLeaderboardsSuccess;
		
		BDArenaConnectorManager.ArenaLeaderboardsGetScoreForLeaderboardDidFailEvent += GetScoreFailure;
		BDArenaConnectorManager.ArenaLeaderboardsGetScoreForLeaderboardSuccessfullyCompletedEvent += GetScoreSuccess;
		
		BDArenaConnectorManager.ArenaLeaderboardsPostScoreToLeaderboardDidFailEvent += UpdateScoreFailure;
		BDArenaConnectorManager.ArenaLeaderboardsPostScoreSuccessfullyCompletedEvent += PostScoreSuccess;
		
		BDArenaConnectorManager.ArenaLeaderboardsSetScoreToLeaderboardDidFailEvent += UpdateScoreFailure;
		BDArenaConnectorManager.ArenaLeaderboardsSetScoreSuccessfullyCompletedEvent += SetScoreSuccess;
		
		BDArenaConnectorManager.ArenaLeaderboardsSetHighscoreToLeaderboardDidFailEvent += UpdateScoreFailure;
		BDArenaConnectorManager.ArenaLeaderboardsSetHighscoreSuccessfullyCompletedEvent += SetHighscoreSuccess;
	}
	
	void OnGUI ()
	{
		// GUI.skin can only be used inside OnGUI, so these styles are fetched on the first pass.
		// GetStyle returns the skin's own style, so buttons drawn with the default skin also get
		// size 22.
		if(buttonStyle == null)
		{
			buttonStyle = GUI.skin.GetStyle("button");
			buttonStyle.fontSize = 22;
		}
		
		if(textFieldStyle == null)
		{
			textFieldStyle = GUI.skin.GetStyle("textfield");
			textFieldStyle.fontSize = 22;
		}
		
		GUILayout.BeginArea(new Rect(10, 20, Screen.width - 20, Screen.height - 40));
		GUILayout.BeginVertical();
		
		// The view is 400 pixels high and framed with the button style. The returned offset is
		// stored so scrolling carries over between passes.
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUI.skin.GetStyle("button"), GUILayout.Height(400), GUILayout.ExpandWidth(true));
		
		foreach(Dictionary<string, string> item in listItems)
		{
			GUILayout.Space(10);
			GUILayout.BeginVertical();
			if(listForLeaderboard)
			{
				GUILayout.Label("Title: " + item["title"], textStyle);
				GUILayout.Label("ID: " + item["id"], textStyle);
			}
			else
			{
				GUILayout.Label("Player: " + item["nickname"], textStyle);
				GUILayout.Label("Score: " + item["score"], textStyle);
			}
			GUILayout.EndVertical();
			GUILayout.Space(10);
		}
		
		GUILayout.EndScrollView();
		
		GUILayout.Space(40);
		
		if(GUILayout.Button("Get Leadeboards", GUILayout.Height(50)))
		{
			BDArenaLeaderboards.GetLeaderboards();
		}
		
		GUILayout.Space(20);
		
		// Filled by int.TryParse in whichever button was pressed, and read only after that parse
		// succeeds.
		int leaderboardId, score;
		textFieldValue = GUILayout.TextField(textFieldValue, textFieldStyle, GUILayout.Height(50), GUILayout.ExpandWidth(true));
		GUILayout.Space(10);
		
		if(GUILayout.Button("Get Scores For Leaderboard", GUILayout.Height(50)))
		{
			// An empty field or text that is not an int is caught here, and nothing is sent.
			if(!int.TryParse(textFieldValue, out leaderboardId))
			{
				arenaMessage = "Insert a leaderboard id";
			}
			else
			{
				BDArenaLeaderboards.GetScoreForLeaderboardWithId(leaderboardId, 0, 100);
			}
		}
		
		GUILayout.Space(40);
		
		scoreFieldValue = GUILayout.TextField(scoreFieldValue, textFieldStyle, GUILayout.Height(50), GUILayout.ExpandWidth(true));
		GUILayout.Space(10);
		
		// The id is checked before the score, so with both fields empty the message asks for the
		// id. With id "7" and score "abc" it asks for the score. The two buttons below do the same
		// checks.
		if(GUILayout.Button("Post Score For Leaderboard", GUILayout.Height(50)))
		{
			if(!int.TryParse(textFieldValue, out leaderboardId))
			{
				arenaMessage = "Insert a leaderboard id";
			}
			else if(!int.TryParse(scoreFieldValue, out score))
			{
				arenaMessage = "Insert a score";
			}
			else
			{
				// Score comes first and leaderboard id second; SetScore and SetHighscore take the
				// same order.
				BDArenaLeaderboards.PostScore(score, leaderboardId);
			}
		}
		
		GUILayout.Space(20);
		
		if(GUILayout.Button("Set Score For Leaderboard", GUILayout.Height(50)))
		{
			if(!int.TryParse(textFieldValue, out leaderboardId))
			{
				arenaMessage = "Insert a leaderboard id";
			}
			else if(!int.TryParse(scoreFieldValue, out score))
			{
				arenaMessage = "Insert a score";
			}
			else
			{
				BDArenaLeaderboards.SetScore(score, leaderboardId);
			}
		}
		
		GUILayout.Space(20);
		
		if(GUILayout.Button("Set Highscore For Leaderboard", GUILayout.Height(50)))
		{
			if(!int.TryParse(textFieldValue, out leaderboardId))
			{
				arenaMessage = "Insert a leaderboard id";
			}
			else if(!int.TryParse(scoreFieldValue, out score))
			{
				arenaMessage = "Insert a score";
			}
			else
			{
				BDArenaLeaderboards.SetHighscore(score, leaderboardId);
			}
		}
		
		GUILayout.FlexibleSpace();
		GUILayout.Label(arenaMessage, centeredTextStyle);
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Must remove exactly the handlers that Start added. UpdateScoreFailure was added to three
	/// events, so it is removed from each of them.
	/// </summary>
	void OnDestroy ()
	{
		BDArenaConnectorManager.ArenaLeaderboardsGetLeaderboardsDidFailEvent -= GetLeaderboardsFailure;
		BDArenaConnectorManager.ArenaLeaderboardsGetLeaderboardsSuccessfullyCompletedEvent -= GetLeaderboardsSuccess;
		
		BDArenaConnectorManager.ArenaLeaderboardsGetScoreForLeaderboardDidFailEvent -= GetScoreFailure;
		BDArenaConnectorManager.ArenaLeaderboardsGetScoreForLeaderboardSuccessfullyCompletedEvent -= GetScoreSuccess;
		
		BDArenaConnectorManager.ArenaLeaderboardsPostScoreToLeaderboardDidFailEvent -= UpdateScoreFailure;
		BDArenaConnectorManager.ArenaLeaderboardsPostScoreSuccessfullyCompletedEvent -= PostScoreSuccess;
		
		BDArenaConnectorManager.ArenaLeaderboardsSetScoreToLeaderboardDidFailEvent -= UpdateScoreFailure;
		BDArenaConnectorManager.ArenaLeaderboardsSetScoreSuccessfullyCompletedEvent -= SetScoreSuccess;
		
		BDArenaConnectorManager.ArenaLeaderboardsSetHighscoreToLeaderboardDidFailEvent -= UpdateScoreFailure;
		BDArenaConnectorManager.ArenaLeaderboardsSetHighscoreSuccessfullyCompletedEvent -= SetHighscoreSuccess;
	}
	
	/// <summary>
	/// Only logs the error, so listItems and arenaMessage keep their earlier contents.
	/// </summary>
	private void GetLeaderboardsFailure(BDArenaError error)
	{
		Debug.Log("Arena Leaderboards Error: " + error.description);
	}
	
	/// <summary>
	/// Sets the flag, clears the old rows, then adds one row per leaderboard. The id becomes text
	/// by concatenation, so an id of 12 is stored as "12".
	/// </summary>
	private void GetLeaderboardsSuccess(List<BDArenaLeaderboardData> leaderboards)
	{
		listForLeaderboard = true;
		
		listItems.Clear();
		
		foreach(BDArenaLeaderboardData leaderboard in leaderboards)
		{
			Dictionary<string, string> item = new Dictionary<string, string>();
			item.Add("title", leaderboard.leaderboardTitle);
			item.Add("id", string.Empty + leaderboard.leaderboardId);
			
			listItems.Add(item);
		}
	}
	
	private void GetScoreFailure(int id, BDArenaError error)
	{
		Debug.Log("Arena Leaderboards Get Score Error: " + error.description);
	}
	
	/// <summary>
	/// Replaces whatever list was shown with score rows holding each player's nickname and the
	/// score as text.
	/// </summary>
	private void GetScoreSuccess(int id, List<BDArenaScoreData> scores)
	{
		listForLeaderboard = false;
		
		listItems.Clear();
		
		foreach(BDArenaScoreData score in scores)
		{
			Dictionary<string, string> item = new Dictionary<string, string>();
			item.Add("nickname", score.playerData.nickname);
			item.Add("score", string.Empty + score.score);
			
			listItems.Add(item);
		}
	}
	
	private void UpdateScoreFailure(int id, BDArenaError error)
	{
		Debug.Log("Arena Leaderboards Update Score Error: " + error.description);
	}
	
	/// <summary>
	/// With postedScore 50, newScore 80 and placement 3, the message reads "Posted score: 50 - New
	/// score: 80 - Placement: 3".
	/// </summary>
	private void PostScoreSuccess(int leaderboardId, int postedScore, int newScore, int placement)
	{
		arenaMessage = "Posted score: " + postedScore + " - New score: " + newScore + " - Placement: " + placement;
	}
	
	private void SetScoreSuccess(int leaderboardId, int score, int placement)
	{
		arenaMessage = "New score set: " + score + " - Placement: " + placement;
	}
	
	/// <summary>
	/// The message shows the new score, the placement and whether the old highscore was
	/// overwritten, but not oldHighscore.
	/// </summary>
	private void SetHighscoreSuccess(int leaderboardId, int oldHighscore, int score, int placement, bool didOverwrite)
	{
		arenaMessage = "New highscore set: " + score + " - Placement: " + placement + " - Did overwrite: " + didOverwrite;
	}
}
