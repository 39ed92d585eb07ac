// Stand-in for the game engine's API (UnityEngine): plain 2D physics, one step a frame over scaled time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    /// <summary>
    /// Unlike Unity's Rigidbody2D, this stub has no mass, drag, body type or rotation: each step
    /// adds gravity to the velocity and moves the position by it, and nothing turns the body.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool simulated = true;

        /// <summary>Impulse adds the force to the velocity; Force adds it over 0.02 s (a mass of 1).</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += force * (mode == ForceMode2D.Impulse ? 1f : 0.02f);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Clear()
        {
            bodies.Clear();
            colliders.Clear();
            touching.Clear();
            gravity = new Vector2(0, -9.81f);
        }

        static bool Live(Component c) => !c.destroyed && c.gameObject.activeInHierarchy;

        static Rigidbody2D Body(Collider2D c)
        {
            var body = c.gameObject.GetComponent<Rigidbody2D>();
            return body != null && body.simulated ? body : null;
        }

        /// <summary>Moves the bodies, then sends the messages of the pairs that began to overlap.</summary>
        internal static void Step(float dt)
        {
            if (dt <= 0) return;
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            foreach (var b in bodies.Where(b => Live(b) && b.simulated).ToList())
            {
                b.velocity += gravity * b.gravityScale * dt;
                b.transform.position += (Vector3)(b.velocity * dt);
            }
            var live = colliders.Where(c => Live(c) && c.enabled).Select(c => (collider: c, body: Body(c)))
                .Where(p => p.body != null || p.collider.gameObject.GetComponent<Rigidbody2D>() == null).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var (a, ba) = live[i];
                    var (c, bc) = live[j];
                    if (a.gameObject == c.gameObject || (ba == null && bc == null) || !Live(a) || !Live(c)) continue;
                    if (!Overlap(a, c, out Vector2 normal, out float depth, out Vector2 point)) continue;
                    now.Add((a, c));
                    bool begun = !touching.Contains((a, c));
                    if (a.isTrigger || c.isTrigger)
                    {
                        if (begun)
                        {
                            Send(a.gameObject, "OnTriggerEnter2D", c);
                            Send(c.gameObject, "OnTriggerEnter2D", a);
                        }
                    }
                    else if (ba == null || bc == null)
                    {
                        // Only a simulated body meeting a collider without one is pushed out and
                        // bounced; two simulated bodies pass through each other here, whereas
                        // Unity resolves that contact too.
                        if (ba != null) PushOut(ba, normal, depth);
                        else PushOut(bc, -normal, depth);
                        if (begun)
                        {
                            Send(a.gameObject, "OnCollisionEnter2D", Hit(c, point));
                            Send(c.gameObject, "OnCollisionEnter2D", Hit(a, point));
                        }
                    }
                }
            // Only enter messages exist in this stub: Unity also sends OnCollisionStay2D,
            // OnCollisionExit2D, OnTriggerStay2D and OnTriggerExit2D, which are never called here.
            touching = now;
        }

        static Collision2D Hit(Collider2D other, Vector2 point) => new Collision2D
        {
            gameObject = other.gameObject,
            contacts = new[] { new ContactPoint2D { point = point } },
        };

        /// <summary>To every behaviour on the object, disabled ones too.</summary>
        static void Send(GameObject go, string message, object arg)
        {
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
                if (!mb.destroyed && mb.awoken) Engine.Call(mb, message, arg);
        }

        static void PushOut(Rigidbody2D body, Vector2 normal, float depth)
        {
            body.transform.position += (Vector3)(normal * depth);
            float into = Vector2.Dot(body.velocity, normal);
            if (into < 0) body.velocity -= 2 * into * normal;
        }

        static Vector2 Scale(Collider2D c) => new Vector2(Mathf.Abs(c.transform.localScale.x), Mathf.Abs(c.transform.localScale.y));

        /// <summary>The normal points from b toward a; the point lies on b's surface.</summary>
        static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth, out Vector2 point)
        {
            // Every shape is centred on its transform's position, and boxes stay axis-aligned,
            // unlike Unity's colliders, which apply their offset and the object's rotation.
            Vector2 ca = a.transform.position, cb = b.transform.position;
            if (a is CircleCollider2D circleA && b is CircleCollider2D circleB)
            {
                float ra = circleA.radius * System.Math.Max(Scale(a).x, Scale(a).y), rb = circleB.radius * System.Math.Max(Scale(b).x, Scale(b).y);
                Vector2 d = ca - cb;
                float dist = d.magnitude;
                normal = dist > 1e-5f ? d / dist : Vector2.up;
                depth = ra + rb - dist;
                point = cb + normal * rb;
                return depth > 0;
            }
            if (a is BoxCollider2D && b is CircleCollider2D)
            {
                bool hit = Overlap(b, a, out normal, out depth, out point);
                point -= normal * depth;
                normal = -normal;
                return hit;
            }
            Vector2 half = ((BoxCollider2D)b).size * 0.5f;
            half = new Vector2(half.x * Scale(b).x, half.y * Scale(b).y);
            if (a is CircleCollider2D circle)
            {
                float r = circle.radius * System.Math.Max(Scale(a).x, Scale(a).y);
                var closest = new Vector2(System.Math.Clamp(ca.x, cb.x - half.x, cb.x + half.x), System.Math.Clamp(ca.y, cb.y - half.y, cb.y + half.y));
                Vector2 d = ca - closest;
                float dist = d.magnitude;
                if (dist > 1e-5f)
                {
                    normal = d / dist;
                    depth = r - dist;
                    point = closest;
                    return depth > 0;
                }
                return Inside(ca - cb, half, r, out normal, out depth, out point, cb);
            }
            Vector2 halfA = ((BoxCollider2D)a).size * 0.5f;
            halfA = new Vector2(halfA.x * Scale(a).x, halfA.y * Scale(a).y);
            float ox = halfA.x + half.x - Mathf.Abs(ca.x - cb.x), oy = halfA.y + half.y - Mathf.Abs(ca.y - cb.y);
            if (ox < oy) { normal = new Vector2(ca.x >= cb.x ? 1 : -1, 0); depth = ox; }
            else { normal = new Vector2(0, ca.y >= cb.y ? 1 : -1); depth = oy; }
            point = ca - new Vector2(normal.x * halfA.x, normal.y * halfA.y);
            return ox > 0 && oy > 0;
        }

        /// <summary>A centre inside the box leaves by its nearest face.</summary>
        static bool Inside(Vector2 rel, Vector2 half, float r, out Vector2 normal, out float depth, out Vector2 point, Vector2 cb)
        {
            float right = half.x - rel.x, left = half.x + rel.x, top = half.y - rel.y, bottom = half.y + rel.y;
            float min = new[] { right, left, top, bottom }.Min();
            normal = min == top ? Vector2.up : min == bottom ? -Vector2.up : min == right ? Vector2.right : -Vector2.right;
            depth = min + r;
            point = cb + rel + normal * min;
            return true;
        }
    }
}
