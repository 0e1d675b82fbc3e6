using UnityEngine;

namespace Player
{
    /// <summary>The game's first scene: the Android intro video (SplashIntro) read from the main OBB.</summary>
    public static class SplashAndroidScene
    {
        [Scene("SplashAndroid")]
        public static void Build(string sceneName)
        {
            MakeObjects();
            SceneRegistry.Make("/SplashIntro").AddComponent<SplashIntro>();
        }

        /// <summary>What both splash scripts look up: camera, skip label, home background and the video player.</summary>
        public static MediaPlayerCtrl MakeObjects()
        {
            SceneRegistry.MainCamera();
            SceneRegistry.Sprite("/Movies/fixToRight/skipText");
            SceneRegistry.Sprite("/homeBg");
            MediaPlayerCtrl video = SceneRegistry.Make("/VideoManager").AddComponent<MediaPlayerCtrl>();
            video.m_strFileName = "intro.mp4";
            return video;
        }
    }
}
