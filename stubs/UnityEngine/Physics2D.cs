// Stand-in for the Unity engine: a plain 2D physics step. Simulated bodies fall under gravity and
// move by their velocity; colliders report OnCollisionEnter2D / OnTriggerEnter2D when their bounds
// start to overlap. There is no collision response.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
        public float gravityScale = 1, mass = 1;

        /// <summary>A force acts for one physics step of 0.02 s.</summary>
        public void AddForce(Vector2 force) => velocity = new Vector2(velocity.x + force.x * 0.02f / mass, velocity.y + force.y * 0.02f / mass);
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        internal virtual Vector2[] LocalPoints() => new Vector2[0];

        internal Rect WorldBounds()
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (Vector2 local in LocalPoints())
            {
                Vector3 p = transform.TransformPoint(local);
                minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
                minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
            }
            return new Rect(minX, minY, maxX - minX, maxY - minY);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        internal override Vector2[] LocalPoints() => new[]
        {
            new Vector2(offset.x - size.x / 2, offset.y - size.y / 2), new Vector2(offset.x + size.x / 2, offset.y - size.y / 2),
            new Vector2(offset.x - size.x / 2, offset.y + size.y / 2), new Vector2(offset.x + size.x / 2, offset.y + size.y / 2),
        };
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public int pointCount => points.Length;
        internal override Vector2[] LocalPoints() => points;
    }

    public class AreaEffector2D : Behaviour
    {
        public float forceMagnitude;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Transform transform;
        public Rigidbody2D rigidbody;
        public ContactPoint2D[] contacts;

        public int GetContacts(ContactPoint2D[] results)
        {
            int count = System.Math.Min(results.Length, contacts.Length);
            System.Array.Copy(contacts, results, count);
            return count;
        }
    }

    internal static class Physics2D
    {
        static readonly Vector2 gravity = new Vector2(0, -9.81f);
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Step(float deltaTime)
        {
            var colliders = new List<Collider2D>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components)
                {
                    if (c is Rigidbody2D body && body.simulated)
                    {
                        body.velocity = new Vector2(body.velocity.x + gravity.x * body.gravityScale * deltaTime, body.velocity.y + gravity.y * body.gravityScale * deltaTime);
                        body.transform.position += (Vector3)body.velocity * deltaTime;
                    }
                    if (c is Collider2D col && col.enabled && (col.attachedRigidbody == null || col.attachedRigidbody.simulated)) colliders.Add(col);
                }
            }
            var now = new HashSet<(Collider2D, Collider2D)>();
            Rect[] bounds = colliders.ConvertAll(c => c.WorldBounds()).ToArray();
            Rigidbody2D[] bodies = colliders.ConvertAll(c => c.attachedRigidbody).ToArray();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = bodies[i], bodyB = bodies[j];
                    if ((bodyA == null && bodyB == null) || bodyA == bodyB) continue;
                    Rect ra = bounds[i], rb = bounds[j];
                    float minX = Mathf.Max(ra.x, rb.x), maxX = Mathf.Min(ra.x + ra.width, rb.x + rb.width);
                    float minY = Mathf.Max(ra.y, rb.y), maxY = Mathf.Min(ra.y + ra.height, rb.y + rb.height);
                    if (minX > maxX || minY > maxY) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Tell(a, "OnTriggerEnter2D", b);
                        Tell(b, "OnTriggerEnter2D", a);
                        continue;
                    }
                    var contact = new[] { new ContactPoint2D { point = new Vector2((minX + maxX) / 2, (minY + maxY) / 2) } };
                    Tell(a, "OnCollisionEnter2D", new Collision2D { transform = b.transform, rigidbody = bodyB, contacts = contact });
                    Tell(b, "OnCollisionEnter2D", new Collision2D { transform = a.transform, rigidbody = bodyA, contacts = contact });
                }
            touching = now;
        }

        static void Tell(Collider2D col, string message, object argument)
        {
            // Only enabled MonoBehaviours are called here, unlike Unity, which also sends
            // collision and trigger messages to disabled MonoBehaviours.
            foreach (var c in col.gameObject.components.ToArray())
                if (c is MonoBehaviour b && b.enabled && c.gameObject.activeInHierarchy) Engine.Send(b, message, argument);
        }
    }
}
