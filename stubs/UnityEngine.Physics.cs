// Stands in for the Unity engine's physics (rigidbodies, box colliders, collisions): a plain stand-in, not the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Impulse }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
    }

    public class Collider : Component
    {
    }

    /// <summary>
    /// Its world box is the axis-aligned box around its turned corners.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3(size.x * ((i & 1) - 0.5f), size.y * ((i >> 1 & 1) - 0.5f), size.z * ((i >> 2) - 0.5f));
                Vector3 p = transform.position + transform.rotation * corner;
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;
    }

    public class Rigidbody : Component
    {
        const float k_gravity = -9.81f, k_skin = 1E-4f;

        public Vector3 velocity;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        readonly HashSet<Collider> m_touching = new HashSet<Collider>();

        /// <summary>
        /// An impulse on a body of mass 1.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // The mode is ignored and the force goes straight into velocity, as for a mass of 1;
            // Unity's Impulse divides by the body's mass.
            velocity += force;
        }

        bool Frozen(RigidbodyConstraints axis) => (constraints & axis) != 0;

        Vector3 Free(Vector3 v) => new Vector3(Frozen(RigidbodyConstraints.FreezePositionX) ? 0 : v.x, v.y, Frozen(RigidbodyConstraints.FreezePositionZ) ? 0 : v.z);

        /// <summary>
        /// Moves the body, then meets every other box: one that it came down on holds it up, one that it
        /// runs into from the side pushes it out. OnCollisionEnter goes out when a touch begins.
        /// </summary>
        internal void Step(float dt, List<BoxCollider> boxes)
        {
            velocity.y += k_gravity * dt;
            // Only the X and Z position freezes act here; the rotation flags have no effect
            // because Step never turns the body, whereas Unity bodies rotate under contacts and
            // torque.
            velocity = Free(velocity);
            BoxCollider own = GetComponent<BoxCollider>();
            Vector3 lastMin = default, min, max, otherMin, otherMax;
            own?.Bounds(out lastMin, out max);
            transform.position += velocity * dt;
            if (own is null)
            {
                return;
            }
            HashSet<Collider> touching = new HashSet<Collider>();
            foreach (BoxCollider other in boxes.Where(b => b.gameObject != gameObject))
            {
                own.Bounds(out min, out max);
                other.Bounds(out otherMin, out otherMax);
                if (min.x > otherMax.x + k_skin || otherMin.x > max.x + k_skin || min.y > otherMax.y + k_skin
                    || otherMin.y > max.y + k_skin || min.z > otherMax.z + k_skin || otherMin.z > max.z + k_skin)
                {
                    continue;
                }
                touching.Add(other);
                Vector3 normal;
                if (lastMin.y >= otherMax.y - k_skin)
                {
                    normal = Vector3.up;
                    transform.position += new Vector3(0, otherMax.y - min.y, 0);
                }
                else
                {
                    float x = Math.Min(max.x - otherMin.x, otherMax.x - min.x), z = Math.Min(max.z - otherMin.z, otherMax.z - min.z);
                    normal = x <= z
                        ? (min.x + max.x >= otherMin.x + otherMax.x ? Vector3.right : Vector3.left)
                        : (min.z + max.z >= otherMin.z + otherMax.z ? Vector3.forward : Vector3.back);
                    transform.position += Free(normal * Math.Min(x, z));
                }
                float into = Vector3.Dot(velocity, normal);
                if (into < 0)
                {
                    velocity -= Free(normal * into);
                }
                // Only OnCollisionEnter is sent; Unity also sends OnCollisionStay while a touch
                // lasts and OnCollisionExit when it ends.
                if (!m_touching.Contains(other))
                {
                    Collision collision = new Collision { collider = other, contacts = new[] { new ContactPoint { normal = normal } } };
                    foreach (MonoBehaviour b in gameObject.m_components.OfType<MonoBehaviour>().ToArray())
                    {
                        Engine.Call(b, "OnCollisionEnter", collision);
                    }
                }
            }
            m_touching.Clear();
            m_touching.UnionWith(touching);
        }
    }

    static class Physics
    {
        internal static void Step(float dt)
        {
            List<BoxCollider> boxes = Engine.Active<BoxCollider>();
            foreach (Rigidbody body in Engine.Active<Rigidbody>().Where(r => !r.isKinematic))
            {
                body.Step(dt, boxes);
            }
        }
    }
}
