// Stand-in for the Unity engine (headless): plain 2D physics. Gravity, forces and velocity move
// non-kinematic bodies; a distance joint keeps its length; axis-aligned boxes send contact messages
// and push a moving body out of solid ones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool isKinematic;
        public RigidbodyConstraints2D constraints;
        public float mass = 1;
        internal Vector2 force;
        internal Vector2? moveTo;

        public Vector2 position => transform.position;

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }

        /// <summary>Angular velocity is in degrees per second; the body's inertia is taken as 1.</summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            angularVelocity += torque * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
        }

        public void MovePosition(Vector2 p) { moveTo = p; }
    }

    public class DistanceJoint2D : Behaviour
    {
        Rigidbody2D connected;
        internal float distance = -1;
        public Rigidbody2D connectedBody { get { return connected; } set { connected = value; distance = -1; } }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal virtual (Vector2 min, Vector2 max) Box() => (position, position);
        internal Vector2 position => transform.TransformPoint(offset);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The box ignores the transform's rotation, so a rotated collider keeps an axis-aligned
        /// box, while Unity turns the box with the object.
        /// </summary>
        internal override (Vector2 min, Vector2 max) Box()
        {
            var s = transform.lossyScale;
            var half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2;
            return (position - half, position + half);
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        static IEnumerable<T> Live<T>() where T : Component =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

        internal static void Step()
        {
            float dt = Time.deltaTime;
            var colliders = Live<Collider2D>().Where(c => c.enabled).ToList();
            var nowTouching = new HashSet<(Collider2D, Collider2D)>();
            foreach (var rb in Live<Rigidbody2D>())
            {
                if (rb.moveTo.HasValue) { rb.transform.position = new Vector3(rb.moveTo.Value.x, rb.moveTo.Value.y, rb.transform.position.z); rb.moveTo = null; }
                if (rb.isKinematic) { rb.force = Vector2.zero; continue; }
                rb.velocity += (gravity + rb.force / rb.mass) * dt;
                rb.force = Vector2.zero;
                var joint = rb.GetComponent<DistanceJoint2D>();
                bool jointOn = joint != null && joint.enabled && joint.connectedBody != null;
                Vector2 pos = rb.transform.position, anchor = jointOn ? joint.connectedBody.position : Vector2.zero;
                if (jointOn)
                {
                    if (joint.distance < 0) joint.distance = (pos - anchor).magnitude;
                    var n = (pos - anchor).normalized;
                    rb.velocity -= n * Vector2.Dot(rb.velocity, n);
                }
                pos += rb.velocity * dt;
                if (jointOn) pos = anchor + (pos - anchor).normalized * joint.distance;
                rb.transform.position = new Vector3(pos.x, pos.y, rb.transform.position.z);
                // Only FreezeRotation is honoured; FreezePositionX and FreezePositionY leave the
                // motion unchanged, unlike Unity, which holds the body still on that axis.
                if ((rb.constraints & RigidbodyConstraints2D.FreezeRotation) == 0)
                    rb.transform.rotation = Quaternion.Euler(0, 0, rb.angularVelocity * dt) * rb.transform.rotation;
                Contacts(rb, colliders, nowTouching);
            }
            // Pairs that stop touching are dropped without any message, while Unity sends
            // OnCollisionExit2D or OnTriggerExit2D for them.
            touching.RemoveWhere(p => !nowTouching.Contains(p) && !nowTouching.Contains((p.Item2, p.Item1)));
        }

        static void Contacts(Rigidbody2D rb, List<Collider2D> colliders, HashSet<(Collider2D, Collider2D)> nowTouching)
        {
            foreach (var mine in colliders.Where(c => c.attachedRigidbody == rb).ToList())
            {
                foreach (var other in colliders)
                {
                    if (other.attachedRigidbody == rb || mine.destroyed || other.destroyed || !other.enabled || !mine.enabled) continue;
                    var (amin, amax) = mine.Box();
                    var (bmin, bmax) = other.Box();
                    float ox = Math.Min(amax.x - bmin.x, bmax.x - amin.x), oy = Math.Min(amax.y - bmin.y, bmax.y - amin.y);
                    if (ox < -1e-3f || oy < -1e-3f) continue;
                    nowTouching.Add((mine, other));
                    bool trigger = mine.isTrigger || other.isTrigger;
                    if (!trigger && ox > 0 && oy > 0)
                    {
                        var p = rb.transform.position;
                        var v = rb.velocity;
                        if (ox < oy)
                        {
                            float dir = (amin.x + amax.x) > (bmin.x + bmax.x) ? 1 : -1;
                            p.x += dir * ox;
                            if (v.x * dir < 0) v.x = 0;
                        }
                        else
                        {
                            float dir = (amin.y + amax.y) > (bmin.y + bmax.y) ? 1 : -1;
                            p.y += dir * oy;
                            if (v.y * dir < 0) v.y = 0;
                        }
                        rb.transform.position = p;
                        rb.velocity = v;
                    }
                    if (touching.Contains((mine, other)) || touching.Contains((other, mine))) continue;
                    touching.Add((mine, other));
                    if (trigger)
                    {
                        Message(mine, "OnTriggerEnter2D", other);
                        Message(other, "OnTriggerEnter2D", mine);
                    }
                    else
                    {
                        Message(mine, "OnCollisionEnter2D", new Collision2D { collider = other, otherCollider = mine, rigidbody = other.attachedRigidbody });
                        Message(other, "OnCollisionEnter2D", new Collision2D { collider = mine, otherCollider = other, rigidbody = rb });
                    }
                }
            }
        }

        /// <summary>Sent to the scripts of the body's object, or of the collider's when it has no body.</summary>
        static void Message(Collider2D to, string message, object arg)
        {
            var target = to.attachedRigidbody?.gameObject ?? to.gameObject;
            if (target.destroyed) return;
            foreach (var mb in target.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) Engine.Send(mb, message, arg);
        }
    }
}
