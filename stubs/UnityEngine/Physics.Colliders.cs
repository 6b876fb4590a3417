// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of the colliders. Every collider is an axis-aligned box in world space.
    /// </summary>
    public class Collider : Component
    {
        /// <summary>A disabled collider takes no part in overlaps or queries.</summary>
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this collider's object or the nearest one up its parents.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        /// <summary>True when the collider is enabled, not destroyed, and its object is in the scene and active.</summary>
        internal bool TakesPart
        {
            get { return enabled && !IsDestroyed && gameObject.IsLive && gameObject.activeInHierarchy; }
        }

        /// <summary>The collider's world box; the base collider is an empty box at its object.</summary>
        internal virtual void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            min = transform.position;
            max = min;
        }

        /// <summary>Scale of a transform in the world: the product of the local scales up the parents.</summary>
        internal static Vector3 LossyScale(Transform t)
        {
            Vector3 scale = Vector3.one;
            for (; t != null; t = t.parent)
            {
                scale = Vector3.Scale(scale, t.localScale);
            }
            return scale;
        }
    }

    /// <summary>
    /// A box collider: center and size in local units, scaled by the object's scale (rotation ignored).
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = LossyScale(transform);
            Vector3 mid = transform.position + Vector3.Scale(center, scale);
            Vector3 scaled = Vector3.Scale(size, scale);
            Vector3 half = new Vector3(Math.Abs(scaled.x), Math.Abs(scaled.y), Math.Abs(scaled.z)) * 0.5f;
            min = mid - half;
            max = mid + half;
        }
    }

    /// <summary>
    /// A character controller: a box of (2 radius, height, 2 radius) around the object's position, moved
    /// by Move.
    /// </summary>
    public class CharacterController : Collider
    {
        private Vector3 Velocity = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        /// <summary>The last Move's motion divided by that frame's deltaTime.</summary>
        public Vector3 velocity
        {
            get { return Velocity; }
        }

        /// <summary>Moves the object by motion while the controller is enabled (nothing blocks it).</summary>
        public void Move(Vector3 motion)
        {
            if (!enabled)
            {
                return;
            }
            transform.position = transform.position + motion;
            Velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
        }

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 mid = transform.position;
            Vector3 half = new Vector3(radius, height * 0.5f, radius);
            min = mid - half;
            max = mid + half;
        }
    }

    /// <summary>
    /// Which axes of a Rigidbody are held still.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationZ = 64
    }

    /// <summary>
    /// A body moved by its velocity every physics step. No gravity is applied and nothing blocks it.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; } = Vector3.zero;

        public float mass { get; set; } = 1f;

        public RigidbodyConstraints constraints { get; set; } = RigidbodyConstraints.None;

        /// <summary>A force over one fixed step (0.02 s): velocity += force / mass * 0.02.</summary>
        public void AddForce(Vector3 force)
        {
            velocity = velocity + force / mass * 0.02f;
        }

        /// <summary>Moves the object by velocity * dt, holding the frozen axes.</summary>
        internal void StepMove(float dt)
        {
            Vector3 delta = velocity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
            {
                delta.x = 0f;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
            {
                delta.y = 0f;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                delta.z = 0f;
            }
            if (delta.x != 0f || delta.y != 0f || delta.z != 0f)
            {
                transform.position = transform.position + delta;
            }
        }
    }

    /// <summary>
    /// What OnCollisionEnter/OnCollisionExit receive: the other side of the contact.
    /// </summary>
    public class Collision
    {
        private readonly Collider Other;

        internal Collision(Collider other)
        {
            Other = other;
        }

        public GameObject gameObject
        {
            get { return Other.gameObject; }
        }
    }

    /// <summary>
    /// The result of a ray query. A default value (nothing hit) has a null collider.
    /// </summary>
    public struct RaycastHit
    {
        private Collider HitCollider;
        private Vector3 HitPoint;

        internal RaycastHit(Collider collider, Vector3 point)
        {
            HitCollider = collider;
            HitPoint = point;
        }

        public Collider collider
        {
            get { return HitCollider; }
        }

        public Vector3 point
        {
            get { return HitPoint; }
        }

        public Rigidbody rigidbody
        {
            get { return HitCollider != null ? HitCollider.attachedRigidbody : null; }
        }
    }
}
