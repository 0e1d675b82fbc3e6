// Stand-in for the Unity engine (UnityEngine): Transform (hierarchy and translation/rotation/scale
// composed through the parents) and Space. Not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform par;
        Vector3 lpos, lscale = Vector3.one;
        Quaternion lrot = Quaternion.identity;

        internal Transform() { }

        // A new parent keeps the world position, rotation and scale.
        public Transform parent
        {
            get => par;
            set
            {
                if (value == par || destroyed) return;
                for (Transform t = value; t != null; t = t.par) if (t == this) return;
                Vector3 wp = position, ws = lossyScale;
                Quaternion wr = rotation;
                Attach(value);
                position = wp;
                rotation = wr;
                lscale = Div(ws, value != null ? value.lossyScale : Vector3.one);
                if (value != null && value.gameObject.asset && !gameObject.asset) EngineHost.MakeAsset(gameObject);
                else EngineHost.Refresh(gameObject);
            }
        }
        internal void Attach(Transform p)
        {
            par?.children.Remove(this);
            par = p;
            p?.children.Add(this);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);

        public Vector3 localPosition { get => lpos; set => lpos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = value.Normalized(); }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 localEulerAngles { get => lrot.eulerAngles; set => lrot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => par != null ? par.TransformPoint(lpos) : lpos;
            set => lpos = par != null ? par.InverseTransformPoint(value) : value;
        }
        public Quaternion rotation
        {
            get => par != null ? par.rotation * lrot : lrot;
            set => lrot = par != null ? (Quaternion.Inverse(par.rotation) * value.Normalized()).Normalized() : value.Normalized();
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// A plain product of the scales; Unity derives it from the world matrix, so the two differ
        /// under rotated parents with non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => par != null ? Vector3.Scale(par.lossyScale, lscale) : lscale;

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lpos + lrot * Vector3.Scale(lscale, p);
            return par != null ? par.TransformPoint(v) : v;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            return Div(Quaternion.Inverse(lrot) * ((par != null ? par.InverseTransformPoint(p) : p) - lpos), lscale);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo) =>
            position += relativeTo == Space.World ? translation : TransformDirection(translation);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);

        public void Rotate(Vector3 eulerAngles) => Rotate(eulerAngles, Space.Self);
        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self) localRotation = lrot * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

        // Component by component; 0 where the divisor is 0.
        static Vector3 Div(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }
}
