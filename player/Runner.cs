/*
 * Drives a scene from a text script. Run resets the engine host, sends its log into a fresh
 * buffer, installs the scene builders, loads the named scene and then passes each script line to
 * Execute. Do turns any exception into a "player: message" line, so one bad line does not stop the
 * rest. Execute maps a line's first token to engine input (buttons, axes, mouse, touches, GUI),
 * animator and physics events, or reflective inspection and calls. For those, Find, Target,
 * Members, Get, Set, Invoke and Convert resolve an object path, a component or static type and a
 * dotted member chain, converting string arguments to the needed types. The output buffer and the
 * touch table are static and shared by every call, and each Run replaces the buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>Starts a scene and plays an input script on it; everything printed is returned (and echoed).</summary>
    public static class Runner
    {
        /// <summary>
        /// Called with each printed line as well as buffering it; when null, lines are only
        /// buffered.
        /// </summary>
        public static Action<string> Echo;
        /// <summary>
        /// Replaced at the start of each Run; its text is what Run returns.
        /// </summary>
        static StringBuilder output = new StringBuilder();
        /// <summary>
        /// Last state of each finger id, kept between touch commands so that deltaPosition and the
        /// follow-up Stationary phase can be derived; emptied by Run and by touches-clear.
        /// </summary>
        static readonly Dictionary<int, Touch> touches = new Dictionary<int, Touch>();
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// DeclaredOnly limits each lookup to members declared on that exact type, which is why
        /// Get, Set, Invoke and Fields walk BaseType themselves.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

        /// <summary>
        /// A null script is played as an empty one, so only the scene load happens.
        /// </summary>
        public static string Run(string scene, string script) => Run(scene, new StringReader(script ?? ""));

        public static string Run(string scene, TextReader script)
        {
            // A new buffer is made before anything can log, so output from an earlier Run never
            // leaks into this result.
            output = new StringBuilder();
            // The host's previous logger is put back in the finally block, even if resetting,
            // installing or reading the script throws past Do.
            Action<string> oldLog = EngineHost.Log;
            try
            {
                EngineHost.Reset();
                EngineHost.Log = Out;
                touches.Clear();
                SceneRegistry.Install();
                // Install must come first, because it points EngineHost.SceneBuilder at
                // SceneRegistry.Build, which is what builds the scene being loaded.
                Do(() => EngineHost.LoadScene(scene));
                // Each line runs inside its own Do, so a failing line prints its error and the
                // next line still runs.
                for (string line; (line = script.ReadLine()) != null;) Do(() => Execute(line));
            }
            finally { EngineHost.Log = oldLog; }
            return output.ToString();
        }

        static void Out(string s) { output.AppendLine(s); Echo?.Invoke(s); }

        static void Do(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Out("player: " + e.Message);
            }
        }

        /// <summary>Runs one script line (see README.md for the commands).</summary>
        public static void Execute(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with '#' are skipped before tokenizing, so a[0]
            // always exists below; a command missing arguments throws on indexing and is reported
            // by Do.
            if (line.Length == 0 || line[0] == '#') return;
            List<string> a = Tokens(line);
            // The tokens after the command are rejoined with single spaces, so an unquoted run of
            // spaces collapses: gui-button Play  Now presses "Play Now", while a quoted label
            // keeps its spacing.
            string rest = string.Join(" ", a.Skip(1));
            switch (a[0])
            {
                case "frames": EngineHost.Frames(I(a[1])); break;
                case "seconds": EngineHost.Seconds(F(a[1])); break;
                case "press": EngineHost.SetButton(a[1], true); break;
                case "release": EngineHost.SetButton(a[1], false); break;
                // Press, advance the given seconds, then release, all within one line.
                case "hold": EngineHost.SetButton(a[1], true); EngineHost.Seconds(F(a[2])); EngineHost.SetButton(a[1], false); break;
                case "axis": EngineHost.SetAxis(a[1], F(a[2])); break;
                case "mousedown": Mouse(F(a[1]), F(a[2]), true); break;
                case "mouseup": Mouse(F(a[1]), F(a[2]), false); break;
                // The button is down for one frame, then up for one more frame, so the code under
                // test sees both the press and the release.
                case "click": Mouse(F(a[1]), F(a[2]), true); EngineHost.Frame(); Mouse(F(a[1]), F(a[2]), false); EngineHost.Frame(); break;
                case "drag":
                    float x1 = F(a[1]), y1 = F(a[2]), x2 = F(a[3]), y2 = F(a[4]);
                    // Without a step count, 10 moves are made. For example, drag 0 0 10 0 5 moves
                    // the mouse to x = 2, 4, 6, 8, 10, one frame each, then runs two more frames
                    // around the release.
                    int n = a.Count > 5 ? I(a[5]) : 10;
                    Mouse(x1, y1, true);
                    for (int i = 1; i <= n; i++) { EngineHost.Frame(); EngineHost.SetMousePosition(new Vector3(x1 + (x2 - x1) * i / n, y1 + (y2 - y1) * i / n, 0)); }
                    EngineHost.Frame(); Mouse(x2, y2, false); EngineHost.Frame();
                    break;
                // The phase name is matched case-insensitively, so "began" and "Began" both work.
                case "touch": Touch(I(a[1]), Enum.Parse<TouchPhase>(a[2], true), F(a[3]), F(a[4])); break;
                // SetTouches with no arguments leaves the engine with no touches for later frames.
                case "touches-clear": touches.Clear(); EngineHost.SetTouches(); break;
                case "gui-button": EngineHost.PressGuiButton(rest); EngineHost.Frame(); break;
                case "gui-text": EngineHost.SetGuiText(I(a[1]), string.Join(" ", a.Skip(2))); EngineHost.Frame(); break;
                case "gui-toolbar": EngineHost.SelectToolbar(I(a[1])); EngineHost.Frame(); break;
                // GuiLines is copied first, so the list is fixed while it is printed.
                case "gui": foreach (string l in EngineHost.GuiLines.ToList()) Out(l); break;
                case "platform": EngineHost.Platform = Enum.Parse<RuntimePlatform>(a[1], true); break;
                case "anim-state":
                    GameObject ag = Find(a[1]);
                    // The Animator on the object is preferred, then the first one in its children;
                    // if there is none, the line fails with an error.
                    Animator anim = ag.GetComponent<Animator>() ?? ag.GetComponentInChildren<Animator>() ?? throw new Exception("no Animator on " + a[1]);
                    EngineHost.SetAnimatorState(anim, I(a[2]), a[3], a.Count > 4 ? F(a[4]) : 0f);
                    break;
                // The optional event argument goes through Value, so it becomes an int, a float or
                // the raw string.
                case "anim-event": EngineHost.SendAnimationEvent(Find(a[1]), a[2], a.Count > 3 ? Value(a[3]) : null); break;
                case "collide": EngineHost.Collide(Find(a[1]), Find(a[2]), a.Count > 3 ? a[3] : "Enter"); break;
                case "trigger": EngineHost.Trigger(Find(a[1]), Find(a[2]), a.Count > 3 ? a[3] : "Enter"); break;
                case "dump": Dump(a); break;
                case "call":
                    // "-" means no object, so Target resolves the name as a static type. For
                    // example, call /A C.M 1 2 finds component C on /A, calls M with "1" and "2"
                    // converted to M's parameter types, and prints "C.M -> result" unless the
                    // result is null.
                    GameObject cg = a[1] == "-" ? null : Find(a[1]);
                    string[] cm = a[2].Split('.', 2);
                    object target = Target(cg, cm[0], out Type ct);
                    object r = Invoke(target, ct, cm[1], a.Skip(3).ToArray(), cg);
                    if (r != null) Out(a[2] + " -> " + Fmt(r));
                    break;
                case "set":
                    GameObject sg = a[1] == "-" ? null : Find(a[1]);
                    List<string> sp = Members(a[2]);
                    object so = Target(sg, sp[0], out Type st);
                    // Every member except the last is read with Get, and the next lookup starts
                    // from that value's runtime type.
                    for (int i = 1; i < sp.Count - 1; i++) { so = Get(so, st, sp[i], sg); st = so.GetType(); }
                    // The tokens after the path are joined back into one value string and
                    // converted to the final field's or property's type.
                    Set(so, st, sp[sp.Count - 1], string.Join(" ", a.Skip(3)));
                    break;
                case "scene": EngineHost.LoadScene(a[1]); break;
                // Substring(3) drops the command word from the trimmed line, so the message keeps
                // its own spacing and quotes instead of being tokenized.
                case "log": Out(line.Substring(3).Trim()); break;
                default: throw new Exception("unknown command " + a[0]);
            }
        }

        static void Mouse(float x, float y, bool down) { EngineHost.SetMousePosition(new Vector3(x, y, 0)); EngineHost.SetMouseButton(0, down); }

        /// <summary>One frame with this touch; then Began/Moved touches rest (Stationary) and ended ones go.</summary>
        static void Touch(int id, TouchPhase phase, float x, float y)
        {
            // A finger seen before gets its delta from its last position; a new finger starts with
            // zero delta. For example, touch 0 began 10 10 then touch 0 moved 15 10 gives a delta
            // of (5, 0).
            bool had = touches.TryGetValue(id, out Touch old);
            Touch t = new Touch();
            t.fingerId = id;
            t.position = new Vector2(x, y);
            t.deltaPosition = had ? new Vector2(x - old.position.x, y - old.position.y) : new Vector2(0, 0);
            t.phase = phase;
            t.tapCount = 1;
            touches[id] = t;
            EngineHost.SetTouches(touches.Values.ToArray());
            EngineHost.Frame();
            // Keys are copied because the table is changed inside the loop. After the frame,
            // Began, Moved and Stationary touches stay as Stationary with zero delta, and every
            // other phase (Ended, Canceled) is dropped.
            foreach (int k in touches.Keys.ToList())
            {
                Touch s = touches[k];
                if (s.phase != TouchPhase.Began && s.phase != TouchPhase.Moved && s.phase != TouchPhase.Stationary) { touches.Remove(k); continue; }
                s.phase = TouchPhase.Stationary;
                s.deltaPosition = new Vector2(0, 0);
                touches[k] = s;
            }
            // The settled state is pushed so the following frames see resting fingers, not a
            // repeated Began or Moved.
            EngineHost.SetTouches(touches.Values.ToArray());
        }

        /// <summary>GameObject.Find, else (for inactive objects) a walk down from the scene's roots or an active ancestor.</summary>
        public static GameObject Find(string path)
        {
            // GameObject.Find only sees active objects, so the fallbacks below cover inactive
            // ones.
            GameObject go = GameObject.Find(path);
            if (go != null) return go;
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject root in SceneRegistry.Roots.ToList())
            {
                if (root == null) continue;
                // A bare name without a leading '/' is searched depth-first through each
                // registered root's whole tree; a path must instead start with a root's name and
                // is walked child by child.
                Transform t = parts.Length == 1 && path[0] != '/' ? Deep(root.transform, parts[0]) : root.name == parts[0] ? Walk(root.transform, parts, 1) : null;
                if (t != null) return t.gameObject;
            }
            // Next, the longest prefix that GameObject.Find can reach is tried: for "/A/B/C" it
            // tries "/A/B" and then "/A", walking the remaining parts from there.
            for (int i = parts.Length - 1; i > 0; i--)
            {
                GameObject anc = GameObject.Find((path[0] == '/' ? "/" : "") + string.Join("/", parts.Take(i)));
                Transform t = anc != null ? Walk(anc.transform, parts, i) : null;
                if (t != null) return t.gameObject;
            }
            throw new Exception("no object " + path);
        }

        static Transform Walk(Transform t, string[] parts, int from)
        {
            // The walk returns null as soon as one part has no matching child.
            for (int i = from; t != null && i < parts.Length; i++) t = t.FindChild(parts[i]);
            return t;
        }

        /// <summary>
        /// Pre-order depth-first search, so the object itself is checked before its children and
        /// the first match found is returned.
        /// </summary>
        static Transform Deep(Transform t, string name)
        {
            if (t.name == name) return t;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform r = Deep(t.GetChild(i), name);
                if (r != null) return r;
            }
            return null;
        }

        /// <summary>dump PATH|- [Component[.member|.Method(args)]...]</summary>
        static void Dump(List<string> a)
        {
            // With "-" no header is printed, and each spec must name a static type.
            GameObject go = a[1] == "-" ? null : Find(a[1]);
            if (go != null)
            {
                var sb = new StringBuilder(a[1] + ": active=" + go.activeSelf + " pos=" + Fmt(go.transform.position));
                // The component summary, which covers renderers with their enabled flag, sprite
                // and color plus TextMesh text, is printed only when no specs follow the path.
                if (a.Count == 2)
                    foreach (Component c in go.GetComponents<Component>())
                    {
                        if (c is Renderer r)
                        {
                            sb.Append(" " + c.GetType().Name + "(enabled=" + r.enabled);
                            if (c is SpriteRenderer s) sb.Append(" sprite=" + (s.sprite != null ? s.sprite.name : "none") + " color=" + Fmt(s.color));
                            sb.Append(")");
                        }
                        else if (c is TextMesh tm) sb.Append(" TextMesh(text=" + Fmt(tm.text) + ")");
                    }
                Out(sb.ToString());
            }
            foreach (string spec in a.Skip(2))
            {
                List<string> parts = Members(spec);
                object v = Target(go, parts[0], out Type t);
                // A bare component or type name prints all of its fields through Fields.
                if (parts.Count == 1) { Out("  " + spec + " = " + Fields(v, t)); continue; }
                for (int i = 1; i < parts.Count; i++)
                {
                    v = Get(v, t, parts[i], go);
                    // A null value continues as typeof(object), so a further member on it fails
                    // with a "has no member" error.
                    t = v?.GetType() ?? typeof(object);
                }
                Out("  " + spec + " = " + Fmt(v));
            }
        }

        /// <summary>
        /// Splits on dots outside parentheses, so "C.M(1.5,2).x" gives "C", "M(1.5,2)" and "x".
        /// </summary>
        static List<string> Members(string spec)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < spec.Length; i++)
            {
                if (spec[i] == '(') depth++;
                else if (spec[i] == ')') depth--;
                else if (spec[i] == '.' && depth == 0) { parts.Add(spec.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(spec.Substring(start));
            return parts;
        }

        /// <summary>The component of that type (or base type) name on the object, else the static type of that name.</summary>
        static object Target(GameObject go, string name, out Type type)
        {
            // A component matches if its own type or any base type has that simple name; the
            // component's actual type is returned so later lookups start at the most derived type.
            if (go != null)
                foreach (Component c in go.GetComponents<Component>())
                    for (Type t = c.GetType(); t != null; t = t.BaseType)
                        if (t.Name == name) { type = c.GetType(); return c; }
            type = FindType(name);
            // A Component type that is not on the given object is an error rather than a static
            // target.
            if (go != null && typeof(Component).IsAssignableFrom(type)) throw new Exception("no " + name + " on " + go.name);
            return null;
        }

        /// <summary>
        /// Partly loadable assemblies still contribute the types that did load. Matches go by
        /// simple or full name, types with no namespace or in UnityEngine come first, and within
        /// the same rank the stable sort keeps assembly order.
        /// </summary>
        static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().Where(x => !x.IsDynamic)
            .SelectMany(x => { try { return x.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
            .Where(t => t.Name == name || t.FullName == name)
            .OrderBy(t => t.Namespace == null || t.Namespace.StartsWith("UnityEngine") ? 0 : 1).FirstOrDefault()
            ?? throw new Exception("no component or type " + name);

        static object Get(object target, Type type, string member, GameObject go)
        {
            // A '(' marks a call: "M(1, 2)" passes "1" and "2", and "M()" passes none, because
            // entries are trimmed and empty ones are removed.
            int p = member.IndexOf('(');
            if (p >= 0)
                return Invoke(target, type, member.Substring(0, p), member.Substring(p + 1).TrimEnd(')').Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries), go);
            for (Type t = type; t != null; t = t.BaseType)
            {
                // At each type level a field is tried before a property; static members are read
                // without a target.
                FieldInfo f = t.GetField(member, All);
                if (f != null) return f.GetValue(f.IsStatic ? null : target);
                PropertyInfo pr = t.GetProperty(member, All);
                if (pr != null) return pr.GetValue(pr.GetMethod.IsStatic ? null : target);
            }
            throw new Exception(type.Name + " has no member " + member);
        }

        static void Set(object target, Type type, string member, string value)
        {
            // Lookup goes the same way as Get, with fields before properties and derived types
            // before base types.
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, All);
                if (f != null) { f.SetValue(f.IsStatic ? null : target, Convert(value, f.FieldType)); return; }
                PropertyInfo pr = t.GetProperty(member, All);
                if (pr != null) { pr.SetValue(pr.SetMethod.IsStatic ? null : target, Convert(value, pr.PropertyType)); return; }
            }
            throw new Exception(type.Name + " has no member " + member);
        }

        /// <summary>Calls the method with the arguments converted to its parameters; an IEnumerator result runs as a coroutine.</summary>
        static object Invoke(object target, Type type, string name, string[] args, GameObject go)
        {
            MethodInfo m = null;
            // The first level of the hierarchy with a fitting method wins, and among overloads at
            // that level the first one GetMethods returns is taken. A method fits when its
            // arguments can fill every required parameter without exceeding the parameter count.
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(All).FirstOrDefault(x => x.Name == name && !x.IsGenericMethodDefinition
                    && x.GetParameters().Length >= args.Length && x.GetParameters().Count(q => !q.IsOptional) <= args.Length);
            if (m == null) throw new Exception(type.Name + " has no method " + name + " for " + args.Length + " argument(s)");
            ParameterInfo[] ps = m.GetParameters();
            // Parameters beyond the given arguments take their declared default values.
            object[] vals = ps.Select((q, i) => i < args.Length ? Convert(args[i], q.ParameterType) : q.DefaultValue).ToArray();
            object r = m.Invoke(m.IsStatic ? null : target, vals);
            if (r is IEnumerator e)
            {
                // The coroutine runs on the target if it is a MonoBehaviour, else on the first
                // MonoBehaviour of the object. Null is returned, so the call command prints
                // nothing.
                MonoBehaviour host = target as MonoBehaviour ?? go?.GetComponent<MonoBehaviour>() ?? throw new Exception("no MonoBehaviour to run " + name);
                host.StartCoroutine(e);
                return null;
            }
            return r;
        }

        /// <summary>
        /// Conversion is tried in order: string as is; Vector3 from "(1, 2, 3)" or "1 2 3"; "null"
        /// for reference types; object through Value; enums by case-insensitive name; GameObject or
        /// Object by Find; components as the first one of that type on the found object; anything
        /// else through ChangeType with invariant culture, so "2.5" becomes a float and "true" a
        /// bool.
        /// </summary>
        static object Convert(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t == typeof(Vector3)) { float[] v = s.Trim('(', ')').Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(F).ToArray(); return new Vector3(v[0], v[1], v[2]); }
            if (s == "null" && !t.IsValueType) return null;
            if (t == typeof(object)) return Value(s);
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(GameObject) || t == typeof(Object)) return Find(s);
            if (typeof(Component).IsAssignableFrom(t))
                return Find(s).GetComponents<Component>().FirstOrDefault(t.IsInstanceOfType) ?? throw new Exception("no " + t.Name + " on " + s);
            return System.Convert.ChangeType(s, t, Inv);
        }

        /// <summary>
        /// Integer first, then float, else the string itself: "3" gives an int, "3.5" a float and
        /// "abc" stays a string.
        /// </summary>
        static object Value(string s) => int.TryParse(s, NumberStyles.Integer, Inv, out int i) ? i
            : float.TryParse(s, NumberStyles.Float, Inv, out float f) ? f : (object)s;

        /// <summary>Every field of the component (or the static type), to its engine base class.</summary>
        static string Fields(object target, Type type)
        {
            var items = new List<string>();
            // Fields are gathered from the given type up to, but not including, the engine base
            // classes. Without a target, only static fields are listed.
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                    if (target != null || f.IsStatic)
                    {
                        // A name in angle brackets is shown by the text inside them, so
                        // "<Speed>k__BackingField" prints as "Speed".
                        string n = f.Name[0] == '<' ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name;
                        items.Add(n + ": " + Fmt(f.GetValue(f.IsStatic ? null : target)));
                    }
            return "{" + string.Join(", ", items) + "}";
        }

        public static string Fmt(object o)
        {
            // The order of cases matters: strings are enumerable, so they must be matched before
            // IEnumerable.
            switch (o)
            {
                case null: return "null";
                case string s: return "\"" + s.Replace("\n", "\\n") + "\"";
                // A destroyed engine object compares equal to null even though the reference is
                // set, which is why it gets its own text.
                case Object u: return u == null ? "null (destroyed)" : u.name + " (" + u.GetType().Name + ")";
                // Up to three decimals with no trailing zeros: 1.23456 prints "1.235" and 2f
                // prints "2".
                case float f: return f.ToString("0.###", Inv);
                case double d: return d.ToString("0.###", Inv);
                case IDictionary d: return "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => Fmt(k) + ": " + Fmt(d[k]))) + "}";
                case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Fmt)) + "]";
            }
            Type t = o.GetType();
            // Structs with public instance fields, such as Vector3, print as a tuple like "(1, 2,
            // 0)"; other values use invariant ToString.
            FieldInfo[] fs = t.IsValueType && !t.IsPrimitive && !t.IsEnum ? t.GetFields(BindingFlags.Public | BindingFlags.Instance) : new FieldInfo[0];
            return fs.Length > 0 ? "(" + string.Join(", ", fs.Select(f => Fmt(f.GetValue(o)))) + ")" : System.Convert.ToString(o, Inv);
        }

        /// <summary>
        /// Invariant culture, so script numbers always use '.' as the decimal point, whatever the
        /// machine's locale.
        /// </summary>
        static int I(string s) => int.Parse(s, Inv);
        static float F(string s) => float.Parse(s, NumberStyles.Float, Inv);

        /// <summary>
        /// Whitespace splits tokens only outside double quotes, and the quotes are dropped.
        /// gui-text 0 "a b" gives gui-text, 0 and a b, and "" gives an empty token because a quote
        /// counts as content. An unclosed quote runs to the end of the line.
        /// </summary>
        static List<string> Tokens(string line)
        {
            var list = new List<string>();
            var cur = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(c) && !quoted) { if (any) list.Add(cur.ToString()); cur.Clear(); any = false; }
                else { cur.Append(c); any = true; }
            }
            if (any) list.Add(cur.ToString());
            return list;
        }
    }
}
