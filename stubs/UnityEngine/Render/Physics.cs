// Stand-in for the Unity engine (rendering/animation/audio/physics part): physics.
// There is no physics engine. Overlap tests and ray casts are plain geometry over the enabled
// colliders of active objects whose layer is in the mask (triggers included, as Unity's default):
// spheres and capsules by their shape (radius scaled by the largest axis of the object's scale),
// boxes as oriented boxes, anything else (meshes) by the box around it. Nothing moves by itself;
// a CharacterController's Move moves its transform by the motion (nothing blocks it). Once a frame
// (after FixedUpdate, as Unity's physics step), a trigger collider whose box meets the box of a
// character controller's sends OnTriggerEnter(Collider other) to both objects, and
// OnTriggerExit when they part (or either is gone or switched off).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = -5;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        /// <summary>The nearest hit along the ray within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            if (direction.sqrMagnitude == 0f) return false;
            Vector3 dir = direction.normalized;
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in Candidates(layerMask))
            {
                float t;
                Vector3 normal;
                if (c.RayHit(origin, dir, out t, out normal) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + dir * t, normal = normal, distance = t, collider = c };
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
            => Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, DefaultRaycastLayers);

        /// <summary>The colliders that touch or lie inside the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask))
            {
                if ((c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius) found.Add(c);
            }
            return found.ToArray();
        }

        private static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

        // The trigger messages of this frame: pairs of an enabled trigger and an enabled character
        // controller (the only moving bodies here) on active objects, by their boxes.
        internal static void StepTriggers()
        {
            List<Collider> triggers = new List<Collider>();
            List<Collider> movers = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || c.m_Destroyed || !c.gameObject.activeInHierarchy) continue;
                if (c.isTrigger) triggers.Add(c);
                else if (c is CharacterController) movers.Add(c);
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider t in triggers)
            {
                foreach (Collider m in movers)
                {
                    if (t.gameObject != m.gameObject && Meet(t.bounds, m.bounds)) now.Add((t, m));
                }
            }
            foreach ((Collider, Collider) pair in new List<(Collider, Collider)>(s_Touching))
            {
                if (now.Contains(pair)) continue;
                s_Touching.Remove(pair);
                if (pair.Item1 != null && pair.Item2 != null) Pair(pair, "OnTriggerExit");
            }
            // Pairs that were already touching get no message this frame. Unity also sends
            // OnTriggerStay to such pairs on every physics step.
            foreach ((Collider, Collider) pair in now)
            {
                if (s_Touching.Add(pair)) Pair(pair, "OnTriggerEnter");
            }
        }

        private static bool Meet(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        private static void Pair((Collider, Collider) pair, string message)
        {
            pair.Item1.gameObject.SendMessage(message, pair.Item2, SendMessageOptions.DontRequireReceiver);
            if (pair.Item2 != null && pair.Item1 != null) pair.Item2.gameObject.SendMessage(message, pair.Item1, SendMessageOptions.DontRequireReceiver);
        }

        private static IEnumerable<Collider> Candidates(int layerMask)
        {
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
            }
        }

        internal static float MaxAbs(Vector3 v) => Mathf.Max(Mathf.Abs(v.x), Mathf.Max(Mathf.Abs(v.y), Mathf.Abs(v.z)));

        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            float t = len2 == 0f ? 0f : Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2);
            return a + ab * t;
        }

        /// <summary>First entry of the ray into the sphere; a ray starting inside hits at 0.</summary>
        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            Vector3 m = o - c;
            float b = Vector3.Dot(m, d);
            float cc = m.sqrMagnitude - r * r;
            t = 0f;
            // A ray that starts inside or on the sphere hits it at distance 0, so a cast from
            // within a sphere collider reports that collider. Unity's Physics.Raycast does not
            // detect a collider that contains the ray's origin.
            if (cc <= 0f) return true;
            if (b > 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            return true;
        }

        /// <summary>Ray against the capsule round the segment a-b: its cylinder and its two end spheres.</summary>
        internal static bool RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float r, out float t)
        {
            t = float.PositiveInfinity;
            // An origin inside the capsule likewise hits at distance 0. Unity's ray casts leave a
            // collider they start in without reporting a hit.
            if ((ClosestOnSegment(a, b, o) - o).sqrMagnitude <= r * r) { t = 0f; return true; }
            float ts;
            if (RaySphere(o, d, a, r, out ts)) t = Mathf.Min(t, ts);
            if (RaySphere(o, d, b, r, out ts)) t = Mathf.Min(t, ts);
            Vector3 axis = b - a;
            float len = axis.magnitude;
            if (len > 0f)
            {
                Vector3 u = axis / len;
                Vector3 dp = d - u * Vector3.Dot(d, u);
                Vector3 mp = (o - a) - u * Vector3.Dot(o - a, u);
                float qa = dp.sqrMagnitude, qb = 2f * Vector3.Dot(dp, mp), qc = mp.sqrMagnitude - r * r;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 0f && disc >= 0f)
                {
                    float tc = (-qb - Mathf.Sqrt(disc)) / (2f * qa);
                    float along = Vector3.Dot(o + d * tc - a, u);
                    if (tc >= 0f && along >= 0f && along <= len) t = Mathf.Min(t, tc);
                }
            }
            return !float.IsPositiveInfinity(t);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The world box around the collider's shape.</summary>
        public Bounds bounds => WorldBox(LocalBox());

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);

        internal virtual Bounds LocalBox() => new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>The point of the collider nearest to position (position itself when inside).</summary>
        internal virtual Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);

        /// <summary>Where a ray (normalized direction) first meets the collider, and the surface normal there.</summary>
        internal virtual bool RayHit(Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
            => RayBox(transform.localToWorldMatrix.inverse, transform.localToWorldMatrix, LocalBox(), origin, dir, out t, out normal, true);

        /// <summary>Slab test in the box's own space; the world box of a mesh is tested axis-aligned.</summary>
        internal bool RayBox(Matrix4x4 toLocal, Matrix4x4 toWorld, Bounds box, Vector3 origin, Vector3 dir, out float t, out Vector3 normal, bool worldAligned)
        {
            if (worldAligned) { toLocal = Matrix4x4.identity; toWorld = Matrix4x4.identity; box = bounds; }
            Vector3 o = toLocal.MultiplyPoint3x4(origin);
            Vector3 d = toLocal.MultiplyPoint3x4(dir) - toLocal.MultiplyPoint3x4(Vector3.zero);
            Vector3 min = box.min, max = box.max;
            // Because tmin starts at 0, an origin inside the box never raises it on any axis, so
            // axis stays -1 and the hit is at distance 0 with normal -dir. Unity reports no hit
            // for a box the ray starts in.
            float tmin = 0f, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) { t = 0f; normal = Vector3.zero; return false; }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Mathf.Min(tmax, t2);
                if (tmin > tmax) { t = 0f; normal = Vector3.zero; return false; }
            }
            Vector3 n = Vector3.zero;
            if (axis >= 0) n[axis] = sign;
            normal = axis >= 0 ? (toWorld.MultiplyPoint3x4(n) - toWorld.MultiplyPoint3x4(Vector3.zero)).normalized : -dir;
            // Distances in the box's space are not world distances when the object is scaled.
            t = (toWorld.MultiplyPoint3x4(o + d * tmin) - origin).magnitude;
            return true;
        }

        private Bounds WorldBox(Bounds local)
        {
            Vector3 min = local.min, max = local.max;
            Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                world.Encapsulate(transform.TransformPoint(corner));
            }
            return world;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBox() => new Bounds(center, size);

        internal override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            Bounds box = LocalBox();
            Vector3 min = box.min, max = box.max;
            Vector3 clamped = new Vector3(Mathf.Clamp(local.x, min.x, max.x), Mathf.Clamp(local.y, min.y, max.y), Mathf.Clamp(local.z, min.z, max.z));
            return transform.TransformPoint(clamped);
        }

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
            => RayBox(transform.localToWorldMatrix.inverse, transform.localToWorldMatrix, LocalBox(), origin, dir, out t, out normal, false);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Bounds LocalBox() => new Bounds(center, Vector3.one * (radius * 2f));

        private float WorldRadius => radius * Physics.MaxAbs(transform.lossyScale);

        internal override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = transform.TransformPoint(center);
            Vector3 off = position - c;
            float r = WorldRadius;
            return off.sqrMagnitude <= r * r ? position : c + off.normalized * r;
        }

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center);
            bool hit = Physics.RaySphere(origin, dir, c, WorldRadius, out t);
            normal = hit ? (origin + dir * t - c).normalized : Vector3.zero;
            return hit;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>The axis along the height: 0 x, 1 y, 2 z.</summary>
        public int direction { get; set; } = 1;

        internal override Bounds LocalBox()
        {
            float d = radius * 2f, h = Mathf.Max(height, d);
            Vector3 size = direction == 0 ? new Vector3(h, d, d) : direction == 2 ? new Vector3(d, d, h) : new Vector3(d, h, d);
            return new Bounds(center, size);
        }

        internal override Vector3 ClosestPoint(Vector3 position)
            => CapsuleClosest(transform, center, radius, height, direction, position);

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
            => CapsuleRay(transform, center, radius, height, direction, origin, dir, out t, out normal);

        /// <summary>The world segment between the centres of the end spheres, and the world radius.</summary>
        internal static void WorldSegment(Transform tf, Vector3 center, float radius, float height, int direction, out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            Vector3 scale = tf.lossyScale;
            float axisScale = Mathf.Abs(direction == 0 ? scale.x : direction == 2 ? scale.z : scale.y);
            float crossScale = direction == 0 ? Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z))
                : direction == 2 ? Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)) : Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.z));
            r = radius * crossScale;
            Vector3 c = tf.TransformPoint(center);
            Vector3 u = tf.TransformDirection(axis).normalized;
            float half = Mathf.Max(0f, height * axisScale * 0.5f - r);
            a = c - u * half;
            b = c + u * half;
        }

        internal static Vector3 CapsuleClosest(Transform tf, Vector3 center, float radius, float height, int direction, Vector3 position)
        {
            Vector3 a, b;
            float r;
            WorldSegment(tf, center, radius, height, direction, out a, out b, out r);
            Vector3 s = Physics.ClosestOnSegment(a, b, position);
            Vector3 off = position - s;
            return off.sqrMagnitude <= r * r ? position : s + off.normalized * r;
        }

        internal static bool CapsuleRay(Transform tf, Vector3 center, float radius, float height, int direction, Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
        {
            Vector3 a, b;
            float r;
            WorldSegment(tf, center, radius, height, direction, out a, out b, out r);
            bool hit = Physics.RayCapsule(origin, dir, a, b, r, out t);
            Vector3 p = origin + dir * t;
            normal = hit ? (p - Physics.ClosestOnSegment(a, b, p)).normalized : Vector3.zero;
            return hit;
        }
    }

    /// <summary>
    /// With no LocalBox of its own, a MeshCollider gets the zero-size box from Collider. Its world
    /// box is then just its object's position, so overlaps and rays test only that point, while
    /// Unity tests the mesh's shape.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4,
    }

    public class CharacterController : Collider
    {
        private int m_MoveFrame = -1;

        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>
        /// Move reads neither stepOffset nor slopeLimit. In Unity they decide which steps and
        /// slopes the controller can climb.
        /// </summary>
        public float stepOffset { get; set; } = 0.3f;
        public float slopeLimit { get; set; } = 45f;

        /// <summary>The motion of the last frame's Move calls divided by that frame's deltaTime.</summary>
        public Vector3 velocity { get; private set; }

        internal override Bounds LocalBox()
        {
            float d = radius * 2f;
            return new Bounds(center, new Vector3(d, Mathf.Max(height, d), d));
        }

        internal override Vector3 ClosestPoint(Vector3 position)
            => CapsuleCollider.CapsuleClosest(transform, center, radius, height, 1, position);

        internal override bool RayHit(Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
            => CapsuleCollider.CapsuleRay(transform, center, radius, height, 1, origin, dir, out t, out normal);

        /// <summary>Moves the transform by the motion; nothing is in the way, so it touches nothing.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled) return CollisionFlags.None;
            transform.position += motion;
            Vector3 v = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            velocity = m_MoveFrame == Time.frameCount ? velocity + v : v;
            m_MoveFrame = Time.frameCount;
            return CollisionFlags.None;
        }
    }
}
