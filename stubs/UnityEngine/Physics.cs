// Stand-in for Unity's engine: colliders, raycasts and trigger overlaps (axis-aligned boxes).
namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool m_enabled = true;

        public bool enabled { get => m_enabled; set => m_enabled = value; }

        internal override bool IsOn => m_enabled;

        // World-space axis-aligned box (rotation ignored).
        internal virtual void GetBox(out Vector3 min, out Vector3 max) => min = max = transform.position;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = Vector3.Scale(size, transform.lossyScale);
            Vector3 half = new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z)) * 0.5f;
            min = c - half;
            max = c + half;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_collider;
        internal float m_distance;
        public Collider collider => m_collider;
        public float distance => m_distance;
    }

    public static class Physics
    {
        // Nearest enabled BoxCollider of an active, non-asset object whose layer is in the mask.
        // A ray that starts inside a box does not hit it (as in Unity).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            // Only BoxCollider objects are tested. Unity's Raycast also hits sphere, capsule, mesh
            // and other collider shapes.
            foreach (BoxCollider box in EngineHost.Live<BoxCollider>())
            {
                if ((layerMask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                Vector3 min, max;
                box.GetBox(out min, out max);
                float t;
                if (Slab(ray, min, max, out t) && t <= maxDistance && (!hit || t < hitInfo.m_distance))
                {
                    hit = true;
                    hitInfo.m_collider = box;
                    hitInfo.m_distance = t;
                }
            }
            return hit;
        }

        private static bool Slab(Ray ray, Vector3 min, Vector3 max, out float tHit)
        {
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        tHit = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                tMin = System.Math.Max(tMin, System.Math.Min(t1, t2));
                tMax = System.Math.Min(tMax, System.Math.Max(t1, t2));
            }
            tHit = tMin;
            return tMin <= tMax && tMin >= 0f;
        }
    }
}
