// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        private static int NextId;
        private readonly int InstanceId = ++NextId;
        private string ObjectName = "";
        internal bool IsDestroyed;

        public virtual string name
        {
            get { return ObjectName; }
            set { ObjectName = value; }
        }

        public int GetInstanceID()
        {
            return InstanceId;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.IsDestroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return InstanceId;
        }

        public override string ToString()
        {
            // Only the short type name is used here; Unity prints the full name with its
            // namespace, such as "UnityEngine.GameObject".
            return name + " (" + GetType().Name + ")";
        }

        /// <summary>
        /// Removes the object at the end of the frame, or after t seconds of game time.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            World.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // This marks the root even when called on a child; Unity keeps only root objects
                // and warns for a child.
                go.transform.root.gameObject.KeepOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            List<T> found = World.All<T>();
            return found.Count > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return World.All<T>().ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original, null, true, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return Cloner.Clone(original, parent, worldPositionStays, null, null);
        }
    }

    /// <summary>
    /// Copies a hierarchy with every component's fields, the way Instantiate does.
    /// </summary>
    internal static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Assets (clips, materials) are copied field by field.
                T copy = (T)RuntimeHelpers.GetUninitializedObject(original.GetType());
                CopyFields(original, copy, original.GetType(), new Dictionary<object, object>(ReferenceEqualityComparer.Instance), typeof(Object));
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            World.Suspend();
            GameObject clone;
            try
            {
                clone = CopyHierarchy(source, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component from && !(from is Transform))
                    {
                        Component to = (Component)pair.Value;
                        CopyFields(from, to, from.GetType(), map, typeof(MonoBehaviour));
                        if (from is Behaviour fb)
                        {
                            ((Behaviour)to).SetEnabledSilently(fb.enabled);
                        }
                    }
                }
                clone.name = source.name + "(Clone)";
                Transform t = clone.transform;
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
                t.localScale = source.transform.localScale;
                if (parent != null)
                {
                    if (worldPositionStays)
                    {
                        t.SetParent(parent, true);
                    }
                    else
                    {
                        t.SetParent(parent, false);
                        t.localPosition = source.transform.localPosition;
                        t.localRotation = source.transform.localRotation;
                    }
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    t.rotation = rotation.Value;
                }
            }
            finally
            {
                World.Resume();
            }
            World.Activate(clone);
            return (T)(object)(original is GameObject ? clone : map[original]);
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActiveSilently(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.Components)
            {
                if (c is Transform)
                {
                    continue;
                }
                map[c] = copy.AttachNew(c.GetType());
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                GameObject child = CopyHierarchy(source.transform.GetChild(i).gameObject, map);
                child.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, Type stopAt)
        {
            for (Type t = type; t != null && t != stopAt && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields without SerializeField are copied here too; Unity's
                    // Instantiate copies only serialized fields.
                    if (f.IsNotSerialized)
                    {
                        continue;
                    }
                    object value = f.GetValue(from);
                    if (TryCloneValue(value, map, out object cloned))
                    {
                        f.SetValue(to, cloned);
                    }
                }
            }
        }

        private static bool TryCloneValue(object value, Dictionary<object, object> map, out object cloned)
        {
            cloned = value;
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                cloned = map.TryGetValue(o, out object mapped) ? mapped : o;
                return true;
            }
            if (map.TryGetValue(value, out object done))
            {
                cloned = done;
                return true;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    TryCloneValue(array.GetValue(i), map, out object element);
                    copy.SetValue(element, i);
                }
                cloned = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (object item in (IList)value)
                {
                    TryCloneValue(item, map, out object element);
                    copy.Add(element);
                }
                cloned = copy;
                return true;
            }
            if (value is Delegate || value is IEnumerator)
            {
                return false;
            }
            if (type.IsSerializable || type.Assembly == typeof(Object).Assembly)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, type, map, typeof(object));
                cloned = copy;
                return true;
            }
            return false;
        }
    }
}
