// Stand-in for the Unity engine's physics, kept plain: a Rigidbody's velocity moves it each fixed
// step (no gravity, no collision response), its constraints hold axes, colliders have world bounds,
// and OnTriggerEnter is sent to both objects when two colliders, one of them a trigger, start to
// overlap. Own code, written from what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float mass = 1f;
        public float drag;
        public RigidbodyConstraints constraints;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                // Unlike Unity, which gathers forces and applies them during the next physics
                // step, this stub changes velocity at once.
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        /// <summary>
        /// This stub sets the position at once, whereas Unity moves the body during the next
        /// physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }

        /// <summary>
        /// This stub applies no gravity, unlike Unity, where a body with useGravity set falls.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (isKinematic) return;
            Vector3 v = velocity;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            if (drag > 0) velocity *= Mathf.Max(0, 1 - drag * dt);
            if (v.sqrMagnitude > 0) transform.position += v * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                // The world box around the turned box: each world axis takes the share of every side.
                Vector3 e = Abs(Vector3.Scale(size, transform.lossyScale)) * 0.5f;
                Quaternion q = transform.rotation;
                Vector3 x = Abs(q * new Vector3(e.x, 0, 0)), y = Abs(q * new Vector3(0, e.y, 0)), z = Abs(q * new Vector3(0, 0, e.z));
                return new Bounds(transform.TransformPoint(center), (x + y + z) * 2);
            }
        }
        internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get { Vector3 s = transform.lossyScale; float d = 2 * radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d)); }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public override Bounds bounds
        {
            // This box ignores the transform's rotation and the capsule's direction, unlike Unity,
            // whose bounds enclose the turned capsule.
            get { Vector3 s = BoxCollider.Abs(transform.lossyScale); return new Bounds(transform.TransformPoint(center), new Vector3(2 * radius * s.x, Mathf.Max(height, 2 * radius) * s.y, 2 * radius * s.z)); }
        }
    }

    public static class Physics
    {
        static readonly HashSet<long> touching = new HashSet<long>();

        static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) ^ (uint)y : (y << 32) ^ (uint)x;
        }

        /// <summary>
        /// Unlike Unity, this stub tests bounds boxes rather than the shapes themselves. It needs
        /// no Rigidbody on either object and sends only OnTriggerEnter, never Stay or Exit.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in Engine.AllLiveObjects())
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.m_Destroyed) continue;
                    if (c is Rigidbody) ((Rigidbody)c).Integrate(dt);
                    else if (c is Collider && ((Collider)c).enabled) colliders.Add((Collider)c);
                }
            }
            HashSet<long> now = new HashSet<long>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Bounds bi = colliders[i].bounds;
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject || !bi.Intersects(b.bounds)) continue;
                    long k = Key(a, b);
                    now.Add(k);
                    if (!touching.Contains(k)) entered.Add(new KeyValuePair<Collider, Collider>(a, b));
                }
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach (KeyValuePair<Collider, Collider> pair in entered)
            {
                if (pair.Key.m_Destroyed || pair.Value.m_Destroyed) continue;
                pair.Key.gameObject.SendMessage("OnTriggerEnter", pair.Value, SendMessageOptions.DontRequireReceiver);
                if (!pair.Value.m_Destroyed && !pair.Key.m_Destroyed) pair.Value.gameObject.SendMessage("OnTriggerEnter", pair.Key, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
