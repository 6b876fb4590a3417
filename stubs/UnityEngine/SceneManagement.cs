// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A scene load in progress: progress rises to 0.9, then the scene loads once activation is allowed.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string SceneName;
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// The loaded scene's name and build index.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// Loads scenes from the builders that the host registered, in their build order.
    /// </summary>
    public static class SceneManager
    {
        internal static readonly List<string> BuildOrder = new List<string>();
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static readonly List<AsyncOperation> Loading = new List<AsyncOperation>();
        private static Scene Active = new Scene { name = "", buildIndex = -1 };
        private static string Pending;

        public static Scene GetActiveScene()
        {
            return Active;
        }

        public static void LoadScene(string sceneName)
        {
            if (!Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Pending = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= BuildOrder.Count)
            {
                Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Pending = BuildOrder[sceneBuildIndex];
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var operation = new AsyncOperation { SceneName = sceneName };
            Loading.Add(operation);
            return operation;
        }

        /// <summary>
        /// Destroys the scene's objects (not those kept by DontDestroyOnLoad) and builds the named scene.
        /// </summary>
        internal static void LoadNow(string sceneName)
        {
            Pending = null;
            World.UnloadScene();
            Active = new Scene { name = sceneName, buildIndex = BuildOrder.IndexOf(sceneName) };
            World.Building = true;
            try
            {
                Builders[sceneName]();
            }
            finally
            {
                World.FinishBuilding();
            }
        }

        internal static void ProcessPendingLoad()
        {
            foreach (AsyncOperation operation in Loading.ToArray())
            {
                if (operation.progress < 0.9f)
                {
                    // Progress rises by a fixed 0.3 on each call rather than with real loading
                    // work. From 0 it goes 0.3, 0.6, 0.9, so the scene activates on the fourth
                    // call at the earliest.
                    operation.progress = Mathf.Min(0.9f, operation.progress + 0.3f);
                }
                else if (operation.allowSceneActivation)
                {
                    Loading.Remove(operation);
                    LoadNow(operation.SceneName);
                    operation.progress = 1f;
                    operation.isDone = true;
                }
            }
            if (Pending != null)
            {
                LoadNow(Pending);
            }
        }

        internal static void ResetState()
        {
            BuildOrder.Clear();
            Builders.Clear();
            Loading.Clear();
            Active = new Scene { name = "", buildIndex = -1 };
            Pending = null;
        }
    }
}
