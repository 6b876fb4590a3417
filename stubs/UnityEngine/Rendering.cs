// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A perspective camera looking along its transform's forward; screen maths use Screen's size.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;

        /// <summary>
        /// The first enabled camera tagged "MainCamera" on an active object, or null.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in World.All<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// The world point at depth screen.z in front of the camera (on the plane that far along
        /// forward) under pixel (screen.x, screen.y).
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * (ViewDirection(position) * position.z);
        }

        /// <summary>
        /// The ray from the near plane through the pixel; the middle pixel looks straight along forward.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 view = ViewDirection(position);
            Vector3 origin = transform.position + transform.rotation * (view * nearClipPlane);
            return new Ray(origin, transform.rotation * view);
        }

        // Camera-space direction through the pixel, scaled so its forward (z) part is 1.
        private Vector3 ViewDirection(Vector3 screen)
        {
            float tanHalf = (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0);
            float aspect = (float)Screen.width / Screen.height;
            float nx = screen.x / Screen.width * 2f - 1f;
            float ny = screen.y / Screen.height * 2f - 1f;
            return new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f);
        }
    }

    /// <summary>
    /// A light source; state only.
    /// </summary>
    public class Light : Behaviour
    {
        public float intensity = 1f;
        public float range = 10f;
        public float spotAngle = 30f;
        public Color color = Color.white;
    }

    /// <summary>
    /// Something drawn on screen; state only. Its material is its own instance.
    /// </summary>
    public class Renderer : Component
    {
        public bool enabled = true;
        private Material Shared;
        [NonSerialized]
        private Material Instance;

        /// <summary>
        /// This renderer's own material: made (copied from the shared one, or fresh) on first read;
        /// a value set here, even null, is stored as is.
        /// </summary>
        public Material material
        {
            get
            {
                if (Instance == null)
                {
                    Instance = Shared != null ? new Material(Shared) : new Material();
                    Shared = Instance;
                }
                return Instance;
            }
            set
            {
                Instance = value;
                Shared = value;
            }
        }
    }

    /// <summary>
    /// Renderer of a skinned (animated) mesh; state only.
    /// </summary>
    public class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>
    /// A line through points; state only. Starts with two points, as in Unity.
    /// </summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= Positions.Length)
            {
                Array.Resize(ref Positions, index + 1);
            }
            Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return Positions[index];
        }
    }

    /// <summary>
    /// Surface settings of a renderer; only the main colour is kept.
    /// </summary>
    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        /// <summary>
        /// True for the main colour property, by its shader name "_Color" or "color".
        /// </summary>
        public bool HasProperty(string name)
        {
            return name == "_Color" || name == "color";
        }
    }

    /// <summary>
    /// Root of a UI hierarchy; state only.
    /// </summary>
    public class Canvas : Behaviour
    {
    }

    /// <summary>
    /// An image asset; size only.
    /// </summary>
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }

        public int height { get; private set; }
    }

    /// <summary>
    /// The game window's size and mode.
    /// </summary>
    public static class Screen
    {
        private static int Width = 1920;
        private static int Height = 1080;

        public static int width
        {
            get { return Width; }
        }

        public static int height
        {
            get { return Height; }
        }

        public static bool fullScreen = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Width = width;
            Height = height;
            fullScreen = fullscreen;
        }

        internal static void ResetState()
        {
            Width = 1920;
            Height = 1080;
            fullScreen = true;
        }
    }

    /// <summary>
    /// How the cursor texture is drawn.
    /// </summary>
    public enum CursorMode
    {
        Auto
    }

    /// <summary>
    /// The mouse cursor's visibility and texture.
    /// </summary>
    public static class Cursor
    {
        public static bool visible = true;

        internal static Texture2D CurrentTexture;

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            CurrentTexture = texture;
        }

        internal static void ResetState()
        {
            visible = true;
            CurrentTexture = null;
        }
    }

    /// <summary>
    /// One particle hit, as GetCollisionEvents reports it.
    /// </summary>
    public struct ParticleCollisionEvent
    {
        internal ParticleCollisionEvent(Vector3 intersection)
        {
            this.intersection = intersection;
        }

        public Vector3 intersection { get; }
    }

    /// <summary>
    /// A particle effect; state only. Collisions are queued by the host and delivered after the
    /// physics step as OnParticleCollision.
    /// </summary>
    public class ParticleSystem : Component
    {
        private struct Hit
        {
            public ParticleSystem System;
            public GameObject Other;
            public ParticleCollisionEvent Event;
        }

        private static readonly List<Hit> Queued = new List<Hit>();

        /// <summary>
        /// Fills the list with this system's queued hits on other; returns how many.
        /// </summary>
        public int GetCollisionEvents(GameObject other, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            foreach (Hit hit in Queued)
            {
                if (ReferenceEquals(hit.System, this) && ReferenceEquals(hit.Other, other))
                {
                    collisionEvents.Add(hit.Event);
                }
            }
            return collisionEvents.Count;
        }

        internal static void QueueCollision(ParticleSystem ps, GameObject other, Vector3 intersection)
        {
            Queued.Add(new Hit { System = ps, Other = other, Event = new ParticleCollisionEvent(intersection) });
        }

        /// <summary>
        /// Sends OnParticleCollision once per (system, object) pair: to the system's object with the
        /// hit object, and to the hit object with the system's object, as Unity does. The events stay
        /// readable during the calls; hits queued meanwhile wait for the next frame.
        /// </summary>
        internal static void DeliverQueuedCollisions()
        {
            if (Queued.Count == 0)
            {
                return;
            }
            int count = Queued.Count;
            var sent = new HashSet<(ParticleSystem, GameObject)>();
            for (int i = 0; i < count; i++)
            {
                Hit hit = Queued[i];
                if (!sent.Add((hit.System, hit.Other)) || hit.System == null || hit.Other == null)
                {
                    continue;
                }
                hit.System.gameObject.SendMessageInternal("OnParticleCollision", hit.Other);
                if (hit.System != null && hit.Other != null && hit.Other != hit.System.gameObject)
                {
                    hit.Other.SendMessageInternal("OnParticleCollision", hit.System.gameObject);
                }
            }
            Queued.RemoveRange(0, Math.Min(count, Queued.Count));
        }

        internal static void ResetState()
        {
            Queued.Clear();
        }
    }
}
