// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle,
// GUIStyleState, GUILayoutOption, TextAnchor). Controls are recorded as lines in EngineHost.GuiLines;
// buttons, text fields and toolbars answer what the host was told. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft = 0, MiddleCenter = 4 }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public bool wordWrap { get; set; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public sealed class GUISkin : Object
    {
        readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
        /// <summary>
        /// Unlike Unity, which logs a warning and returns its error style for an unknown name, this
        /// stub silently creates, keeps and returns a new default style.
        /// </summary>
        public GUIStyle GetStyle(string styleName)
        {
            string key = styleName.ToLowerInvariant();
            if (!styles.TryGetValue(key, out GUIStyle s)) styles[key] = s = new GUIStyle();
            return s;
        }
    }

    public sealed class GUILayoutOption { }

    public static class GUI
    {
        public static GUISkin skin { get; set; } = new GUISkin();
    }

    public static class GUILayout
    {
        internal static string pressed;
        internal static readonly Dictionary<int, string> texts = new Dictionary<int, string>();
        internal static int toolbar = -1, textFieldIndex;
        static readonly GUILayoutOption option = new GUILayoutOption();

        /// <summary>
        /// Unity returns true when the user clicks; here it is true only when the host's pressed
        /// text equals this label, and clearing it makes one press count once.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            EngineHost.GuiLines.Add("Button: " + text);
            if (pressed != text) return false;
            pressed = null;
            return true;
        }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => EngineHost.GuiLines.Add("Label: " + text);
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            int i = textFieldIndex++;
            if (texts.Remove(i, out string given)) text = given;
            EngineHost.GuiLines.Add("TextField[" + i + "]: " + text);
            return text;
        }
        public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options)
        {
            if (toolbar >= 0) { selected = toolbar; toolbar = -1; }
            var parts = new string[texts.Length];
            for (int i = 0; i < texts.Length; i++) parts[i] = i == selected ? "[" + texts[i] + "]" : texts[i];
            EngineHost.GuiLines.Add("Toolbar: " + string.Join(" ", parts));
            return selected;
        }

        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }
        public static GUILayoutOption Height(float height) => option;
        public static GUILayoutOption ExpandWidth(bool expand) => option;
        public static GUILayoutOption ExpandHeight(bool expand) => option;
    }
}
