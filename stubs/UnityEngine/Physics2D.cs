// Stand-in for the Unity engine's 2D physics, lite: bodies with velocity, forces, drag and gravity;
// unrotated box colliders; OnCollisionEnter2D / OnTriggerEnter2D sent once per contact; a falling
// body that lands with its centre over a collider rests on top of it and moves with it from then on;
// one whose centre is not over it slides off: it falls on and touches nothing more but triggers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float drag;
        public float gravityScale = 1f;
        public float mass = 1f;
        public bool simulated = true;
        [System.NonSerialized] internal Transform m_restingOn;
        [System.NonSerialized] internal Vector3 m_restingAt;
        [System.NonSerialized] internal bool m_slidOff;

        public void AddForce(Vector2 a_force)
        {
            velocity += a_force / mass * Time.fixedDeltaTime;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal Rect Bounds
        {
            get
            {
                // The box ignores the transform's scale and rotation. Unity scales a
                // BoxCollider2D's size and offset by the object's scale and rotates it with the
                // object.
                Vector3 t_centre = transform.position + (Vector3)offset;
                return new Rect(t_centre.x - size.x / 2f, t_centre.y - size.y / 2f, size.x, size.y);
            }
        }
    }

    public class Collision2D
    {
        public Collision2D(Collider2D a_collider)
        {
            collider = a_collider;
        }

        public Collider2D collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> s_contacts = new HashSet<(BoxCollider2D, BoxCollider2D)>();

        internal static void Reset()
        {
            s_contacts.Clear();
        }

        static bool Falling(Rigidbody2D a_body)
        {
            return a_body != null && a_body.simulated && a_body.gravityScale > 0f && a_body.m_restingOn == null;
        }

        internal static void Step(float a_deltaTime)
        {
            foreach (Rigidbody2D t_body in Engine.FindAll<Rigidbody2D>())
            {
                if (!t_body.simulated)
                {
                    continue;
                }
                if (t_body.m_restingOn != null)
                {
                    Vector3 t_support = t_body.m_restingOn.position;
                    t_body.transform.position += t_support - t_body.m_restingAt;
                    t_body.m_restingAt = t_support;
                    t_body.velocity = Vector2.zero;
                    continue;
                }
                t_body.velocity += gravity * t_body.gravityScale * a_deltaTime;
                t_body.velocity *= 1f / (1f + t_body.drag * a_deltaTime);
                t_body.transform.position += (Vector3)(t_body.velocity * a_deltaTime);
            }

            var t_colliders = new List<BoxCollider2D>();
            foreach (BoxCollider2D t_collider in Engine.FindAll<BoxCollider2D>())
            {
                if (t_collider.enabled)
                {
                    t_colliders.Add(t_collider);
                }
            }
            var t_touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int t_i = 0; t_i < t_colliders.Count; t_i++)
            {
                for (int t_j = t_i + 1; t_j < t_colliders.Count; t_j++)
                {
                    BoxCollider2D t_a = t_colliders[t_i];
                    BoxCollider2D t_b = t_colliders[t_j];
                    Rigidbody2D t_bodyA = t_a.attachedRigidbody;
                    Rigidbody2D t_bodyB = t_b.attachedRigidbody;
                    if ((t_bodyA == null && t_bodyB == null) || (t_bodyA != null && t_bodyA == t_bodyB) || !Overlap(t_a.Bounds, t_b.Bounds))
                    {
                        continue;
                    }
                    if (!t_a.isTrigger && !t_b.isTrigger && (SlidOff(t_bodyA) || SlidOff(t_bodyB)))
                    {
                        continue;
                    }
                    var t_pair = (t_a, t_b);
                    t_touching.Add(t_pair);
                    if (!s_contacts.Add(t_pair))
                    {
                        continue;
                    }
                    if (t_a.isTrigger || t_b.isTrigger)
                    {
                        t_a.SendMessage("OnTriggerEnter2D", t_b);
                        t_b.SendMessage("OnTriggerEnter2D", t_a);
                        continue;
                    }
                    if (Falling(t_bodyA) && !Falling(t_bodyB))
                    {
                        Land(t_bodyA, t_a, t_b);
                    }
                    else if (Falling(t_bodyB) && !Falling(t_bodyA))
                    {
                        Land(t_bodyB, t_b, t_a);
                    }
                    t_a.SendMessage("OnCollisionEnter2D", new Collision2D(t_b));
                    t_b.SendMessage("OnCollisionEnter2D", new Collision2D(t_a));
                }
            }
            // Pairs that stopped touching are dropped so that a later overlap enters again. No
            // Exit or Stay messages are sent, unlike Unity's OnCollisionExit2D, OnTriggerExit2D
            // and Stay calls.
            s_contacts.IntersectWith(t_touching);
        }

        static bool SlidOff(Rigidbody2D a_body)
        {
            return a_body != null && a_body.m_slidOff;
        }

        static bool Overlap(Rect a_a, Rect a_b)
        {
            return a_a.x < a_b.x + a_b.width && a_b.x < a_a.x + a_a.width && a_a.y < a_b.y + a_b.height && a_b.y < a_a.y + a_a.height;
        }

        /// <summary>
        /// Puts the falling body on top of what it hit, and it follows that object from now on; when
        /// its centre is not over what it hit, it slides off and falls on.
        /// </summary>
        static void Land(Rigidbody2D a_body, BoxCollider2D a_own, BoxCollider2D a_other)
        {
            Rect t_own = a_own.Bounds;
            Rect t_other = a_other.Bounds;
            float t_centreX = t_own.x + t_own.width / 2f;
            if (t_centreX < t_other.x || t_centreX > t_other.x + t_other.width)
            {
                a_body.m_slidOff = true;
                return;
            }
            Vector3 t_position = a_body.transform.position;
            t_position.y += t_other.y + t_other.height - t_own.y;
            a_body.transform.position = t_position;
            a_body.velocity = Vector2.zero;
            a_body.m_restingOn = a_other.transform;
            a_body.m_restingAt = a_other.transform.position;
        }
    }
}
