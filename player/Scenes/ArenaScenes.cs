using UnityEngine;

namespace Player
{
    /// <summary>The Arena sample scenes: the sample component, and the Arena connector (whose first frame
    /// signs the local player in) for the samples that call the Arena service.</summary>
    public static class ArenaScenes
    {
        [Scene("CoreSample"), Scene("LeaderboardsSample"), Scene("AchievementsSample"), Scene("ChatSample"), Scene("PushSample"), Scene("PlaySample")]
        public static void Build(string sceneName)
        {
            GameObject sample = SceneRegistry.Make("/" + sceneName);
            switch (sceneName)
            {
                case "CoreSample": sample.AddComponent<CoreSample>(); break;
                case "LeaderboardsSample": sample.AddComponent<LeaderboardsSample>(); break;
                case "AchievementsSample": sample.AddComponent<AchievementsSample>(); break;
                case "ChatSample": sample.AddComponent<ChatSample>(); break;
                case "PushSample": sample.AddComponent<PushSample>(); break;
                default: sample.AddComponent<PlaySample>(); return;
            }
            SceneRegistry.Make("/BDArenaConnectorManager").AddComponent<BDArenaConnectorManager>();
        }
    }
}
