// Stand-in for the Unity engine (UnityEngine): Time, on the host's deterministic clock. Not Unity's code.
namespace UnityEngine
{
    public static class Time
    {
        internal static double elapsed, real;
        internal static int frame;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime => EngineHost.FrameTime * timeScale;
        public static float time => (float)elapsed;
        public static float realtimeSinceStartup => (float)real;
    }
}
