// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A callback with no arguments, as added to a UnityEvent.</summary>
    public delegate void UnityAction();

    /// <summary>A callback with one argument, as added to a UnityEvent&lt;T0&gt;.</summary>
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// An event with no arguments. Listeners added at run time are not serialized, so a clone made by
    /// Instantiate starts with none, as in Unity.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized]
        private List<UnityAction> listeners;

        public void AddListener(UnityAction call)
        {
            if (listeners == null)
            {
                listeners = new List<UnityAction>();
            }
            listeners.Add(call);
        }

        /// <summary>Calls every listener in the order added; listeners added meanwhile wait for the next call.</summary>
        public void Invoke()
        {
            if (listeners == null)
            {
                return;
            }
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    /// <summary>
    /// An event with one argument. Abstract in Unity; usable directly here. Run-time listeners are not
    /// cloned by Instantiate.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized]
        private List<UnityAction<T0>> listeners;

        public void AddListener(UnityAction<T0> call)
        {
            if (listeners == null)
            {
                listeners = new List<UnityAction<T0>>();
            }
            listeners.Add(call);
        }

        /// <summary>Calls every listener in the order added with the given argument.</summary>
        public void Invoke(T0 arg0)
        {
            if (listeners == null)
            {
                return;
            }
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
