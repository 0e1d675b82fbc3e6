// Stand-in for the Unity engine (UnityEngine): Object (name, null-on-destroy equality, Instantiate with
// hierarchy cloning and reference remapping, Destroy, FindObjectsOfType). Not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objName;
        internal virtual void SetName(string n) => objName = n;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xn = ReferenceEquals(x, null), yn = ReferenceEquals(y, null);
            if (xn || yn) return Dead(x) && Dead(y);
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !Dead(o);

        public static Object Instantiate(Object original) => Clone(original, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) EngineHost.QueueDestroy(obj, t); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (GameObject go in EngineHost.scene.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) list.Add(g);
                foreach (Component c in go.components)
                    if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        // Cloning: the original's hierarchy is rebuilt, fields copied (references into the hierarchy
        // point to the copies), then the copy joins the scene and gets Awake/OnEnable.
        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Dead(original)) throw new System.ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // An Object that is neither a GameObject nor a Component is copied shallowly, so
                // its arrays, lists and other reference fields stay shared with the original,
                // whereas Unity copies its serialized data.
                var copy = (Object)original.MemberwiseClone();
                copy.objName = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            root.name = src.name + "(Clone)";
            Transform rt = root.transform;
            rt.localPosition = placed ? position : src.transform.position;
            rt.localRotation = placed ? rotation : src.transform.rotation;
            rt.localScale = src.transform.localScale;
            EngineHost.Join(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, true) { tag = src.tag };
            go.activeSelfFlag = src.activeSelfFlag;
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c is Transform t)
                {
                    map[t] = go.transform;
                    go.transform.localPosition = t.localPosition;
                    go.transform.localRotation = t.localRotation;
                    go.transform.localScale = t.localScale;
                    continue;
                }
                var n = (Component)System.Activator.CreateInstance(c.GetType(), true);
                n.go = go;
                if (c is Behaviour b) ((Behaviour)n).en = b.en;
                go.components.Add(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in src.transform.children)
                CloneTree(child.gameObject, map, pairs).transform.Attach(go.transform);
            return go;
        }

        // MonoBehaviours get what the engine would serialize (public or [SerializeField] fields);
        // engine components get all their fields but [NonSerialized] ones.
        static void CopyFields(Component s, Component d, Dictionary<object, object> map)
        {
            bool script = s is MonoBehaviour;
            for (System.Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (!script || Serialized(f))) f.SetValue(d, CopyValue(f.GetValue(s), map, 0));
        }

        static bool Serialized(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && SerializableType(f.FieldType);

        static bool SerializableType(System.Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
            if (typeof(System.Delegate).IsAssignableFrom(t)) return false;
            return (t.IsValueType && t.Namespace == "UnityEngine") || t.IsDefined(typeof(System.SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (depth > 8) return v;
            System.Type t = v.GetType();
            if (v is System.Array a)
            {
                var na = System.Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && v is IList l)
            {
                var nl = (IList)System.Activator.CreateInstance(t);
                foreach (object e in l) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (t.IsGenericType && v is IDictionary dic)
            {
                var nd = (IDictionary)System.Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dic) nd[e.Key] = CopyValue(e.Value, map, depth + 1);
                return nd;
            }
            if (t.Namespace == "UnityEngine" || !t.IsDefined(typeof(System.SerializableAttribute), false)) return v;
            // Inside a [Serializable] value, every field is carried over, including private fields
            // without [SerializeField], whereas Unity copies only the fields it serializes and
            // leaves the others at their defaults.
            object c = t.IsValueType ? v : typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(c, CopyValue(f.GetValue(c), map, depth + 1));
            return c;
        }
    }
}
