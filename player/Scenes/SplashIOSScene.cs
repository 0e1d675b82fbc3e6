using UnityEngine;

namespace Player
{
    /// <summary>The iOS intro (SplashIntro_iOS): the media player is given in the inspector.</summary>
    public static class SplashIOSScene
    {
        [Scene("SplashIOS")]
        public static void Build(string sceneName)
        {
            MediaPlayerCtrl video = SplashAndroidScene.MakeObjects();
            SceneRegistry.Make("/Movies/splash").AddComponent<VideoTexture>();
            SceneRegistry.Make("/SplashIntro").AddComponent<SplashIntro_iOS>().mediaPlayer = video;
        }
    }
}
