// Stand-in for the Unity engine (UnityEngine.Ray, RaycastHit, Physics, Collider and its kinds): rays and hits as
// values; a raycast tests the ray against the enabled colliders of the active objects (a box collider's box, a
// mesh collider as its object's unit box: no mesh is loaded) and gives the nearest hit. No bodies move. The
// engine itself is not rebuilt.
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 m_Origin;
        private Vector3 m_Direction;

        /// <summary>The direction is kept normalized.</summary>
        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }

        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out RaycastHit hit, distance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers); }

        /// <summary>The nearest collider on a layer of the mask that the ray meets within distance; triggers count too.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (GameObject g in Engine.SceneObjects())
            {
                if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
                foreach (Collider c in g.components.OfType<Collider>())
                {
                    if (c.destroyed || !c.enabled) continue;
                    if (c.Intersect(ray, out float t, out Vector3 normal) && t <= distance && (!found || t < hitInfo.distance))
                    {
                        hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = normal, distance = t, collider = c };
                        found = true;
                    }
                }
            }
            return found;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>Where the ray first meets the collider, as a distance along it.</summary>
        internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            return IntersectBox(ray, Vector3.zero, Vector3.one, out distance, out normal);
        }

        /// <summary>The ray against a box given in the object's own space (slab test in that space).</summary>
        internal bool IntersectBox(Ray ray, Vector3 center, Vector3 size, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.up;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axisHit = 1;
            float sign = 1f;
            for (int i = 0; i < 3; i++)
            {
                float lo = center[i] - size[i] * 0.5f, hi = center[i] + size[i] * 0.5f;
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo || o[i] > hi) return false;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
                if (near > tMin) { tMin = near; axisHit = i; sign = d[i] > 0 ? -1f : 1f; }
                if (far < tMax) tMax = far;
                if (tMin > tMax) return false;
            }
            if (tMax < 0f) return false;
            distance = tMin < 0f ? 0f : tMin;
            Vector3 n = Vector3.zero;
            n[axisHit] = sign;
            normal = transform.TransformDirection(n).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            return IntersectBox(ray, center, size, out distance, out normal);
        }
    }

    public class MeshCollider : Collider { }
}
