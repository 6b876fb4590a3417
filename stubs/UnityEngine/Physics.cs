// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.AI;

namespace UnityEngine
{
    /// <summary>
    /// Plain physics over axis-aligned boxes: ray and sphere queries, and the per-frame step that moves
    /// bodies and agents and sends trigger and collision messages. Nothing blocks movement; no gravity.
    /// </summary>
    public static class Physics
    {
        /// <summary>Two colliders that overlapped at the last step, and whether as a trigger pair.</summary>
        private sealed class Contact
        {
            internal Collider A;
            internal Collider B;
            internal bool Trigger;
        }

        private static Dictionary<(int, int, bool), Contact> Previous = new Dictionary<(int, int, bool), Contact>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            return Cast(ray.origin, ray.direction, maxDistance, out hitInfo);
        }

        /// <summary>A ray from start toward end, no further than end.</summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            Vector3 line = end - start;
            float length = line.magnitude;
            if (length == 0f)
            {
                hitInfo = default(RaycastHit);
                return false;
            }
            return Cast(start, line / length, length, out hitInfo);
        }

        /// <summary>Every collider whose box comes within radius of center, triggers included.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider collider in World.All<Collider>())
            {
                if (!collider.TakesPart)
                {
                    continue;
                }
                // Every collider is measured as its world box here, so a sphere or capsule answers
                // as its box corners too; Unity tests the collider's real shape.
                collider.GetWorldBox(out Vector3 min, out Vector3 max);
                Vector3 closest = new Vector3(
                    Math.Max(min.x, Math.Min(position.x, max.x)),
                    Math.Max(min.y, Math.Min(position.y, max.y)),
                    Math.Max(min.z, Math.Min(position.z, max.z)));
                if ((closest - position).sqrMagnitude <= radius * radius)
                {
                    found.Add(collider);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// One physics step: bodies move by velocity, agents walk, then overlap starts and ends send
        /// OnTriggerEnter/Exit and OnCollisionEnter/Exit.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in World.All<Rigidbody>())
            {
                if (!body.IsDestroyed)
                {
                    body.StepMove(dt);
                }
            }
            foreach (NavMeshAgent agent in World.All<NavMeshAgent>())
            {
                if (agent.enabled && !agent.IsDestroyed)
                {
                    agent.StepMove(dt);
                }
            }
            // Only the Enter and Exit messages are sent here; Unity also sends OnTriggerStay and
            // OnCollisionStay on each step that a pair keeps overlapping.
            UpdateContacts();
        }

        internal static void ResetState()
        {
            Previous = new Dictionary<(int, int, bool), Contact>();
        }

        /// <summary>Finds this step's overlapping pairs, compares them with the last step's, sends the messages.</summary>
        private static void UpdateContacts()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Collider collider in World.All<Collider>())
            {
                if (collider.TakesPart)
                {
                    colliders.Add(collider);
                }
            }
            int count = colliders.Count;
            Vector3[] mins = new Vector3[count];
            Vector3[] maxs = new Vector3[count];
            Rigidbody[] bodies = new Rigidbody[count];
            bool[] movers = new bool[count];
            for (int i = 0; i < count; i++)
            {
                colliders[i].GetWorldBox(out mins[i], out maxs[i]);
                bodies[i] = colliders[i].attachedRigidbody;
                CharacterController controller = colliders[i].gameObject.GetComponent<CharacterController>();
                movers[i] = bodies[i] != null || (controller != null && controller.enabled);
            }

            Dictionary<(int, int, bool), Contact> current = new Dictionary<(int, int, bool), Contact>();
            List<Contact> started = new List<Contact>();
            for (int i = 0; i < count; i++)
            {
                for (int j = i + 1; j < count; j++)
                {
                    Collider a = colliders[i];
                    Collider b = colliders[j];
                    if (ReferenceEquals(a.gameObject, b.gameObject))
                    {
                        continue;
                    }
                    if (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j]))
                    {
                        continue;
                    }
                    if (!Overlaps(mins[i], maxs[i], mins[j], maxs[j]))
                    {
                        continue;
                    }
                    bool trigger = a.isTrigger || b.isTrigger;
                    // A collision pair counts here when either side has any Rigidbody, kinematic
                    // or not; Unity sends collision messages only when at least one body is
                    // non-kinematic.
                    bool counts = trigger ? movers[i] || movers[j] : bodies[i] != null || bodies[j] != null;
                    if (!counts)
                    {
                        continue;
                    }
                    if (a.GetInstanceID() > b.GetInstanceID())
                    {
                        Collider swap = a;
                        a = b;
                        b = swap;
                    }
                    var key = (a.GetInstanceID(), b.GetInstanceID(), trigger);
                    Contact contact = new Contact { A = a, B = b, Trigger = trigger };
                    current[key] = contact;
                    if (!Previous.ContainsKey(key))
                    {
                        started.Add(contact);
                    }
                }
            }

            // A pair whose collider was destroyed, disabled or deactivated is dropped without a message.
            List<Contact> ended = new List<Contact>();
            foreach (KeyValuePair<(int, int, bool), Contact> pair in Previous)
            {
                if (!current.ContainsKey(pair.Key) && pair.Value.A.TakesPart && pair.Value.B.TakesPart)
                {
                    ended.Add(pair.Value);
                }
            }
            Previous = current;

            foreach (Contact contact in ended)
            {
                Send(contact, "OnTriggerExit", "OnCollisionExit");
            }
            foreach (Contact contact in started)
            {
                Send(contact, "OnTriggerEnter", "OnCollisionEnter");
            }
        }

        private static void Send(Contact contact, string triggerMessage, string collisionMessage)
        {
            if (contact.A.IsDestroyed || contact.B.IsDestroyed)
            {
                return;
            }
            if (contact.Trigger)
            {
                contact.A.gameObject.SendMessageInternal(triggerMessage, contact.B);
                contact.B.gameObject.SendMessageInternal(triggerMessage, contact.A);
            }
            else
            {
                contact.A.gameObject.SendMessageInternal(collisionMessage, new Collision(contact.B));
                contact.B.gameObject.SendMessageInternal(collisionMessage, new Collision(contact.A));
            }
        }

        private static bool Overlaps(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
        {
            return minA.x <= maxB.x && minB.x <= maxA.x
                && minA.y <= maxB.y && minB.y <= maxA.y
                && minA.z <= maxB.z && minB.z <= maxA.z;
        }

        /// <summary>Nearest box along a unit direction (slab method); boxes holding the origin are skipped.</summary>
        private static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            bool hitAny = false;
            float best = float.PositiveInfinity;
            foreach (Collider collider in World.All<Collider>())
            {
                if (!collider.TakesPart)
                {
                    continue;
                }
                collider.GetWorldBox(out Vector3 min, out Vector3 max);
                float enter = float.NegativeInfinity;
                float exit = float.PositiveInfinity;
                int enterAxis = -1;
                bool miss = false;
                for (int axis = 0; axis < 3 && !miss; axis++)
                {
                    float o = Axis(origin, axis);
                    float d = Axis(direction, axis);
                    float lo = Axis(min, axis);
                    float hi = Axis(max, axis);
                    if (d == 0f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d;
                    float t2 = (hi - o) / d;
                    if (t1 > t2)
                    {
                        float swap = t1;
                        t1 = t2;
                        t2 = swap;
                    }
                    if (t1 > enter)
                    {
                        enter = t1;
                        enterAxis = axis;
                    }
                    exit = Math.Min(exit, t2);
                }
                // enter < 0: the origin is inside the box (or the box is behind), which Unity ignores.
                if (miss || enterAxis < 0 || enter > exit || enter < 0f || enter > maxDistance || enter >= best)
                {
                    continue;
                }
                best = enter;
                hitInfo = new RaycastHit(collider, origin + direction * enter);
                hitAny = true;
            }
            return hitAny;
        }

        private static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }
    }
}
