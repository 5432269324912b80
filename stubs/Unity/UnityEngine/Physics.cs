// Stands in for Unity's engine: plain physics. Velocities move bodies, colliders are boxes aligned to the
// axes around their objects, and pairs that begin to overlap get trigger or collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        None,
        FreezeRotation
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Never applied in this stub: Step moves bodies but does not turn them, and constraints
        /// are not read, unlike Unity.
        /// </summary>
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        Vector3 force;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>A force on a body of mass 1, applied in the next physics step.</summary>
        public void AddForce(Vector3 f)
        {
            force = force + f;
        }

        internal void Step(float dt)
        {
            velocity = velocity + (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            force = Vector3.zero;
            position = position + velocity * dt;
        }
    }

    /// <summary>A box of size around its object's position.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);

        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (t.rigidbody != null)
                    {
                        return t.rigidbody;
                    }
                }
                return null;
            }
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position;
            // Rotation is ignored here, so the box stays aligned to the world axes, while Unity's
            // box collider turns with its object.
            return System.Math.Abs(d.x) * 2 < size.x + other.size.x
                && System.Math.Abs(d.y) * 2 < size.y + other.size.y
                && System.Math.Abs(d.z) * 2 < size.z + other.size.z;
        }

        internal float Distance(Vector3 point)
        {
            Vector3 d = point - transform.position;
            Vector3 outside = new Vector3(Outside(d.x, size.x), Outside(d.y, size.y), Outside(d.z, size.z));
            return outside.magnitude;
        }

        static float Outside(float d, float size)
        {
            return System.Math.Max(0f, System.Math.Abs(d) - size / 2);
        }
    }

    public class Collision
    {
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public static float maxAngularVelocity = 7f;
        static HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Distance(position) <= radius)
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.objects)
            {
                // Only the first collider on each object takes part here, while Unity considers
                // every collider.
                Collider c = go.collider;
                if (c != null && c.enabled && go.activeInHierarchy)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        /// <summary>Moves every body, then sends OnTriggerEnter or OnCollisionEnter for each pair that began to overlap.</summary>
        internal static void Step()
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Rigidbody body = go.rigidbody;
                if (body != null && go.activeInHierarchy)
                {
                    body.Step(Time.fixedStep);
                }
            }
            List<Collider> colliders = Colliders();
            List<Collider> moving = new List<Collider>();
            foreach (Collider c in colliders)
            {
                if (c.attachedRigidbody != null)
                {
                    moving.Add(c);
                }
            }
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider a in moving)
            {
                foreach (Collider b in colliders)
                {
                    if (a == b || (moving.Contains(b) && moving.IndexOf(b) < moving.IndexOf(a)) || !a.Overlaps(b))
                    {
                        continue;
                    }
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
                    now.Add(pair);
                    if (!touching.Contains(pair) && !touching.Contains(new KeyValuePair<Collider, Collider>(b, a)))
                    {
                        // Overlapping solid colliders are not pushed apart, and no Stay or Exit
                        // messages are sent, both of which Unity does.
                        Touch(a, b);
                    }
                }
            }
            touching = now;
        }

        static void Touch(Collider a, Collider b)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Engine.Send(a.gameObject, "OnTriggerEnter", b);
                Engine.Send(b.gameObject, "OnTriggerEnter", a);
                return;
            }
            Collision ca = new Collision();
            ca.collider = b;
            Engine.Send(a.gameObject, "OnCollisionEnter", ca);
            Collision cb = new Collision();
            cb.collider = a;
            Engine.Send(b.gameObject, "OnCollisionEnter", cb);
        }
    }
}
