// Stand-in for the Unity engine (UnityEngine): EngineHost, the headless host that runs frames (messages,
// coroutines, destroys, scene loads), holds resources, input and GUI state. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// Every frame lasts FrameTime seconds, scaled by Time.timeScale for game time, whereas a
        /// Unity player's frame length follows real time and varies.
        /// </summary>
        public static float FrameTime = 0.02f;
        public static int ScreenWidth = 1280, ScreenHeight = 720;
        public static Action<string> Log = Console.WriteLine;
        public static Action<string> SceneBuilder;
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string PersistentDataPath = Setting("KOALA_DATA_PATH", Path.Combine(Path.GetTempPath(), "koala-player"));
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static List<string> GuiLines { get; } = new List<string>();

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static bool loading;
        internal static string pendingScene, loadedLevelName = "";
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static int stamp;
        static double fixedAccum;

        // A setting from the environment: the variable's value, or fallback when it is unset or empty.
        internal static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        // Hooks for the components' part of the host (EngineHost.Components.cs may implement them).
        static partial void ComponentsFixedUpdate();
        static partial void ComponentsUpdate();
        static partial void ComponentsReset();

        public static void Frame()
        {
            Time.frame++;
            Time.elapsed += FrameTime * Time.timeScale;
            Time.real += FrameTime;
            InputStep();
            ProcessDestroys();
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in Behaviours(null))
                    if (mb.live && !mb.started && !mb.destroyed) { any = mb.started = true; Call(mb, "Start"); }
                if (!any) break;
            }
            ProcessDestroys();
            fixedAccum += FrameTime * Time.timeScale;
            // At most five fixed steps run per frame, and the time left over stays in fixedAccum
            // for later frames, whereas Unity drops time beyond Time.maximumDeltaTime.
            for (int steps = 0; fixedAccum >= Time.fixedDeltaTime - 1e-6 && steps < 5; steps++)
            {
                fixedAccum -= Time.fixedDeltaTime;
                Run("FixedUpdate");
                ComponentsFixedUpdate();
                Resume(0);
                ProcessDestroys();
            }
            Run("Update");
            ComponentsUpdate();
            Resume(1);
            ProcessDestroys();
            Run("LateUpdate");
            GuiLines.Clear();
            GUILayout.textFieldIndex = 0;
            // OnGUI runs once per frame with no event types, whereas Unity calls it several times
            // per frame, for layout, repaint and input events.
            Run("OnGUI");
            if (GuiLines.Count > 0) GUILayout.pressed = null;
            Resume(2);
            ProcessDestroys();
            if (pendingScene != null) LoadScene(pendingScene);
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }
        public static void Seconds(float s) => Frames((int)Math.Ceiling(s / FrameTime - 1e-4));

        public static void Reset()
        {
            foreach (GameObject g in scene) Kill(g);
            foreach (Object o in resources.Values) if (o is GameObject g) Subtree(g).ForEach(Kill);
            scene.Clear();
            resources.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            inputs.Clear();
            axes.Clear();
            touches = pendingTouches = new Touch[0];
            mousePosition = Vector3.zero;
            GuiLines.Clear();
            GUILayout.pressed = null;
            GUILayout.texts.Clear();
            GUILayout.toolbar = -1;
            Time.frame = 0;
            Time.elapsed = Time.real = fixedAccum = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Platform = RuntimePlatform.WindowsPlayer;
            PlayerPrefs.cache = null;
            pendingScene = null;
            loadedLevelName = "";
            loading = false;
            ComponentsReset();
        }
        static void Kill(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
        }

        public static void LoadScene(string name)
        {
            pendingScene = null;
            loadedLevelName = name;
            foreach (GameObject g in scene.ToArray())
                if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
            loading = true;
            try { SceneBuilder?.Invoke(name); }
            finally { loading = false; }
            foreach (MonoBehaviour mb in Behaviours(null)) mb.Refresh();
        }

        public static void RegisterResource(string path, Object asset)
        {
            resources[path] = asset;
            if (asset is GameObject go && !go.asset) MakeAsset(go);
        }
        public static GameObject CreatePrefab(string name) => new GameObject(name, true);

        public static void SendAnimationEvent(GameObject go, string method, object arg = null) =>
            go.SendMessage(method, arg);

        public static void PressGuiButton(string label) => GUILayout.pressed = label;
        public static void SetGuiText(int index, string text) => GUILayout.texts[index] = text;
        public static void SelectToolbar(int index) => GUILayout.toolbar = index;

        // ---- scene bookkeeping ----
        static List<GameObject> Subtree(GameObject go)
        {
            var all = new List<GameObject> { go };
            for (int i = 0; i < all.Count; i++)
                foreach (Transform t in all[i].transform.children) all.Add(t.gameObject);
            return all;
        }

        internal static void Refresh(GameObject go)
        {
            if (go.asset || loading) return;
            foreach (GameObject g in Subtree(go))
                foreach (Component c in g.components.ToArray()) (c as MonoBehaviour)?.Refresh();
        }

        internal static void MakeAsset(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
            {
                g.asset = true;
                scene.Remove(g);
                foreach (Component c in g.components) if (c is MonoBehaviour mb) StopCoroutines(mb, null, true);
            }
        }

        internal static void Join(GameObject root)
        {
            foreach (GameObject g in Subtree(root)) { g.asset = false; scene.Add(g); }
            Refresh(root);
        }

        // The scene's behaviours (those that have the message, when given), in scene order.
        static List<MonoBehaviour> Behaviours(string msg)
        {
            var list = new List<MonoBehaviour>();
            for (int i = 0; i < scene.Count; i++)
                foreach (Component c in scene[i].components)
                    if (c is MonoBehaviour mb && (msg == null || FindMethod(mb.GetType(), msg, false) != null))
                        list.Add(mb);
            return list;
        }
        static void Run(string msg)
        {
            foreach (MonoBehaviour mb in Behaviours(msg))
                if (mb.live && mb.started && !mb.destroyed) Call(mb, msg);
        }

        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.time + t));
        static void ProcessDestroys()
        {
            for (int i = 0; i < destroyQueue.Count; i++)
            {
                var (o, due) = destroyQueue[i];
                if (!Object.Dead(o) && Time.time < due - 1e-5f) continue;
                destroyQueue.RemoveAt(i--);
                DestroyNow(o);
            }
        }

        // OnDisable then OnDestroy to the behaviours going (a GameObject's whole subtree), their coroutines stopped.
        internal static void DestroyNow(Object o)
        {
            // Destroying a Transform is silently ignored here, whereas Unity logs an error and
            // keeps the component.
            if (Object.Dead(o) || o is Transform) return;
            List<GameObject> all = o is GameObject root ? Subtree(root) : new List<GameObject>();
            var mbs = new List<MonoBehaviour>();
            foreach (GameObject g in all) foreach (Component c in g.components) if (c is MonoBehaviour mb) mbs.Add(mb);
            if (o is MonoBehaviour own) mbs.Add(own);
            foreach (MonoBehaviour mb in mbs) if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
            foreach (MonoBehaviour mb in mbs) if (mb.awoken) Call(mb, "OnDestroy");
            foreach (MonoBehaviour mb in mbs) StopCoroutines(mb, null, true);
            foreach (GameObject g in all) { Kill(g); scene.Remove(g); }
            if (o is GameObject go) go.transform.Attach(null);
            else if (o is Component comp) { comp.destroyed = true; comp.gameObject.components.Remove(comp); }
            else o.destroyed = true;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
            MethodInfo zero = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0) zero ??= m;
                    else if (n == 1) one ??= m;
                }
            return methods[(type, name, withArg)] = withArg ? one ?? zero : zero ?? one;
        }

        // Calls a message on a behaviour (private methods too); an IEnumerator result runs as a coroutine.
        internal static void Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, withArg && arg != null);
            if (m == null) return;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg != null && !pt.IsInstanceOfType(arg)) { Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name); return; }
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            try
            {
                if (m.Invoke(mb, args) is IEnumerator e) StartCoroutine(mb, e, null, false);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); }
        }

        internal static void LogException(Exception e)
        {
            string[] stack = (e.StackTrace ?? "").Split('\n');
            // Only the exception's type, message and first stack line are logged, whereas Unity
            // logs the whole stack trace.
            Log("ERROR: " + e.GetType().Name + ": " + e.Message + (stack.Length > 0 ? " " + stack[0].Trim() : ""));
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method, bool invoke)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (Object.Dead(mb) || mb.gameObject.asset || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb?.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, method = method, invoke = invoke };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.stamp = stamp;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (c.finished) return;
            if (!more)
            {
                Stop(c);
                foreach (Coroutine w in c.waiters.ToArray())
                    if (!w.finished && w.wait == c)
                    {
                        if (Object.Dead(w.owner) || !w.owner.gameObject.activeInHierarchy) Stop(w);
                        else Step(w);
                    }
                return;
            }
            object y = c.routine.Current;
            if (y is IEnumerator nested) y = StartCoroutine(c.owner, nested, null, false);
            c.wait = y;
            c.readyFrame = Time.frame + 1;
            if (y is WaitForSeconds ws) c.until = Time.time + ws.seconds;
            if (y is Coroutine child)
            {
                if (child.finished) c.wait = null;
                else child.waiters.Add(c);
            }
        }

        // stage 0: after FixedUpdate, 1: after Update, 2: end of frame.
        static void Resume(int stage)
        {
            stamp++;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.finished || c.stamp == stamp) continue;
                if (Object.Dead(c.owner) || !c.owner.gameObject.activeInHierarchy) { Stop(c); continue; }
                bool ready = c.wait switch
                {
                    Coroutine _ => false,
                    WaitForFixedUpdate _ => stage == 0,
                    WaitForEndOfFrame _ => stage == 2,
                    WaitForSeconds _ => stage == 1 && Time.frame >= c.readyFrame && Time.time >= c.until - 1e-5f,
                    _ => stage == 1 && Time.frame >= c.readyFrame
                };
                if (ready) Step(c);
            }
        }

        internal static void Stop(Coroutine c)
        {
            c.finished = true;
            coroutines.Remove(c);
        }
        internal static void StopCoroutines(MonoBehaviour mb, string method, bool all)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.owner == (object)mb && (all || (!c.invoke && (method == null || c.method == method)))) Stop(c);
        }

        // ---- input ----
        sealed class Button { public bool raw, held, down, up, latchDown, latchUp; }
        static readonly Dictionary<string, Button> inputs = new Dictionary<string, Button>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static Touch[] touches = new Touch[0];
        static Touch[] pendingTouches = new Touch[0];
        internal static Vector3 mousePosition;

        public static void SetButton(string name, bool down) => SetInput("b:" + name, down);
        public static void SetMouseButton(int b, bool down) => SetInput("m:" + b, down);
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetMousePosition(Vector3 p) => mousePosition = p;
        public static void SetTouches(params Touch[] t) => pendingTouches = t ?? new Touch[0];

        static void SetInput(string key, bool v)
        {
            if (!inputs.TryGetValue(key, out Button b)) inputs[key] = b = new Button();
            if (v && !b.raw) b.latchDown = true;
            if (!v && b.raw) b.latchUp = true;
            b.raw = v;
        }
        // A press seen between two frames shows as down (and held) in the next frame; a release that
        // came with it shows as up one frame later.
        static void InputStep()
        {
            foreach (Button b in inputs.Values)
            {
                b.down = b.latchDown;
                if (b.latchDown) { b.held = true; b.up = false; b.latchDown = false; }
                else { b.up = b.latchUp; b.latchUp = false; b.held = b.raw; }
            }
            touches = pendingTouches;
        }
        internal static bool InputState(string key, int which)
        {
            // A button name that was never set reads as not pressed, whereas Unity throws for a
            // button name its input manager does not define.
            if (!inputs.TryGetValue(key, out Button b)) return false;
            return which == 0 ? b.held : which == 1 ? b.down : b.up;
        }
    }
}
