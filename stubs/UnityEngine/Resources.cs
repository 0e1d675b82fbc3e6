// Stand-in for the Unity engine (UnityEngine): Resources (assets registered by the host, text files from
// the resources folder), TextAsset, AsyncOperation, WWW (file:// and jar:file://zip!/entry). Not Unity's code.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public override string ToString() => content;
    }

    public class AsyncOperation : YieldInstruction { }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (EngineHost.resources.TryGetValue(path, out Object o)) return o as T;
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset))) return null;
            // Only .xml and .txt files are read from disk, while Unity's TextAsset also covers
            // extensions such as .json, .csv and .bytes.
            foreach (string ext in new[] { ".xml", ".txt" })
            {
                string file = Path.Combine(EngineHost.ResourcesPath, path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
            }
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string prefix = path.TrimEnd('/') + "/";
            var keys = new List<string>();
            foreach (string k in EngineHost.resources.Keys)
                if (k.StartsWith(prefix) && k.IndexOf('/', prefix.Length) < 0 && EngineHost.resources[k] is T) keys.Add(k);
            keys.Sort(System.StringComparer.Ordinal);
            return keys.ConvertAll(k => (T)EngineHost.resources[k]).ToArray();
        }
        /// <summary>
        /// Nothing is unloaded here, unlike Unity, which frees assets that are no longer
        /// referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    // Reads local files and zip entries at once (no network): done by the next frame.
    public class WWW : System.IDisposable
    {
        byte[] data;
        public string error { get; }
        public byte[] bytes => data ?? new byte[0];

        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("jar:file://"))
                {
                    string[] parts = url.Substring("jar:file://".Length).Split("!/", 2);
                    using ZipArchive zip = ZipFile.OpenRead(parts[0]);
                    ZipArchiveEntry entry = parts.Length == 2 ? zip.GetEntry(parts[1]) : null;
                    if (entry == null) { error = "Entry not found: " + url; return; }
                    using Stream s = entry.Open();
                    var ms = new MemoryStream();
                    s.CopyTo(ms);
                    data = ms.ToArray();
                }
                else if (url.StartsWith("file://")) data = File.ReadAllBytes(url.Substring("file://".Length));
                else error = "Unsupported URL: " + url;
            }
            catch (System.Exception e)
            {
                error = "Couldn't open " + url + ": " + e.Message;
            }
        }
        public void Dispose() => data = null;
    }
}
