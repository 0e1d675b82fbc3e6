using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    /// <summary>Finds the [Scene] builders and builds a scene by name for the engine's scene loading.</summary>
    public static class SceneRegistry
    {
        static Dictionary<string, MethodInfo> builders;
        /// <summary>Root objects made by Make since the last scene build (found by the player even when inactive).</summary>
        public static readonly List<GameObject> Roots = new List<GameObject>();

        public static Dictionary<string, MethodInfo> Builders => builders ??= typeof(SceneRegistry).Assembly.GetTypes()
            .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
            .SelectMany(m => m.GetCustomAttributes<SceneAttribute>().Select(a => (a.Name, m)))
            .ToDictionary(p => p.Name, p => p.m);

        public static void Install() { EngineHost.SceneBuilder = Build; }

        public static void Build(string sceneName)
        {
            Roots.Clear();
            if (!Builders.TryGetValue(sceneName, out MethodInfo m) && !Builders.TryGetValue("*", out m))
            {
                EngineHost.Log("player: no builder for scene " + sceneName);
                return;
            }
            EngineHost.Log("scene " + sceneName);
            try { m.Invoke(null, new object[] { sceneName }); }
            catch (TargetInvocationException e) { EngineHost.Log("player: " + sceneName + ": " + e.InnerException); }
        }

        /// <summary>Makes (or finds) the object at a path like "/A/B/C", creating missing parents.</summary>
        public static GameObject Make(string path)
        {
            Transform parent = null;
            GameObject go = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                Transform found = parent == null ? Roots.Find(r => r != null && r.name == part)?.transform : parent.FindChild(part);
                go = found != null ? found.gameObject : new GameObject(part);
                if (found == null && parent != null) go.transform.parent = parent;
                if (found == null && parent == null) Roots.Add(go);
                parent = go.transform;
            }
            return go;
        }

        /// <summary>A SpriteRenderer object with a blank sprite named as given.</summary>
        public static GameObject Sprite(string path, string spriteName = null)
        {
            GameObject go = Make(path);
            SpriteRenderer r = go.AddComponent<SpriteRenderer>();
            r.sprite = new UnityEngine.Sprite { name = spriteName ?? go.name };
            return go;
        }

        /// <summary>Registers a blank sprite named n as the resource folder + n, for each name.</summary>
        public static void SpriteResources(string folder, params string[] names)
        {
            foreach (string n in names) EngineHost.RegisterResource(folder + n, new UnityEngine.Sprite { name = n });
        }

        /// <summary>A TextMesh object (with its MeshRenderer).</summary>
        public static TextMesh Text(string path, string text = "")
        {
            GameObject go = Make(path);
            go.AddComponent<MeshRenderer>();
            TextMesh t = go.AddComponent<TextMesh>();
            t.text = text;
            return t;
        }

        /// <summary>The main camera, orthographic (size 5) at (0, 0, -10), tagged MainCamera.</summary>
        public static Camera MainCamera(string path = "/Main Camera")
        {
            GameObject go = Make(path);
            go.tag = "MainCamera";
            go.transform.position = new Vector3(0, 0, -10);
            Camera cam = go.AddComponent<Camera>();
            cam.orthographic = true;
            return cam;
        }
    }
}
