// Stand-in for the Unity engine (UnityEngine): Input (fed by EngineHost), Touch, TouchPhase, KeyCode. Not Unity's code.
namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, LeftControl = 306
    }

    public static class Input
    {
        public static bool GetButton(string buttonName) => EngineHost.InputState("b:" + buttonName, 0);
        public static bool GetButtonDown(string buttonName) => EngineHost.InputState("b:" + buttonName, 1);
        public static bool GetButtonUp(string buttonName) => EngineHost.InputState("b:" + buttonName, 2);
        public static bool GetKey(KeyCode key) => EngineHost.InputState("k:" + key, 0);
        public static bool GetKeyDown(KeyCode key) => EngineHost.InputState("k:" + key, 1);
        public static bool GetKeyUp(KeyCode key) => EngineHost.InputState("k:" + key, 2);
        public static bool GetMouseButton(int button) => EngineHost.InputState("m:" + button, 0);
        public static bool GetMouseButtonDown(int button) => EngineHost.InputState("m:" + button, 1);
        public static bool GetMouseButtonUp(int button) => EngineHost.InputState("m:" + button, 2);
        public static float GetAxis(string axisName) => EngineHost.axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static Vector3 mousePosition => EngineHost.mousePosition;
        public static Touch[] touches => (Touch[])EngineHost.touches.Clone();
        public static int touchCount => EngineHost.touches.Length;
        public static Touch GetTouch(int index) => EngineHost.touches[index];
    }
}
