/*
 * Runs a Unity immediate-mode screen for push notifications. OnGUI shows the local player's auid,
 * the push token and the subscribed channels. Its buttons call BDArenaPush to list, join or leave
 * channels, and to send a message to a player or to a channel. Only the BDArenaConnectorManager
 * handlers that Start attaches and OnDestroy detaches write the three shown values, so each one
 * reads "-" until its event arrives. Failures are only logged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PushSample : MonoBehaviour
{
	private GUIStyle centeredTextStyle;
	private GUIStyle textStyle, buttonStyle, textFieldStyle;
	
	private string auid = "-";
	private string pushToken = "-";
	private string subscribedChannels = "-";
	private string channelName = string.Empty;
	
	/// <summary>
	/// These placeholders are the fields' starting contents. The buttons send whatever the fields
	/// hold, so an untouched message field sends its placeholder text.
	/// </summary>
	private string pushMessageText = "<Push text>";
	private string pushTargetAuid = "<Push Target Auid>";
	private string pushTargetChannel = "<Push Target Channel>";
	
	void Start ()
	{
		centeredTextStyle = new GUIStyle();
        centeredTextStyle.alignment = TextAnchor.MiddleCenter;
        centeredTextStyle.fontSize = 22;
		
		textStyle = new GUIStyle();
		textStyle.normal.textColor = Color.white;
		textStyle.fontSize = 22;
		// Turned off so the long push token stays on one line.
		textStyle.wordWrap = false;
		
		BDArenaConnectorManager.ArenaConnectorAuthReceivedForLocalPlayerEvent += ArenaAuth;
		BDArenaConnectorManager.ArenaConnectorAuthFailedForLocalPlayerEvent += ArenaAuthFailed;
		
		BDArenaConnectorManager.ArenaPushRegisterDeviceDidSucceedEvent += DeviceTokenRegistered;
		BDArenaConnectorManager.ArenaPushRegisterDeviceTokenDidFailEvent += DeviceTokenError;
		
		BDArenaConnectorManager.ArenaPushGetSubcriptionsDidSucceedEvent += GetSubscriptionsResponse;
	}
	
	void OnGUI ()
	{
		// GUI.skin is read on the first GUI pass. The size change applies to the skin's own
		// styles, so default buttons also use it.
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
		
		GUILayout.Label("My Auid: " + auid, textStyle);
		
		GUILayout.Space(20);
		
		GUILayout.Label("Push token: " + pushToken, textStyle, GUILayout.ExpandHeight(true));
		
		GUILayout.Space(20);
		
		GUILayout.Label("Subscribed channels: " + subscribedChannels, textStyle);
		
		GUILayout.Space(20);
		
		if(GUILayout.Button("Get Subscribed Channels", GUILayout.Height(50)))
		{
			BDArenaPush.GetSubscriptions();
		}
		
		GUILayout.Space(40);
		
		channelName = GUILayout.TextField(channelName, textFieldStyle, GUILayout.Height(50), GUILayout.ExpandWidth(true));
		
		GUILayout.Space(10);
		
		if(GUILayout.Button("Subscribe", GUILayout.Height(50)))
		{
			// The channel name is passed as typed, with no check for an empty field.
			BDArenaPush.SubscribeToChannel(channelName);
		}
		
		GUILayout.Space(10);
		
		if(GUILayout.Button("Unsubscribe", GUILayout.Height(50)))
		{
			BDArenaPush.UnsubscribeFromChannel(channelName);
		}
		
		GUILayout.Space(40);
		
		pushMessageText = GUILayout.TextField(pushMessageText, textFieldStyle, GUILayout.Height(50), GUILayout.ExpandWidth(true));
		GUILayout.Space(20);
		
		pushTargetAuid = GUILayout.TextField(pushTargetAuid, textFieldStyle, GUILayout.Height(50), GUILayout.ExpandWidth(true));
		GUILayout.Space(10);
		
		if(GUILayout.Button("Send to Auid", GUILayout.Height(50)))
		{
			// Each click builds a new push data object and sets only its body.
			BDArenaPushData pushData = new BDArenaPushData();
			pushData.body = pushMessageText;
			// The target field must hold an integer; with its placeholder or other text nothing
			// is sent.
			int targetAuid;
			if(int.TryParse(pushTargetAuid, out targetAuid))
			{
				BDArenaPush.SendPushToPlayer(pushData, targetAuid);
			}
		}
		
		GUILayout.Space(20);
		
		pushTargetChannel = GUILayout.TextField(pushTargetChannel, textFieldStyle, GUILayout.Height(50), GUILayout.ExpandWidth(true));
		GUILayout.Space(10);
		
		if(GUILayout.Button("Send to Channel", GUILayout.Height(50)))
		{
			BDArenaPushData pushData = new BDArenaPushData();
			pushData.body = pushMessageText;
			// Unlike the auid target, the channel text is sent without any check.
			BDArenaPush.SendPushToChannel(pushData, pushTargetChannel);
		}
		
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Removes the same five handlers that Start added, so the static events no longer reach this
	/// component once it is destroyed.
	/// </summary>
	void OnDestroy ()
	{
		BDArenaConnectorManager.ArenaConnectorAuthReceivedForLocalPlayerEvent -= ArenaAuth;
		BDArenaConnectorManager.ArenaConnectorAuthFailedForLocalPlayerEvent -= ArenaAuthFailed;
		
		BDArenaConnectorManager.ArenaPushRegisterDeviceDidSucceedEvent -= DeviceTokenRegistered;
		BDArenaConnectorManager.ArenaPushRegisterDeviceTokenDidFailEvent -= DeviceTokenError;
		
		BDArenaConnectorManager.ArenaPushGetSubcriptionsDidSucceedEvent -= GetSubscriptionsResponse;
	}
	
	private void ArenaAuth(BDArenaPlayerData player, bool alreadyMet, bool isOffline)
	{
		Debug.Log("Arena Auth: " + player.nickname + " - alreadyMet: " + alreadyMet + " - offline: " + isOffline);
		// The numeric auid is turned into text for the label.
		auid = string.Empty + player.auid;
	}
	
	private void ArenaAuthFailed(BDArenaError error)
	{
		Debug.Log("Arena Auth Failed: " + error.description);
	}
	
	private void DeviceTokenRegistered(string regID)
	{
		pushToken = regID;
	}

	private void DeviceTokenError(string regID, BDArenaError error)
	{
		Debug.Log("Push Device Token Failed: " + error.description);
	}
	
	/// <summary>
	/// Starts with a line break so the list begins under its label, then adds a break after each
	/// channel. Channels news and sports give break, news, break, sports, break, and an empty list
	/// gives a single break.
	/// </summary>
	private void GetSubscriptionsResponse(List<string> channels)
	{
		subscribedChannels = "\n";
		foreach(string channel in channels)
		{
			subscribedChannels += channel + "\n";
		}
	}
}
