// Stand-in for the Unity engine (UnityEngine): colliders, Physics and Physics2D queries on collider bounds,
// Rigidbody (kept values, forces change the velocity; there is no solver), Collision, HingeJoint. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        protected virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
        public virtual Bounds bounds => Bounds.ToWorld(transform, LocalBounds);

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        protected override Bounds LocalBounds => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), 2f * r * Vector3.one);
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        protected override Bounds LocalBounds
        {
            get
            {
                Vector3 size = 2f * radius * Vector3.one;
                size[direction] = Mathf.Max(height, 2f * radius);
                return new Bounds(center, size);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        protected override Bounds LocalBounds => sharedMesh != null && sharedMesh.vertexCount > 0 ? sharedMesh.bounds : base.LocalBounds;
    }

    public class Collider2D : Component
    {
        public bool enabled { get; set; } = true;
        public Vector2 offset { get; set; }
        /// <summary>
        /// Every 2D collider type other than BoxCollider2D reports no overlap in this stub, whereas
        /// Unity tests each collider's own shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 local = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale).inverse
                .MultiplyPoint3x4(new Vector3(point.x, point.y, transform.position.z));
            return Mathf.Abs(local.x - offset.x) <= size.x * 0.5f && Mathf.Abs(local.y - offset.y) <= size.y * 0.5f;
        }
    }

    public static class Physics
    {
        // Enabled colliders on active objects.
        static List<Collider> Live()
        {
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>()) if (c.enabled) list.Add(c);
            return list;
        }

        public static bool Raycast(Ray ray, float distance) => Raycast(ray, out _, distance);

        // Nearest collider whose world bounds the ray meets within distance; as in Unity, a collider
        // the ray starts inside is not reported.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float best = distance;
            bool hit = false;
            foreach (Collider c in Live())
            {
                Bounds b = c.bounds;
                if (b.SqrDistance(ray.origin) == 0f) continue;
                if (!b.IntersectRay(ray, out float d) || d > best) continue;
                best = d;
                hit = true;
                // Only the collider is filled in, so point, normal and distance stay at their
                // defaults, unlike Unity, which reports them all.
                hitInfo = new RaycastHit { collider = c };
            }
            return hit;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            var found = new List<Collider>();
            // The test is against the collider's world bounding box, not its shape as in Unity, so
            // a sphere near a box's corner can count as overlapping it.
            foreach (Collider c in Live()) if (c.bounds.SqrDistance(position) <= radius * radius) found.Add(c);
            return found.ToArray();
        }
    }

    public static class Physics2D
    {
        // Of the colliders at the point, the one with the lowest z.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            Collider2D best = null;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && c.OverlapPoint(point) && (best == null || c.transform.position.z < best.transform.position.z)) best = c;
            return best;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;

        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z), ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                // The velocity changes at once here, whereas Unity adds forces up and applies them
                // at the next physics step.
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                default: velocity += force / mass; break;
            }
        }
        // The torque part is not kept: only the linear change.
        public void AddForceAtPosition(Vector3 force, Vector3 position) => AddForce(force, ForceMode.Force);
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
        public GameObject gameObject { get; internal set; }
    }

    public class HingeJoint : Component { }
}
