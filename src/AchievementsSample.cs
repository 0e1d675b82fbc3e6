/*
 * Shows a screen that loads achievements into a scrolling list and reports progress for an
 * achievement ID the user types in. Both actions are started by buttons in OnGUI, and their
 * results come back through BDArenaConnectorManager events that are hooked up in Start. A
 * successful load rebuilds listItems, which OnGUI redraws on every pass. A successful report sets
 * arenaMessage, which is shown at the bottom of the screen. Failures of either action are only
 * written to the log.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AchievementsSample : MonoBehaviour {
	
	/// <summary>
	/// Each entry always holds the keys "title", "id" and "points", since LoadAchSuccess builds
	/// every entry with all three, so OnGUI can index them without checking.
	/// </summary>
	private List<Dictionary<string, string>> listItems;
	private GUIStyle centeredTextStyle;
	private GUIStyle textStyle;
	private GUIStyle buttonStyle;
	private GUIStyle textFieldStyle;
	private Vector2 scrollPosition;
	/// <summary>
	/// Status line drawn at the bottom of the screen; it is set by a rejected report input or by
	/// ReportAchSuccess and keeps its last value until one of them sets it again.
	/// </summary>
	private string arenaMessage = string.Empty;
	/// <summary>
	/// Raw text of the two input fields, kept here between passes because GUILayout.TextField
	/// returns the edited text and stores nothing itself.
	/// </summary>
	private string achFieldValue = string.Empty;
	private string scoreFieldValue = string.Empty;
	
	// === Cycle ===
	
	void Start() {
		listItems = new List<Dictionary<string, string>>();
		centeredTextStyle = new GUIStyle();
		centeredTextStyle.alignment = TextAnchor.MiddleCenter;
		centeredTextStyle.fontSize = 22;
		textStyle = new GUIStyle();
		textStyle.normal.textColor = Color.white;
		textStyle.fontSize = 22;
		// Added on every Start and removed in OnDestroy, so a reloaded scene leaves no stale handler.
		BDArenaConnectorManager.ArenaAchievementsLoadAchievementsDidFailEvent += LoadAchFailure;
		BDArenaConnectorManager.ArenaAchievementsLoadAchievementsSuccessfullyCompletedEvent += LoadAchSuccess;
		BDArenaConnectorManager.ArenaAchievementsReportAchievementDidFailEvent += ReportAchFailure;
		BDArenaConnectorManager.ArenaAchievementsReportAchievementSuccessfullyCompletedEvent += ReportAchSuccess;
	}
	
	void OnGUI() {
		// GUI.skin can only be read inside OnGUI, so the styles are fetched on the first pass
		// rather than in Start; GetStyle hands back the skin's own object, so the font size also
		// reaches buttons drawn without buttonStyle, such as Load Achievements.
		if (buttonStyle == null) {
			buttonStyle = GUI.skin.GetStyle("button");
			buttonStyle.fontSize = 22;
		}
		if (textFieldStyle == null) {
			textFieldStyle = GUI.skin.GetStyle("textfield");
			textFieldStyle.fontSize = 22;
		}
		// Insets the layout 10 px from the sides and 20 px from top and bottom; on a 1080x1920
		// screen this gives Rect(10, 20, 1060, 1880).
		GUILayout.BeginArea(new Rect(10, 20, Screen.width - 20, Screen.height - 40));
		GUILayout.BeginVertical();
		// Fixed 400 px box; the returned position is stored so the scroll offset survives to the
		// next pass.
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUI.skin.GetStyle("button"), GUILayout.Height(400), GUILayout.ExpandWidth(true));
		foreach (Dictionary<string, string> item in listItems) {
			GUILayout.Space(10);
			GUILayout.BeginVertical();
			GUILayout.Label("Achievement: " + item["title"], textStyle);
			GUILayout.Label("ID: " + item["id"], textStyle);
			GUILayout.Label("Points: " + item["points"], textStyle);
			GUILayout.EndVertical();
			GUILayout.Space(10);
		}
		GUILayout.EndScrollView();
		GUILayout.Space(40);
		if (GUILayout.Button("Load Achievements", GUILayout.Height(50))) {
			BDArenaAchievements.LoadAchievements();
		}
		GUILayout.Space(20);
		achFieldValue = GUILayout.TextField(achFieldValue, textFieldStyle, GUILayout.Height(50), GUILayout.ExpandWidth(true));
		GUILayout.Space(10);
		scoreFieldValue = GUILayout.TextField(scoreFieldValue, textFieldStyle, GUILayout.Height(50), GUILayout.ExpandWidth(true));
		GUILayout.Space(10);
		if (GUILayout.Button("Report Achievement", GUILayout.Height(50))) {
			// Empty or non-integer input, such as "abc" or a value outside the int range, is
			// rejected here and nothing is sent.
			int achId, percent;
			if (!int.TryParse(achFieldValue, out achId)) {
				arenaMessage = "Insert an achievement id";
			}
			else if (!int.TryParse(scoreFieldValue, out percent)) {
				arenaMessage = "Insert a completion percentage";
			}
			else {
				// Reached only when both fields parse; the outcome arrives later in
				// ReportAchSuccess or ReportAchFailure.
				BDArenaAchievements.ReportAchievement(achId, percent);
			}
		}
		// Pushes the status label to the bottom of the area.
		GUILayout.FlexibleSpace();
		GUILayout.Label(arenaMessage, centeredTextStyle);
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	void OnDestroy() {
		BDArenaConnectorManager.ArenaAchievementsLoadAchievementsDidFailEvent -= LoadAchFailure;
		BDArenaConnectorManager.ArenaAchievementsLoadAchievementsSuccessfullyCompletedEvent -= LoadAchSuccess;
		BDArenaConnectorManager.ArenaAchievementsReportAchievementDidFailEvent -= ReportAchFailure;
		BDArenaConnectorManager.ArenaAchievementsReportAchievementSuccessfullyCompletedEvent -= ReportAchSuccess;
	}
	
	// === Achievements ===
	
	void LoadAchFailure(BDArenaError error) {
		Debug.Log("Arena Achievement Load Error: " + error.description);
	}
	
	void LoadAchSuccess(List<BDArenaAchievementData> items) {
		// Cleared first so that a second load replaces the list instead of appending duplicates;
		// an empty result leaves the view empty.
		listItems.Clear();
		foreach (BDArenaAchievementData ach in items) {
			Dictionary<string, string> data = new Dictionary<string, string>();
			data.Add("title", ach.achievementTitle);
			// Concatenating with an empty string turns the number into text, so 12 becomes "12".
			data.Add("id", string.Empty + ach.achievementId);
			data.Add("points", string.Empty + ach.points);
			listItems.Add(data);
		}
	}
	
	/// <summary>
	/// Only the error description is logged; arenaMessage keeps its previous text.
	/// </summary>
	void ReportAchFailure(int achId, BDArenaError error) {
		Debug.Log("Arena Achievement Report Error: " + error.description);
	}
	
	void ReportAchSuccess(BDArenaAchievementData ach) {
		arenaMessage = "New achievement percentage: " + ach.percentComplete;
	}
}
