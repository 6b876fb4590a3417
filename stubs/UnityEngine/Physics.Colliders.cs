// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of the colliders. Every collider is an axis-aligned box in world space.
    /// </summary>
    public class Collider : Component
    {
        private bool Enabled = true;
        private bool IsTrigger;

        /// <summary>A disabled collider takes no part in overlaps or queries.</summary>
        public bool enabled
        {
            get { return Enabled; }
            set { Enabled = value; }
        }

        public bool isTrigger
        {
            get { return IsTrigger; }
            set { IsTrigger = value; }
        }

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
            get { return Enabled && !IsDestroyed && gameObject.IsLive && gameObject.activeInHierarchy; }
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
        private Vector3 Center = Vector3.zero;
        private Vector3 Size = Vector3.one;

        public Vector3 center
        {
            get { return Center; }
            set { Center = value; }
        }

        public Vector3 size
        {
            get { return Size; }
            set { Size = value; }
        }

        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = LossyScale(transform);
            Vector3 mid = transform.position + Vector3.Scale(Center, scale);
            Vector3 scaled = Vector3.Scale(Size, scale);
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
        private float Radius = 0.5f;
        private float Height = 2f;
        private Vector3 Velocity = Vector3.zero;

        public float radius
        {
            get { return Radius; }
            set { Radius = value; }
        }

        public float height
        {
            get { return Height; }
            set { Height = value; }
        }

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
            Vector3 half = new Vector3(Radius, Height * 0.5f, Radius);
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
        private Vector3 Velocity = Vector3.zero;
        private float Mass = 1f;
        private RigidbodyConstraints Constraints = RigidbodyConstraints.None;

        public Vector3 velocity
        {
            get { return Velocity; }
            set { Velocity = value; }
        }

        public float mass
        {
            get { return Mass; }
            set { Mass = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return Constraints; }
            set { Constraints = value; }
        }

        /// <summary>A force over one fixed step (0.02 s): velocity += force / mass * 0.02.</summary>
        public void AddForce(Vector3 force)
        {
            Velocity = Velocity + force / Mass * 0.02f;
        }

        /// <summary>Moves the object by velocity * dt, holding the frozen axes.</summary>
        internal void StepMove(float dt)
        {
            Vector3 delta = Velocity * dt;
            if ((Constraints & RigidbodyConstraints.FreezePositionX) != 0)
            {
                delta.x = 0f;
            }
            if ((Constraints & RigidbodyConstraints.FreezePositionY) != 0)
            {
                delta.y = 0f;
            }
            if ((Constraints & RigidbodyConstraints.FreezePositionZ) != 0)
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
