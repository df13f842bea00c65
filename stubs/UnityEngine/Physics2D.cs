/*
 * Stand-in for the engine (UnityEngine): plain 2D physics. Bodies move by their velocity, gravity
 * and the forces added to them; colliders are axis-aligned boxes and circles that report when they
 * begin to overlap. The only response is that a falling body comes to rest on top of what does
 * not move, losing its fall and its spin; everything else passes through.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>Degrees per second about z.</summary>
        public float angularVelocity;
        public float mass = 1f;
        public Vector2 centerOfMass;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / Mass;
            else this.force += force;
        }

        /// <summary>
        /// Both modes divide the torque by mass in this stub, here and in Integrate, while Unity
        /// divides by the body's rotational inertia.
        /// </summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) angularVelocity += torque / Mass * Mathf.Rad2Deg;
            else this.torque += torque;
        }

        /// <summary>
        /// The position is set at once in this stub, while Unity's MovePosition moves the body
        /// during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 position) =>
            transform.position = new Vector3(position.x, position.y, transform.position.z);

        float Mass => Math.Max(mass, 0.0001f);

        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (force / Mass + new Vector2(0f, Physics2D.Gravity)) * dt;
                angularVelocity += torque / Mass * Mathf.Rad2Deg * dt;
            }
            force = Vector2.zero;
            torque = 0f;
            if (bodyType == RigidbodyType2D.Static) return;
            if (velocity.x != 0f || velocity.y != 0f) transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0f) transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Center
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
            }
        }

        /// <summary>Half the width and height of the shape.</summary>
        internal abstract Vector2 Extents { get; }

        internal Rigidbody2D Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal float DistanceTo(Vector2 point)
        {
            Vector2 d = point - Center, e = Extents;
            if (this is CircleCollider2D) return Math.Max(0f, d.magnitude - e.x);
            float dx = Math.Max(Math.Abs(d.x) - e.x, 0f), dy = Math.Max(Math.Abs(d.y) - e.y, 0f);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        internal bool Overlaps(Collider2D other)
        {
            if (this is CircleCollider2D && other is CircleCollider2D)
                return (Center - other.Center).magnitude < Extents.x + other.Extents.x;
            if (this is CircleCollider2D) return other.DistanceTo(Center) < Extents.x;
            if (other is CircleCollider2D) return DistanceTo(other.Center) < other.Extents.x;
            Vector2 d = Center - other.Center;
            return Math.Abs(d.x) < Extents.x + other.Extents.x && Math.Abs(d.y) < Extents.y + other.Extents.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Extents
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * scale.x) / 2f, Math.Abs(size.y * scale.y) / 2f);
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Extents
        {
            get
            {
                // Only the x scale sizes the circle here, while Unity scales the radius by the
                // larger of the x and y scales.
                float r = Math.Abs(radius * transform.lossyScale.x);
                return new Vector2(r, r);
            }
        }
    }

    public class WheelJoint2D : Behaviour
    {
        /// <summary>
        /// Setting useMotor has no effect in this stub, whereas in Unity it turns the joint's motor
        /// on or off.
        /// </summary>
        public bool useMotor = true;
    }

    public struct ContactPoint2D
    {
        public Collider2D collider { get; internal set; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    /// <summary>
    /// Only the collider is reported here, while Unity's RaycastHit2D also gives the hit point,
    /// normal, distance and fraction.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        internal const float Gravity = -9.81f;
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        internal static void Reset()
        {
            Array.Clear(ignored);
            touching.Clear();
        }

        static List<Collider2D> Colliders() => Engine.LiveComponents<Collider2D>().Where(c => c.enabled).ToList();

        static bool InMask(Collider2D c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;

        /// <summary>The nearest collider of the mask that the ray meets within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            Collider2D nearest = null;
            float best = float.MaxValue;
            foreach (Collider2D c in Colliders())
            {
                if (!InMask(c, layerMask)) continue;
                float s = 0f;
                for (int step = 0; step < 100 && s <= distance && s < best; step++)
                {
                    float d = c.DistanceTo(origin + dir * s);
                    if (d <= 1e-4f)
                    {
                        best = s;
                        nearest = c;
                        break;
                    }
                    s += d;
                }
            }
            return new RaycastHit2D { collider = nearest };
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            Colliders().Where(c => InMask(c, layerMask) && c.DistanceTo(point) <= radius).ToArray();

        /// <summary>Moves the bodies, rests them on what does not move, then tells both sides of
        /// each pair that began to overlap.</summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Engine.LiveComponents<Rigidbody2D>()) body.Integrate(dt);

            List<Collider2D> colliders = Colliders();
            List<Rigidbody2D> bodies = colliders.Select(c => c.Body).ToList();
            bool[] still = bodies.Select(b => b == null || b.bodyType == RigidbodyType2D.Static).ToArray();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D c = colliders[i];
                Rigidbody2D body = bodies[i];
                if (c.isTrigger || body == null || body.bodyType != RigidbodyType2D.Dynamic) continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider2D ground = colliders[j];
                    if (ground.isTrigger || !still[j] || ignored[c.gameObject.layer, ground.gameObject.layer]) continue;
                    if (c.Center.y <= ground.Center.y || !c.Overlaps(ground)) continue;
                    float lift = ground.Center.y + ground.Extents.y - (c.Center.y - c.Extents.y) + 1e-4f;
                    body.transform.position += new Vector3(0f, lift);
                    body.velocity = new Vector2(body.velocity.x, Math.Max(body.velocity.y, 0f));
                    body.angularVelocity = 0f;
                }
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            var begun = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if ((still[i] && still[j]) || (bodies[i] != null && bodies[i] == bodies[j]) || ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    if (!a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) begun.Add((a, b));
                }
            touching = now;

            foreach ((Collider2D a, Collider2D b) in begun)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Tell(a, "OnTriggerEnter2D", b);
                    Tell(b, "OnTriggerEnter2D", a);
                }
                else
                {
                    Tell(a, "OnCollisionEnter2D", Collision(a, b));
                    Tell(b, "OnCollisionEnter2D", Collision(b, a));
                }
            }
        }

        static Collision2D Collision(Collider2D self, Collider2D other)
        {
            Vector2 selfVelocity = self.Body?.velocity ?? Vector2.zero;
            Vector2 otherVelocity = other.Body?.velocity ?? Vector2.zero;
            return new Collision2D
            {
                gameObject = other.gameObject,
                collider = other,
                relativeVelocity = otherVelocity - selfVelocity,
                contacts = new[] { new ContactPoint2D { collider = other } }
            };
        }

        /// <summary>Sends to the collider's object and, when it differs, to its body's object.</summary>
        static void Tell(Collider2D self, string message, object argument)
        {
            if (self.destroyed || !self.gameObject.activeInHierarchy) return;
            Engine.SendAll(self.gameObject, message, argument);
            Rigidbody2D body = self.Body;
            if (body != null && body.gameObject != self.gameObject) Engine.SendAll(body.gameObject, message, argument);
        }
    }
}
