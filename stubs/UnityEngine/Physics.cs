// Stand-in for the game engine (UnityEngine): box raycasts for taps and a plain 2D physics step.
// Bodies fall by gravity and move by their velocity; a body that sinks into solid ground is put
// back on top of it, and there is no other collision response, only the overlap queries and the
// trigger and collision messages the scripts listen for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box on an active object whose box holds the ray's x and y.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            // The ray's direction is never read. A box counts when the ray's x and y fall inside
            // its scaled, unrotated footprint, and the box with the smallest z offset from the
            // origin wins. Unity instead traces along the direction through each collider's real
            // shape.
            hit = default;
            float best = float.MaxValue;
            foreach (var box in Engine.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()))
            {
                if (!box.enabled) continue;
                Vector3 s = Vector3.Scale(box.transform.lossyScale, box.size);
                Vector3 c = box.transform.position + Vector3.Scale(box.transform.lossyScale, box.center);
                if (Math.Abs(ray.origin.x - c.x) > Math.Abs(s.x) / 2 || Math.Abs(ray.origin.y - c.y) > Math.Abs(s.y) / 2) continue;
                float d = c.z - ray.origin.z;
                if (d >= best || Math.Abs(d) > distance) continue;
                best = d;
                hit = new RaycastHit { collider = box, transform = box.transform, point = new Vector3(ray.origin.x, ray.origin.y, c.z), distance = Math.Abs(d) };
            }
            return hit.collider != null;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        static int ids;
        int id;
        internal int Id => id == 0 ? id = ++ids : id;
        public bool isTrigger;
        internal override Component CloneFor(GameObject owner)
        {
            var c = (Collider2D)base.CloneFor(owner);
            c.id = 0;
            return c;
        }
        internal Vector2 Scale => transform.lossyScale;
        internal Vector2 WorldCenter(Vector2 local) => (Vector2)transform.position + new Vector2(local.x * Scale.x, local.y * Scale.y);
        internal Rigidbody2D Body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 center;
        public Vector2 size = Vector2.one;
        internal Vector2 Min => WorldCenter(center) - Half;
        internal Vector2 Max => WorldCenter(center) + Half;
        Vector2 Half => new Vector2(Math.Abs(size.x * Scale.x) / 2, Math.Abs(size.y * Scale.y) / 2);
    }

    public class CircleCollider2D : Collider2D
    {
        public Vector2 center;
        public float radius = 0.5f;
        internal Vector2 Center => WorldCenter(center);
        internal float Radius => radius * Math.Max(Math.Abs(Scale.x), Math.Abs(Scale.y));
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool fixedAngle;
        public float angularVelocity;
        /// <summary>
        /// Changes velocity at once, as if over a 1/60 s step, whatever dt Step later uses. Unity's
        /// default force mode applies the force over its fixed timestep at the next physics update.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * (1f / 60f) / mass;
        /// <summary>
        /// angularVelocity is only stored: Step never turns a body and never reads fixedAngle.
        /// Unity rotates bodies by angularVelocity and divides torque by inertia, not mass.
        /// </summary>
        public void AddTorque(float torque) => angularVelocity += torque * (1f / 60f) / mass;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static IEnumerable<Collider2D> Colliders(int layerMask) =>
            Engine.Scene.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled && !c.destroyed);

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1) =>
            Colliders(layerMask).FirstOrDefault(c => Overlaps(c, point, radius));

        /// <summary>
        /// With the default layerMask of -1, every layer is searched. Unity's default leaves out
        /// the Ignore Raycast layer.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            var best = default(RaycastHit2D);
            best.distance = float.MaxValue;
            Vector2 dir = direction / direction.magnitude;
            foreach (var c in Colliders(layerMask))
            {
                if (!Cast(c, origin, dir, out float t, out Vector2 normal) || t > distance || t >= best.distance) continue;
                best = new RaycastHit2D { collider = c, transform = c.transform, point = origin + dir * t, normal = normal, distance = t };
            }
            return best.collider != null ? best : default;
        }

        static bool Overlaps(Collider2D c, Vector2 p, float r)
        {
            if (c is CircleCollider2D cc) return (cc.Center - p).magnitude <= cc.Radius + r;
            var b = (BoxCollider2D)c;
            Vector2 min = b.Min, max = b.Max;
            var nearest = new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
            return (nearest - p).magnitude <= r;
        }

        static bool Overlaps(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca) return Overlaps(b, ca.Center, ca.Radius);
            if (b is CircleCollider2D cb) return Overlaps(a, cb.Center, cb.Radius);
            var x = (BoxCollider2D)a; var y = (BoxCollider2D)b;
            return x.Min.x < y.Max.x && x.Max.x > y.Min.x && x.Min.y < y.Max.y && x.Max.y > y.Min.y;
        }

        static bool Cast(Collider2D c, Vector2 o, Vector2 d, out float t, out Vector2 normal)
        {
            t = 0; normal = -d;
            if (c is CircleCollider2D cc)
            {
                Vector2 m = o - cc.Center;
                float b = m.x * d.x + m.y * d.y, k = m.x * m.x + m.y * m.y - cc.Radius * cc.Radius;
                if (k <= 0) return true;
                float disc = b * b - k;
                if (b > 0 || disc < 0) return false;
                t = -b - (float)Math.Sqrt(disc);
                Vector2 n = o + d * t - cc.Center;
                normal = n / n.magnitude;
                return true;
            }
            var box = (BoxCollider2D)c;
            Vector2 min = box.Min, max = box.Max;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector2 enter = -d;
            for (int axis = 0; axis < 2; axis++)
            {
                float oo = axis == 0 ? o.x : o.y, dd = axis == 0 ? d.x : d.y, lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(dd) < 1e-9f) { if (oo < lo || oo > hi) return false; continue; }
                float t1 = (lo - oo) / dd, t2 = (hi - oo) / dd;
                float sign = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); sign = 1; }
                if (t1 > tmin) { tmin = t1; enter = axis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign); }
                tmax = Math.Min(tmax, t2);
            }
            if (tmax < Math.Max(tmin, 0)) return false;
            if (tmin <= 0) return true;
            t = tmin; normal = enter;
            return true;
        }

        static float Bottom(Collider2D c) => c is BoxCollider2D b ? b.Min.y : ((CircleCollider2D)c).Center.y - ((CircleCollider2D)c).Radius;
        static float Top(Collider2D c) => c is BoxCollider2D b ? b.Max.y : ((CircleCollider2D)c).Center.y + ((CircleCollider2D)c).Radius;

        /// <summary>Puts a body whose solid collider sank into solid ground with no body back on top of
        /// it, when it came from above or the step up is lower than half that collider; returns the
        /// pairs it rests on.</summary>
        static IEnumerable<(Collider2D, Collider2D)> Land(Rigidbody2D rb, float fromY, List<Collider2D> all, Dictionary<Collider2D, Rigidbody2D> bodies, List<Collider2D> ground)
        {
            var own = all.Where(c => bodies[c] == rb && !c.isTrigger).ToList();
            var resting = new List<(Collider2D, Collider2D)>();
            for (int pass = 0; pass < 8; pass++)
            {
                float lift = 0, dy = rb.transform.position.y - fromY;
                foreach (var a in own)
                    foreach (var g in ground.Where(g => Overlaps(a, g)))
                    {
                        float step = Top(g) - Bottom(a);
                        if (Bottom(a) - dy < Top(g) - 1e-4f && step >= (Top(a) - Bottom(a)) / 2) continue;
                        resting.Add((a, g));
                        lift = Math.Max(lift, step);
                    }
                if (lift <= 0) break;
                rb.transform.position += new Vector3(0, lift, 0);
                if (rb.velocity.y < 0) rb.velocity = new Vector2(rb.velocity.x, 0);
            }
            return resting;
        }

        /// <summary>Adds gravity to each body and moves it, lands it on ground, then reports the pairs
        /// that start to overlap.</summary>
        internal static void Step(float dt)
        {
            var moved = Engine.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody2D>())
                .Select(rb => (rb, fromY: rb.transform.position.y)).ToList();
            foreach (var (rb, _) in moved)
            {
                rb.velocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
            }
            var all = Colliders(-1).ToList();
            var bodies = all.ToDictionary<Collider2D, Collider2D, Rigidbody2D>(c => c, c => c.Body, ReferenceEqualityComparer.Instance);
            var now = new HashSet<(int, int)>();
            var starts = new List<(Collider2D, Collider2D)>();
            void Contact(Collider2D a, Collider2D b)
            {
                var key = (Math.Min(a.Id, b.Id), Math.Max(a.Id, b.Id));
                if (now.Add(key) && !touching.Contains(key)) starts.Add((a, b));
            }
            var ground = all.Where(c => bodies[c] == null && !c.isTrigger).ToList();
            foreach (var (rb, fromY) in moved)
                foreach (var (a, b) in Land(rb, fromY, all, bodies, ground)) Contact(a, b);
            foreach (var a in all)
            {
                var body = bodies[a];
                if (body == null) continue;
                foreach (var b in all)
                {
                    if (a == b || bodies[b] == body || (bodies[b] != null && b.Id < a.Id)) continue;
                    if (Overlaps(a, b)) Contact(a, b);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
            // Only the Enter messages are sent, once when a pair starts to overlap. Unity also
            // sends the Stay and Exit messages for both collisions and triggers.
            foreach (var (a, b) in starts)
            {
                if (!a.enabled || !b.enabled || a.destroyed || b.destroyed) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Engine.Message(a.gameObject, "OnTriggerEnter2D", b);
                    Engine.Message(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Engine.Message(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b });
                    Engine.Message(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a });
                }
            }
        }
    }
}
