// Stand-in for the Unity engine (UnityEngine): Application, RuntimePlatform, Screen, Debug, PlayerPrefs
// (kept in a text file under the persistent data path). Not Unity's code.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2, IPhonePlayer = 8, Android = 11
    }

    public static class Application
    {
        public static RuntimePlatform platform => EngineHost.Platform;
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; }
        }
        public static string loadedLevelName => EngineHost.loadedLevelName;
        public static void LoadLevel(string name) => EngineHost.pendingScene = name;
        /// <summary>
        /// Only logs the address, whereas Unity opens it in the browser or the app that handles it.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Log("OpenURL: " + url);
    }

    public static class Screen
    {
        public static int width => EngineHost.ScreenWidth;
        public static int height => EngineHost.ScreenHeight;
    }

    public static class Debug
    {
        static string Text(object message) => message?.ToString() ?? "Null";
        public static void Log(object message) => EngineHost.Log(Text(message));
        /// <summary>
        /// The context object is ignored, whereas Unity uses it to highlight the object in the
        /// Editor.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => EngineHost.Log("WARNING: " + Text(message));
        public static void LogError(object message) => EngineHost.Log("ERROR: " + Text(message));
    }

    /// <summary>
    /// Only integer values exist here, whereas Unity's PlayerPrefs also keeps floats and strings.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, int> cache;
        static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "playerprefs.txt");

        static Dictionary<string, int> Prefs
        {
            get
            {
                if (cache != null) return cache;
                cache = new Dictionary<string, int>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length == 3 && p[0] == "i") cache[Unescape(p[1])] = int.Parse(p[2], CultureInfo.InvariantCulture);
                    }
                return cache;
            }
        }

        public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }

        // Written through on every change, so the values outlive an engine reset like a restart.
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var e in Prefs)
                sb.Append("i\t").Append(Escape(e.Key)).Append('\t').Append(e.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
