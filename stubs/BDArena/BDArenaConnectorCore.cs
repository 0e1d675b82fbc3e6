// Stand-in for the Arena connector SDK's core calls: profile console, player data lookups and ads.
// The ad requests are a plain stand-in: they are logged and nothing is shown.
using UnityEngine;

public static class BDArenaConnectorCore
{
	public static void ShowConsole(bool me, bool leaderboards, bool achievements)
	{
		BDArenaConnectorManager.ShowConsole(me, leaderboards, achievements);
	}

	public static BDArenaPlayerData GetLocalPlayerData()
	{
		return BDArenaConnectorManager.GetLocalPlayerData();
	}

	public static void GetDataForPlayer(int auid)
	{
		BDArenaConnectorManager.GetDataForPlayer(auid);
	}

	public static void GetDataForPlayers(int[] auids)
	{
		BDArenaConnectorManager.GetDataForPlayers(auids);
	}

	public static void RequestAdClip(bool option)
	{
		Debug.Log("Arena ads: ad clip requested (" + option + "); no ad service, nothing shown");
	}

	public static void RequestInterstitial()
	{
		Debug.Log("Arena ads: interstitial requested; no ad service, nothing shown");
	}
}
