// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps animation parameters and the current state; no state machine runs, so triggers stay
    /// set and the state changes only through Play.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized]
        private Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        [NonSerialized]
        private Dictionary<string, float> Floats = new Dictionary<string, float>();
        [NonSerialized]
        private HashSet<string> Triggers = new HashSet<string>();
        [NonSerialized]
        private int StateHash;

        public void SetBool(string name, bool value)
        {
            Bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return Bools.TryGetValue(name, out bool value) && value;
        }

        public void SetFloat(string name, float value)
        {
            Floats[name] = value;
        }

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
        }

        /// <summary>
        /// Makes the named state current.
        /// </summary>
        public void Play(string stateName)
        {
            StateHash = StringToHash(stateName);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(StateHash);
        }

        /// <summary>
        /// A stable 32-bit FNV-1a hash of the name's UTF-8 bytes.
        /// </summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                hash = (hash ^ b) * 16777619;
            }
            return unchecked((int)hash);
        }

        /// <summary>
        /// Whether the trigger was set and not reset (for the host).
        /// </summary>
        internal bool IsTriggerSet(string name)
        {
            return Triggers.Contains(name);
        }
    }

    /// <summary>
    /// The current state of an animator layer.
    /// </summary>
    public struct AnimatorStateInfo
    {
        internal AnimatorStateInfo(int shortNameHash)
        {
            this.shortNameHash = shortNameHash;
        }

        public int shortNameHash { get; }
    }
}
