using UnityEngine;

namespace Player
{
    /// <summary>The start scene that clears the device cache and goes on to MenuMappa (cleanShaderCache).</summary>
    public static class CleanShaderCacheScene
    {
        [Scene("CleanShaderCache")]
        public static void Build(string sceneName)
        {
            SceneRegistry.Make("/cleanShaderCache").AddComponent<cleanShaderCache>();
        }
    }
}
