// Stand-in for Unity's 2D physics, plain: bodies move by their velocity, fall under gravity onto the
// top of solid colliders that have no body (the ground) and stop against their sides (walls), and
// trigger messages go to the scripts of both objects while their boxes overlap, and an exit when
// they part or one is switched off.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        public float gravityScale = 1;
        public float mass = 1;
        Vector2 force;

        /// <summary>The z angle in degrees.</summary>
        public float rotation { get => transform.angle; set => transform.angle = value; }

        /// <summary>Applied over the next fixed step, as force / mass times the step.</summary>
        public void AddForce(Vector2 f) => force += f;

        internal void Move(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) { force = Vector2.zero; return; }
            velocity += force / mass * dt;
            velocity.y += Physics2D.gravity * gravityScale * dt;
            force = Vector2.zero;
            transform.position = transform.position + (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        public bool isTrigger;

        internal virtual Vector2 boxSize => Vector2.zero;

        /// <summary>The nearest body at or above this collider's object.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal Vector2 center => transform.TransformPoint(offset);
        internal Vector2 half
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(System.Math.Abs(boxSize.x * s.x) / 2, System.Math.Abs(boxSize.y * s.y) / 2);
            }
        }

        internal bool Overlaps(Collider2D other)
        {
            Vector2 a = center, b = other.center, ha = half, hb = other.half;
            return System.Math.Abs(a.x - b.x) <= ha.x + hb.x && System.Math.Abs(a.y - b.y) <= ha.y + hb.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 boxSize => size;
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 boxSize => size;
    }

    public static class Physics2D
    {
        internal const float gravity = -9.81f;
        internal static readonly List<(Collider2D, Collider2D)> touching = new List<(Collider2D, Collider2D)>();

        /// <summary>The first enabled, active collider on the mask's layers whose box meets the circle.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (Collider2D c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 d = c.center - point, h = c.half;
                float dx = System.Math.Max(System.Math.Abs(d.x) - h.x, 0), dy = System.Math.Max(System.Math.Abs(d.y) - h.y, 0);
                if (dx * dx + dy * dy <= radius * radius) return c;
            }
            return null;
        }

        static List<Collider2D> Active() => PlayerLoop.colliders.Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToList();

        internal static void Step(float dt)
        {
            List<Collider2D> all = Active();
            var owner = all.ToDictionary(c => c, c => c.attachedRigidbody);
            List<Collider2D> ground = all.Where(c => !c.isTrigger && owner[c] == null).ToList();
            foreach (Rigidbody2D body in PlayerLoop.bodies.Where(b => !b.destroyed && b.gameObject.activeInHierarchy).ToList())
            {
                body.Move(dt);
                if (body.bodyType != RigidbodyType2D.Dynamic) continue;
                foreach (Collider2D c in all.Where(c => owner[c] == body))
                    foreach (Collider2D g in ground)
                    {
                        float top = g.center.y + g.half.y, bottom = c.center.y - c.half.y;
                        bool above = c.center.y >= top;
                        if (above && bottom < top && System.Math.Abs(c.center.x - g.center.x) <= c.half.x + g.half.x)
                        {
                            body.transform.position = body.transform.position + new Vector3(0, top - bottom, 0);
                            if (body.velocity.y < 0) body.velocity.y = 0;
                        }
                        else if (!c.isTrigger && c.Overlaps(g))
                        {
                            // Against a side, as at a wall: back out that side when it is the shallower way out.
                            float side = c.center.x < g.center.x ? -1 : 1;
                            float depth = c.half.x + g.half.x - System.Math.Abs(c.center.x - g.center.x);
                            if (depth >= top - bottom) continue;
                            body.transform.position = body.transform.position + new Vector3(side * depth, 0, 0);
                            if (body.velocity.x * side < 0) body.velocity.x = 0;
                        }
                    }
            }
            var now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (owner[a] == null && owner[b] == null) continue;
                    if (owner[a] == owner[b]) continue;
                    if (a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var pair in now.ToList())
                Send(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
                Send(pair, "OnTriggerExit2D");
            touching.Clear();
            touching.AddRange(now);
        }

        /// <summary>An exit reaches both sides, also one whose collider or object was just switched off, as Unity's does.</summary>
        static void Send((Collider2D a, Collider2D b) pair, string message)
        {
            bool exit = message == "OnTriggerExit2D";
            if (pair.a && (exit || pair.a.gameObject.activeInHierarchy) && pair.b) pair.a.gameObject.SendMessage(message, pair.b);
            if (pair.b && (exit || pair.b.gameObject.activeInHierarchy) && pair.a) pair.b.gameObject.SendMessage(message, pair.a);
        }
    }
}
