// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A named, tagged object in the scene that holds components and a Transform.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private readonly Transform OwnTransform;
        private bool ActiveSelf = true;
        internal bool KeepOnLoad;
        internal bool IsPrefabRoot;

        /// <summary>
        /// Any string is accepted as a tag here, and nothing checks it; Unity throws a
        /// UnityException when a tag that is not defined in the Tag Manager is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            OwnTransform = new Transform();
            OwnTransform.Owner = this;
            Components.Add(OwnTransform);
            World.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return OwnTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = OwnTransform.parent;
                return ActiveSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// True for an object in the scene that has not been destroyed (not a prefab).
        /// </summary>
        internal bool IsLive
        {
            get { return !IsDestroyed && !OwnTransform.root.gameObject.IsPrefabRoot; }
        }

        internal void SetActiveSilently(bool value)
        {
            ActiveSelf = value;
        }

        public void SetActive(bool value)
        {
            if (ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            ActiveSelf = value;
            if (was != activeInHierarchy)
            {
                if (value)
                {
                    World.Activate(this);
                }
                else
                {
                    World.Deactivate(this);
                }
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in Components)
            {
                if (c is T found && !c.IsDestroyed)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in Components)
            {
                if (type.IsInstanceOfType(c) && !c.IsDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in Components)
            {
                if (c is T t && !c.IsDestroyed)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            for (int i = 0; i < go.transform.childCount; i++)
            {
                CollectInChildren(go.transform.GetChild(i).gameObject, includeInactive, found);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = OwnTransform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy || !IsLive)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (object attribute in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (FieldInfo f in attribute.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.FieldType == typeof(Type) && f.GetValue(attribute) is Type required && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component added = AttachNew(type);
            World.ActivateComponent(added);
            return added;
        }

        /// <summary>
        /// Creates and attaches a component without sending it any message.
        /// </summary>
        internal Component AttachNew(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Owner = this;
            Components.Add(c);
            c.OnStandInAdded();
            return c;
        }

        /// <summary>
        /// Calls a method of that name (any access, no parameter or one) on every MonoBehaviour here.
        /// </summary>
        internal void SendMessageInternal(string method, object arg)
        {
            foreach (Component c in Components.ToArray())
            {
                if (c is MonoBehaviour b && !c.IsDestroyed)
                {
                    World.Call(b, method, arg, true);
                }
            }
        }

        /// <summary>
        /// Only an exact name match is found here; Unity's Find also treats a name containing '/'
        /// as a path and walks the hierarchy by it.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in World.LiveObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws a
        /// UnityException for it.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in World.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws
        /// a UnityException for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in World.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
