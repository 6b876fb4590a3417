// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Platforms the game checks for.
    /// </summary>
    public enum RuntimePlatform
    {
        WindowsPlayer,
        WebGLPlayer
    }

    /// <summary>
    /// The running player: quitting, loading levels, platform and focus.
    /// </summary>
    public static class Application
    {
        internal static bool QuitRequested;
        internal static bool Focused = true;

        /// <summary>
        /// Records the request; the host reads it.
        /// </summary>
        public static void Quit()
        {
            QuitRequested = true;
        }

        public static void LoadLevel(string name)
        {
            SceneManager.LoadScene(name);
        }

        public static void LoadLevel(int index)
        {
            SceneManager.LoadScene(index);
        }

        /// <summary>
        /// The build index of the active scene.
        /// </summary>
        public static int loadedLevel
        {
            get { return SceneManager.GetActiveScene().buildIndex; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.WindowsPlayer; }
        }

        public static bool isFocused
        {
            get { return Focused; }
        }

        internal static void ResetState()
        {
            QuitRequested = false;
            Focused = true;
        }
    }

    /// <summary>
    /// Saved preferences, kept in memory for the run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, float> Floats = new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Floats.TryGetValue(key, out float value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Floats[key] = value;
        }

        internal static void ResetState()
        {
            Floats.Clear();
        }
    }
}
