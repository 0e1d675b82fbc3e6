/*
 * Builds the loading scene: a screenshot holder and three sprites. It registers a loading
 * background prefab for Oceania and Africa only, under Background/LoadingScreens/ plus the zone
 * name, each with a sprite named "loading" plus the zone. The `loadingScreen` script is added
 * last, once its objects and resources exist.
 */
using UnityEngine;

namespace Player
{
    /// <summary>The loading scene between menus and levels (loadingScreen); level backgrounds for two zones.</summary>
    public static class LoadingScreenScene
    {
        [Scene("LoadingScreen")]
        public static void Build(string sceneName)
        {
            SceneRegistry.Make("/LevelScreenshot");
            SceneRegistry.Sprite("/LoadingFX");
            SceneRegistry.Sprite("/LoadingHome");
            SceneRegistry.Sprite("/LoadingMappa");
            foreach (string zone in new[] { "Oceania", "Africa" })
            {
                GameObject bg = EngineHost.CreatePrefab(zone);
                bg.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "loading" + zone };
                EngineHost.RegisterResource("Background/LoadingScreens/" + zone, bg);
            }
            SceneRegistry.Make("/loadingScreen").AddComponent<loadingScreen>();
        }
    }
}
