// Stand-in for the Arena connector SDK's push service: keeps this device's registration (made at
// sign-in), each player's channel subscriptions (on the manager's saved server), and records the pushes
// sent (logged; nothing is delivered).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BDArenaPush
{
	public static void GetSubscriptions() { BDArenaConnectorManager.GetSubscriptions(); }
	public static void SubscribeToChannel(string channel) { BDArenaConnectorManager.Subscribe(channel, true); }
	public static void UnsubscribeFromChannel(string channel) { BDArenaConnectorManager.Subscribe(channel, false); }
	public static void SendPushToChannel(BDArenaPushData data, string channel) { BDArenaConnectorManager.SendPush(data, channel, 0); }
	public static void SendPushToPlayer(BDArenaPushData data, int auid) { BDArenaConnectorManager.SendPush(data, null, auid); }
}

public partial class BDArenaConnectorManager
{
	public static event Action<string> ArenaPushRegisterDeviceDidSucceedEvent;
	public static event Action<string, BDArenaError> ArenaPushRegisterDeviceTokenDidFailEvent;
	public static event Action<List<string>> ArenaPushGetSubcriptionsDidSucceedEvent;

	internal static void GetSubscriptions()
	{
		List<string> channels = S.local == null ? new List<string>() : new List<string>(Mine(Srv.channels));
		Raise(ref ArenaPushGetSubcriptionsDidSucceedEvent, h => h(channels));
	}

	internal static void Subscribe(string channel, bool subscribe)
	{
		if (S.pushToken == null)
			Debug.Log("Arena push: device not registered, channel '" + channel + "' unchanged");
		else
		{
			List<string> mine = Mine(Srv.channels);
			if (subscribe && !mine.Contains(channel))
				mine.Add(channel);
			else if (!subscribe)
				mine.Remove(channel);
			SaveServer();
		}
	}

	/// <summary>To a channel when channel is not null, else to the player auid.</summary>
	internal static void SendPush(BDArenaPushData data, string channel, int auid)
	{
		string to;
		if (S.local == null)
		{
			Debug.Log("Arena push not sent: no player signed in");
			return;
		}
		if (channel != null)
			to = "channel '" + channel + "' (" + Srv.channels.Values.Count(c => c.Contains(channel)) + " subscribed devices)";
		else if (S.players.ContainsKey(auid))
			to = "player " + S.players[auid].nickname + " (auid " + auid + ")";
		else
		{
			Debug.Log("Arena push not sent: unknown player auid " + auid);
			return;
		}
		S.pushesSent++;
		Debug.Log("Arena push #" + S.pushesSent + " sent to " + to + ": " + data.body);
	}
}
