// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The one static world: every object, the frame loop, messages, coroutines and destruction.
    /// </summary>
    internal static class World
    {
        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> PendingDestroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int Suspended;
        internal static bool Building;
        internal static bool InEndOfFrame;
        internal static int FrameCount;

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.IsLive)
                {
                    yield return go;
                }
            }
        }

        internal static List<T> All<T>()
        {
            var found = new List<T>();
            foreach (GameObject go in LiveObjects())
            {
                if (go.activeInHierarchy)
                {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found;
        }

        internal static void Reset()
        {
            Objects.Clear();
            Coroutines.Clear();
            PendingDestroys.Clear();
            Suspended = 0;
            Building = false;
            InEndOfFrame = false;
            FrameCount = 0;
        }

        // ---- Messages ----

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (Methods.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameters)
                    {
                        found = m;
                        break;
                    }
                }
            }
            Methods[key] = found;
            return found;
        }

        /// <summary>
        /// Calls a message by name; an exception is logged and the frame goes on.
        /// </summary>
        internal static void Call(MonoBehaviour b, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = withArg ? FindMethod(b.GetType(), name, 1) : null;
            object[] args = null;
            if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
            {
                args = new[] { arg };
            }
            else
            {
                m = FindMethod(b.GetType(), name, 0);
            }
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(b, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // ---- Life cycle ----

        internal static void Suspend()
        {
            Suspended++;
        }

        internal static void Resume()
        {
            Suspended--;
        }

        private static IEnumerable<GameObject> ActiveTree(GameObject root)
        {
            if (!root.activeSelf)
            {
                yield break;
            }
            yield return root;
            for (int i = 0; i < root.transform.childCount; i++)
            {
                foreach (GameObject go in ActiveTree(root.transform.GetChild(i).gameObject))
                {
                    yield return go;
                }
            }
        }

        /// <summary>
        /// Sends Awake and OnEnable to a hierarchy that has become active in the scene.
        /// </summary>
        internal static void Activate(GameObject root)
        {
            if (Suspended > 0 || Building || !root.IsLive || !root.activeInHierarchy)
            {
                return;
            }
            foreach (GameObject go in new List<GameObject>(ActiveTree(root)))
            {
                foreach (Component c in go.Components.ToArray())
                {
                    ActivateComponent(c);
                }
            }
        }

        internal static void ActivateComponent(Component c)
        {
            if (Suspended > 0 || Building || !(c is Behaviour b) || c.IsDestroyed || !c.gameObject.IsLive || !c.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!b.Awoken)
            {
                b.Awoken = true;
                if (b is MonoBehaviour mb)
                {
                    Call(mb, "Awake");
                }
            }
            if (b.enabled && !b.EnableSent && !b.IsDestroyed && b.gameObject.activeInHierarchy)
            {
                b.EnableSent = true;
                if (b is MonoBehaviour mb)
                {
                    Call(mb, "OnEnable");
                }
            }
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (GameObject go in new List<GameObject>(ActiveTree(root)))
            {
                foreach (Component c in go.Components.ToArray())
                {
                    DisableComponent(c);
                }
                StopCoroutines(go, null);
            }
        }

        private static void DisableComponent(Component c)
        {
            if (c is Behaviour b && b.EnableSent)
            {
                b.EnableSent = false;
                if (b is MonoBehaviour mb)
                {
                    Call(mb, "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.enabled)
            {
                ActivateComponent(b);
            }
            else
            {
                DisableComponent(b);
            }
        }

        internal static void ParentChanged(GameObject go, bool wasActive)
        {
            if (Suspended > 0 || Building || !go.IsLive)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                Activate(go);
            }
            else if (!now && wasActive)
            {
                Deactivate(go);
            }
        }

        /// <summary>
        /// Ends the scene build: every object built so far gets Awake and OnEnable.
        /// </summary>
        internal static void FinishBuilding()
        {
            Building = false;
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    Activate(go);
                }
            }
        }

        // ---- Destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            PendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.Now + t));
        }

        private static void ProcessDestroys()
        {
            foreach (var pending in PendingDestroys.ToArray())
            {
                if (pending.Value <= Time.Now + 1e-6)
                {
                    PendingDestroys.Remove(pending);
                    DestroyNow(pending.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.IsLive && go.activeInHierarchy)
                {
                    Deactivate(go);
                }
                DestroyTree(go);
                if (go.transform.parent != null)
                {
                    go.transform.SetParent(null, true);
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here; Unity also refuses it, but logs
                // an error telling the caller to destroy the GameObject instead.
                if (c is Transform)
                {
                    return;
                }
                DisableComponent(c);
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(c.gameObject, mb);
                    if (mb.Awoken)
                    {
                        Call(mb, "OnDestroy");
                    }
                }
                c.IsDestroyed = true;
                c.gameObject.Components.Remove(c);
            }
            else
            {
                obj.IsDestroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            StopCoroutines(go, null);
            foreach (Component c in go.Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.Awoken && !mb.IsDestroyed)
                {
                    Call(mb, "OnDestroy");
                }
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                DestroyTree(go.transform.GetChild(i).gameObject);
            }
            foreach (Component c in go.Components)
            {
                c.IsDestroyed = true;
            }
            go.IsDestroyed = true;
            Objects.Remove(go);
        }

        /// <summary>
        /// Destroys every root object not kept by DontDestroyOnLoad, as a scene load does.
        /// </summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.IsDestroyed && go.transform.parent == null && !go.KeepOnLoad && !go.IsPrefabRoot)
                {
                    DestroyNow(go);
                }
            }
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.IsLive || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { Owner = owner };
            c.Routines.Push(routine);
            Coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void StopCoroutines(GameObject go, MonoBehaviour only)
        {
            foreach (Coroutine c in Coroutines)
            {
                if (c.Owner.gameObject == go && (only == null || c.Owner == only) || c.Owner.IsDestroyed)
                {
                    c.Done = true;
                }
            }
        }

        /// <summary>
        /// Runs a coroutine on to its next real wait.
        /// </summary>
        private static void Advance(Coroutine c)
        {
            c.Waiting = null;
            while (!c.Done)
            {
                IEnumerator top = c.Routines.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Done = true;
                    return;
                }
                if (c.Done)
                {
                    return;
                }
                if (!moved)
                {
                    c.Routines.Pop();
                    if (c.Routines.Count == 0)
                    {
                        c.Done = true;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is Coroutine other)
                {
                    if (other.Done)
                    {
                        continue;
                    }
                    c.Waiting = other;
                    return;
                }
                if (yielded is CustomYieldInstruction custom)
                {
                    if (!custom.keepWaiting)
                    {
                        continue;
                    }
                    c.Waiting = custom;
                    return;
                }
                if (yielded is IEnumerator nested)
                {
                    c.Routines.Push(nested);
                    continue;
                }
                if (yielded is WaitForSeconds wait)
                {
                    c.ResumeAt = Time.Now + wait.Seconds;
                }
                c.Waiting = yielded ?? c;
                c.YieldFrame = FrameCount;
                return;
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.Waiting;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return c.YieldFrame < FrameCount && Time.Now + 1e-6 >= c.ResumeAt;
            }
            if (w is CustomYieldInstruction custom)
            {
                return !custom.keepWaiting;
            }
            if (w is Coroutine other && other != c)
            {
                return other.Done;
            }
            if (w is AsyncOperation operation)
            {
                return operation.isDone;
            }
            return c.YieldFrame < FrameCount;
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (!c.Done && (c.Owner.IsDestroyed || !c.Owner.gameObject.IsLive))
                {
                    c.Done = true;
                }
                if (!c.Done && Ready(c, endOfFrame))
                {
                    Advance(c);
                }
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        // ---- The frame ----

        internal static void RunFrame(float seconds)
        {
            FrameCount++;
            Time.Advance(seconds);

            var all = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects())
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.Components.ToArray())
                    {
                        if (c is MonoBehaviour b)
                        {
                            all.Add(b);
                        }
                    }
                }
            }
            foreach (MonoBehaviour b in all)
            {
                if (!b.Started && b.Awoken && b.isActiveAndEnabled)
                {
                    b.Started = true;
                    Call(b, "Start");
                }
            }
            // The physics step runs once per frame with the frame's delta, and FixedUpdate is
            // never sent; Unity runs FixedUpdate and physics on a fixed timestep, zero or more
            // times per frame.
            Physics.Step(Time.deltaTime);
            ParticleSystem.DeliverQueuedCollisions();
            foreach (MonoBehaviour b in all)
            {
                if (b.Started && b.isActiveAndEnabled)
                {
                    Call(b, "Update");
                }
            }
            ResumeCoroutines(false);
            foreach (MonoBehaviour b in all)
            {
                if (b.Started && b.isActiveAndEnabled)
                {
                    Call(b, "LateUpdate");
                }
            }
            InEndOfFrame = true;
            ResumeCoroutines(true);
            InEndOfFrame = false;
            ProcessDestroys();
            UnityEngine.SceneManagement.SceneManager.ProcessPendingLoad();
            Input.EndFrame();
        }
    }

    /// <summary>
    /// Frame time; deltaTime is the frame's seconds scaled by timeScale.
    /// </summary>
    public static class Time
    {
        internal static double Now;
        private static float Delta;

        public static float timeScale = 1f;

        public static float deltaTime
        {
            get { return Delta; }
        }

        public static float time
        {
            get { return (float)Now; }
        }

        internal static void Advance(float seconds)
        {
            // The frame's seconds are used as given, with no upper bound; Unity caps deltaTime at
            // Time.maximumDeltaTime.
            Delta = seconds * timeScale;
            Now += Delta;
        }

        internal static void ResetState()
        {
            Now = 0;
            Delta = 0f;
            timeScale = 1f;
        }
    }

    /// <summary>
    /// Writes to the console.
    /// </summary>
    public static class Debug
    {
        internal static readonly List<string> Lines = new List<string>();

        private static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            Lines.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }
    }
}
