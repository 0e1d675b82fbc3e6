// Stand-in for the Unity engine (UnityEngine): Component and Behaviour. Not Unity's code.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag => go.tag;
        internal override string GetName() => go != null ? go.name : base.GetName();
        internal override void SetName(string n) { if (go != null) go.name = n; else base.SetName(n); }

        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        internal bool en = true;
        public bool enabled
        {
            get => en;
            set { if (en == value) return; en = value; (this as MonoBehaviour)?.Refresh(); }
        }
    }
}
