// Stand-in for the Unity engine (UnityEngine): Camera, renderers, Material, Sprite, Mesh, MeshFilter,
// ParticleSystem, Light, TextMesh. Nothing is drawn: the components keep their state. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>
        /// The aspect always follows the screen size and cannot be set here, unlike Unity, where
        /// scripts can set Camera.aspect.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        // Half size of the view at distance d in front of the camera.
        Vector2 HalfView(float d)
        {
            float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * d;
            return new Vector2(h * aspect, h);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfView(position.z);
            var local = new Vector3((position.x / Screen.width * 2f - 1f) * half.x, (position.y / Screen.height * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView(local.z);
            return new Vector3((local.x / half.x + 1f) * 0.5f * Screen.width, (local.y / half.y + 1f) * 0.5f * Screen.height, local.z);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public bool castShadows { get; set; } = true;
        public int sortingOrder { get; set; }

        static readonly List<string> sortingLayers = new List<string> { "Default" };
        public int sortingLayerID { get; set; }
        public string sortingLayerName
        {
            get => sortingLayerID >= 0 && sortingLayerID < sortingLayers.Count ? sortingLayers[sortingLayerID] : "";
            set
            {
                // An unknown layer name is added here as a new layer, while Unity uses only the
                // sorting layers defined in the project's settings.
                int i = sortingLayers.IndexOf(value);
                if (i < 0) { sortingLayers.Add(value); i = sortingLayers.Count - 1; }
                sortingLayerID = i;
            }
        }

        Material[] shared = new Material[0];
        // Whether this renderer holds its own material copies; not serialized, so an Instantiate copy does not inherit it.
        [System.NonSerialized] bool instanced;
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; } }
        public Material sharedMaterial
        {
            get => shared.Length > 0 ? shared[0] : null;
            set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; }
        }
        // The first read gives this renderer its own copies of its materials, as the engine does.
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    for (int i = 0; i < shared.Length; i++)
                        if (shared[i] != null) shared[i] = new Material(shared[i]) { name = shared[i].name + " (Instance)" };
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; instanced = true; }
        }
        public Material material
        {
            get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
            set { sharedMaterial = value; instanced = true; }
        }

        protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
        public Bounds bounds => Bounds.ToWorld(transform, LocalBounds);
    }

    public class MeshRenderer : Renderer
    {
        protected override Bounds LocalBounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                Mesh m = f != null ? f.sharedMesh : null;
                return m != null && m.vertexCount > 0 ? m.bounds : base.LocalBounds;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystemRenderer : Renderer { }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;

        public Material() { }
        public Material(Material source) { name = source.name; color = source.color; }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0], norms = new Vector3[0];
        public Bounds bounds { get; set; }

        public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
        public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = (Vector3[])value.Clone(); }
        public int vertexCount => verts.Length;

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (Vector3 v in verts) b.Encapsulate(v);
            bounds = b;
        }

        // A mesh here keeps no triangles, so no vertex lies on a face: every normal is zero.
        public void RecalculateNormals() => norms = new Vector3[verts.Length];

        internal Mesh Copy() => new Mesh { name = name + " Instance", verts = verts, norms = norms, bounds = bounds };
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        [System.NonSerialized] bool own;
        public Mesh sharedMesh => shared;
        // The first read gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (!own) { shared = shared != null ? shared.Copy() : new Mesh(); own = true; }
                return shared;
            }
            set { shared = value; own = true; }
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public bool isPlaying { get; private set; }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.isPlaying = true;
        }
    }

    public class Light : Behaviour { }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }
}
