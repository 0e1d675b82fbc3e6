// Stand-in for the Unity engine (UnityEngine): Input (fed by EngineHost), Touch, TouchPhase. Not Unity's code.
namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        public static bool GetButton(string buttonName) => EngineHost.InputState("b:" + buttonName, 0);
        public static bool GetButtonDown(string buttonName) => EngineHost.InputState("b:" + buttonName, 1);
        public static bool GetButtonUp(string buttonName) => EngineHost.InputState("b:" + buttonName, 2);
        public static bool GetMouseButton(int button) => EngineHost.InputState("m:" + button, 0);
        public static bool GetMouseButtonDown(int button) => EngineHost.InputState("m:" + button, 1);
        public static bool GetMouseButtonUp(int button) => EngineHost.InputState("m:" + button, 2);
        /// <summary>
        /// An axis the host never set reads 0 here; Unity throws an ArgumentException for an axis
        /// missing from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => EngineHost.axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static Vector3 mousePosition => EngineHost.mousePosition;
        public static int touchCount => EngineHost.touches.Length;
        public static Touch GetTouch(int index) => EngineHost.touches[index];
    }
}
