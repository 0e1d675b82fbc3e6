using UnityEngine;

namespace Player
{
    /// <summary>The end-of-game screen (Congrats): message by stars collected, map fade, Home button at the screen centre.</summary>
    public static class CongratulationsScene
    {
        [Scene("Congratulations")]
        public static void Build(string sceneName)
        {
            SceneRegistry.MainCamera();
            SceneRegistry.Text("/CongratulationMap/Scritta_Rotta/popUp/victoryTxt");
            SceneRegistry.Text("/CongratulationMap/Scritta_Rotta/popUp/msgTxt");
            SceneRegistry.Sprite("/CongratulationMap/Home").AddComponent<BoxCollider2D>();
            SceneRegistry.Sprite("/FadeInMappa");
            SceneRegistry.Sprite("/FadeInMappa/mappa");
            SceneRegistry.Make("/CongratulationMap").AddComponent<Congrats>();
        }
    }
}
