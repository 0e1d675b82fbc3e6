// Stand-in for the Arena connector SDK's achievements: each reported achievement is kept, for the local
// player on the manager's saved server, with the highest percent reported; answers through
// BDArenaConnectorManager's events.
using System;
using System.Collections.Generic;
using System.Linq;

public static class BDArenaAchievements
{
	public static void LoadAchievements() { BDArenaConnectorManager.LoadAchievements(); }
	public static void ReportAchievement(int achievementId, float percentComplete) { BDArenaConnectorManager.ReportAchievement(achievementId, percentComplete); }
}

public partial class BDArenaConnectorManager
{
	public static event Action<BDArenaError> ArenaAchievementsLoadAchievementsDidFailEvent;
	public static event Action<List<BDArenaAchievementData>> ArenaAchievementsLoadAchievementsSuccessfullyCompletedEvent;
	public static event Action<int, BDArenaError> ArenaAchievementsReportAchievementDidFailEvent;
	public static event Action<BDArenaAchievementData> ArenaAchievementsReportAchievementSuccessfullyCompletedEvent;

	static BDArenaAchievementData Achievement(int id, float percent)
	{
		return new BDArenaAchievementData { achievementId = id, achievementTitle = "Achievement " + id, percentComplete = percent, points = (int)percent };
	}

	internal static void LoadAchievements()
	{
		BDArenaError error = NotSignedIn();
		if (error != null)
			Raise(ref ArenaAchievementsLoadAchievementsDidFailEvent, h => h(error));
		else
		{
			List<BDArenaAchievementData> list = Mine(Srv.achievements).Select(a => Achievement(a.Key, a.Value)).ToList();
			Raise(ref ArenaAchievementsLoadAchievementsSuccessfullyCompletedEvent, h => h(list));
		}
	}

	internal static void ReportAchievement(int id, float percent)
	{
		BDArenaError error = NotSignedIn();
		if (error == null && (percent < 0f || percent > 100f))
			error = new BDArenaError("Percent " + percent + " out of 0-100");
		if (error != null)
		{
			Raise(ref ArenaAchievementsReportAchievementDidFailEvent, h => h(id, error));
			return;
		}
		SortedDictionary<int, float> mine = Mine(Srv.achievements);
		float kept;
		if (!mine.TryGetValue(id, out kept) || percent > kept)
			mine[id] = kept = percent;
		SaveServer();
		BDArenaAchievementData ach = Achievement(id, kept);
		Raise(ref ArenaAchievementsReportAchievementSuccessfullyCompletedEvent, h => h(ach));
	}
}
