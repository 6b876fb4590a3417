// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System;

namespace UnityEngine.AI
{
    /// <summary>
    /// An agent that walks each physics step in a straight line toward its destination at its speed,
    /// stops within stoppingDistance and faces its way of travel.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        private bool HasDestination;
        private Vector3 Destination;

        public float speed { get; set; } = 3.5f;

        public float stoppingDistance { get; set; }

        /// <summary>While true the agent keeps its destination but does not move.</summary>
        public bool isStopped { get; set; }

        public Vector3 destination
        {
            get { return Destination; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            Destination = target;
            HasDestination = true;
            return true;
        }

        /// <summary>One physics step: walk toward the destination, or stand still.</summary>
        internal void StepMove(float dt)
        {
            if (!HasDestination)
            {
                return;
            }
            Vector3 position = transform.position;
            Vector3 toGoal = Destination - position;
            float distance = toGoal.magnitude;
            if (isStopped || distance <= stoppingDistance || distance == 0f || speed <= 0f || dt <= 0f)
            {
                return;
            }
            float step = Math.Min(speed * dt, distance);
            Vector3 way = toGoal / distance;
            transform.position = position + way * step;
            Vector3 flat = new Vector3(way.x, 0f, way.z);
            if (flat.sqrMagnitude > 1e-8f)
            {
                transform.rotation = Quaternion.LookRotation(flat);
            }
        }
    }
}
