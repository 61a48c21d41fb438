// Stand-in for Unity's physics (Physics, Collider, CapsuleCollider, MeshCollider, Rigidbody, RaycastHit).
// Nothing is simulated. Every collider is a box around its transform: a unit box turned and scaled
// with it, as the code gives colliders no shape of their own. The battlefield floor, the object named
// "Pole", is an endless flat plane at its height; its fence, "Zabor", is four walls fenceHeight high
// around it at the field's half size (the shadow camera's size, which the code fits to the field), met
// from inside. Casts report the nearest enabled collider along the way; at each fixed step, pairs with
// a trigger that start or stop overlapping get OnTriggerEnter/Exit.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { Collide }
    public enum CollisionDetectionMode { ContinuousSpeculative }
    public enum RigidbodyInterpolation { Interpolate }

    public class Collider : Component
    {
        internal static readonly List<Collider> made = new List<Collider>();     // every one made or copied
        internal Collider() { made.Add(this); }
        internal override void Copied() { made.Add(this); }

        public bool enabled = true;
        // The code never sets it: the scene's triggers are art that is not here, so the player or a
        // test marks them.
        public bool isTrigger;
    }

    public class CapsuleCollider : Collider { }

    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
    }

    // It keeps what the code sets; with nothing simulated, a body is at rest at once.
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public bool IsSleeping() { return true; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics
    {
        // Layer masks are not honoured: the code sets no layer on any object. Triggers are hit too,
        // as the code asks where it says (QueryTriggerInteraction.Collide).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(ray.origin, ray.direction, new Sweep(), out hitInfo, maxDistance);
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            return Cast(ray.origin, ray.direction, new Sweep(), out hitInfo, maxDistance);
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(origin, direction, new Sweep(), out hitInfo, maxDistance);
        }
        public static bool Linecast(Vector3 start, Vector3 end)
        {
            RaycastHit h;
            return Cast(start, end - start, new Sweep(), out h, (end - start).magnitude);
        }
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            Sweep s = new Sweep { r = radius, a = (point2 - point1) / 2 };
            return Cast((point1 + point2) / 2, direction, s, out hitInfo, maxDistance);
        }
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo, Quaternion orientation, float maxDistance)
        {
            Sweep s = new Sweep { a = orientation * new Vector3(halfExtents.x, 0, 0), b = orientation * new Vector3(0, halfExtents.y, 0), c = orientation * new Vector3(0, 0, halfExtents.z) };
            return Cast(center, direction, s, out hitInfo, maxDistance);
        }

        // The moving shape, by its reach from its centre along an axis: a ray has none, a sphere r,
        // a capsule r plus half its segment a, a box its half axes a, b, c.
        struct Sweep
        {
            public float r;
            public Vector3 a, b, c;
            public float Reach(Vector3 n) { return r + Math.Abs(Vector3.Dot(a, n)) + Math.Abs(Vector3.Dot(b, n)) + Math.Abs(Vector3.Dot(c, n)); }
        }

        // The shape of a collider: the floor plane, the fence, or a box with centre, unit axes and half sizes.
        struct Box
        {
            public bool floor;
            public float fence;     // the fence's half size
            public Vector3 c;
            public Vector3[] ax;
            public float[] h;
        }

        static Box ShapeOf(Collider col)
        {
            Transform t = col.transform;
            Box b = new Box { c = t.position };
            if (col.gameObject.name == "Pole") { b.floor = true; return b; }
            if (col.gameObject.name == "Zabor")
            {
                GameObject shadow = GameObject.all.Find(g => g.name == "CamShadow");
                b.fence = shadow == null ? 0 : shadow.GetComponent<Camera>().orthographicSize;
                return b;
            }
            Vector3 s = t.lossyScale;
            b.ax = new[] { t.right.normalized, t.up.normalized, t.forward.normalized };
            b.h = new[] { Math.Abs(s.x) / 2, Math.Abs(s.y) / 2, Math.Abs(s.z) / 2 };
            return b;
        }

        static bool Cast(Vector3 o, Vector3 dir, Sweep s, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit();
            if (dir.magnitude == 0) return false;
            Vector3 d = dir / dir.magnitude;
            float best = maxDistance;
            foreach (Collider col in Colliders())
            {
                Box b = ShapeOf(col);
                float t = float.NaN;
                Vector3 n = new Vector3();
                if (b.floor)
                {
                    // The floor is met from above, by the shape's lowest point.
                    n = Vector3.up;
                    float gap = o.y - s.Reach(n) - b.c.y;
                    if (d.y < 0 && gap >= 0) t = gap / -d.y;
                }
                else if (b.fence > 0)
                {
                    // From inside, the wall it runs toward, below the fence's top.
                    float tw = float.PositiveInfinity;
                    Vector3[] ax = { Vector3.right, new Vector3(0, 0, 1) };
                    foreach (Vector3 a in ax)
                    {
                        float e = b.fence - s.Reach(a), p = Vector3.Dot(a, o - b.c), v = Vector3.Dot(a, d);
                        if (Math.Abs(p) > e + 1e-3f) { tw = float.NaN; break; }     // on the wall counts as inside
                        if (Math.Abs(v) < 1e-9f) continue;
                        float ta = ((v > 0 ? e : -e) - p) / v;
                        if (ta < tw) { tw = ta; n = v > 0 ? -a : a; }
                    }
                    if (tw >= 0 && (o + tw * d).y - b.c.y <= fenceHeight) t = tw;
                }
                else
                {
                    // Slabs of the box grown by the shape's reach; a shape that starts inside misses it.
                    float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
                    for (int i = 0; i < 3 && t0 <= t1; i++)
                    {
                        float e = b.h[i] + s.Reach(b.ax[i]), p = Vector3.Dot(b.ax[i], b.c - o), v = Vector3.Dot(b.ax[i], d);
                        if (Math.Abs(v) < 1e-9f) { if (Math.Abs(p) > e) t0 = float.PositiveInfinity; continue; }
                        float ta = (p - e) / v, tb = (p + e) / v;
                        if (Math.Min(ta, tb) > t0) { t0 = Math.Min(ta, tb); n = v > 0 ? -b.ax[i] : b.ax[i]; }
                        t1 = Math.Min(t1, Math.Max(ta, tb));
                    }
                    if (t0 <= t1 && t0 >= 0) t = t0;
                }
                if (t >= 0 && t <= best)
                {
                    best = t;
                    // The contact point is on the collider's face, under the shape's centre.
                    Vector3 p = o + t * d - s.Reach(n) * n;
                    hit = new RaycastHit { point = p, normal = n, distance = t, collider = col };
                }
            }
            return hit.collider != null;
        }

        const float fenceHeight = 2f;

        // Every live collider: enabled, on an active object.
        static List<Collider> Colliders()
        {
            Collider.made.RemoveAll(c => c.destroyed);
            return Collider.made.FindAll(c => c.enabled && c.gameObject.activeInHierarchy);
        }

        // Trigger checks, run after each fixed step.
        static List<(Collider a, Collider b)> touching = new List<(Collider, Collider)>();

        static void Step()
        {
            // The floor and fence get a collider if they have none.
            foreach (GameObject g in GameObject.all)
                if ((g.name == "Pole" || g.name == "Zabor") && g.activeInHierarchy && g.GetComponent<Collider>() == null) g.AddComponent<MeshCollider>();
            List<Collider> cs = Colliders();
            if (!cs.Exists(c => c.isTrigger)) { touching.Clear(); return; }
            List<Box> shapes = new List<Box>();
            foreach (Collider c in cs) shapes.Add(ShapeOf(c));
            List<(Collider a, Collider b)> now = new List<(Collider, Collider)>();
            for (int i = 0; i < cs.Count; i++)
            {
                if (!cs[i].isTrigger) continue;
                for (int j = 0; j < cs.Count; j++)
                    if (j != i && !(cs[j].isTrigger && j < i) && cs[j].gameObject != cs[i].gameObject && Overlap(shapes[i], shapes[j])) now.Add((cs[i], cs[j]));
            }
            List<(Collider a, Collider b)> was = touching;
            touching = now;
            foreach (var p in now) if (!Has(was, p)) { Send(p.a, p.b, "OnTriggerEnter"); Send(p.b, p.a, "OnTriggerEnter"); }
            // A pair that ends because a collider was disabled, deactivated or destroyed ends silently.
            foreach (var p in was)
                if (!Has(now, p) && cs.Contains(p.a) && cs.Contains(p.b)) { Send(p.a, p.b, "OnTriggerExit"); Send(p.b, p.a, "OnTriggerExit"); }
        }

        static bool Has(List<(Collider a, Collider b)> l, (Collider a, Collider b) p)
        {
            foreach (var x in l) if (ReferenceEquals(x.a, p.a) && ReferenceEquals(x.b, p.b)) return true;
            return false;
        }

        // Calls method(other) on each component of the collider's object that has it; as in Unity, an
        // exception is logged (EngineLoop.Errors) and the step goes on.
        static void Send(Collider to, Collider other, string method)
        {
            if (to == null) return;
            foreach (Component c in to.gameObject.components.ToArray())
            {
                try { EngineLoop.Call(c, method, other); }
                catch (Exception e) { EngineLoop.Errors.Add(e); }
            }
        }

        // Separating axes for two boxes; a box meets the floor when it spans its height.
        static bool Overlap(Box a, Box b)
        {
            if (a.fence > 0 || b.fence > 0) return false;
            if (a.floor || b.floor)
            {
                if (a.floor && b.floor) return false;
                Box x = a.floor ? b : a;
                float y = a.floor ? a.c.y : b.c.y;
                return Math.Abs(x.c.y - y) <= Reach(x, Vector3.up);
            }
            Vector3 d = b.c - a.c;
            List<Vector3> axes = new List<Vector3>(a.ax);
            axes.AddRange(b.ax);
            foreach (Vector3 u in a.ax) foreach (Vector3 v in b.ax) axes.Add(Vector3.Cross(u, v));
            foreach (Vector3 l in axes)
                if (Vector3.Dot(l, l) > 1e-10f && Math.Abs(Vector3.Dot(d, l)) > Reach(a, l) + Reach(b, l)) return false;
            return true;
        }

        static float Reach(Box b, Vector3 l)
        {
            float r = 0;
            for (int i = 0; i < 3; i++) r += b.h[i] * Math.Abs(Vector3.Dot(b.ax[i], l));
            return r;
        }

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.onFixedStep += Step;
            EngineLoop.onReset += () => { touching.Clear(); Collider.made.Clear(); };
        }
    }
}
