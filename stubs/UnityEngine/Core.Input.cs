// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keys the game or its tips may ask for.
    /// </summary>
    public enum KeyCode
    {
        None,
        Escape,
        Alpha1,
        Alpha2,
        Alpha3,
        E,
        Q,
        Joystick1Button3
    }

    /// <summary>
    /// Player input as the host feeds it: axes, buttons, keys and the mouse position.
    /// </summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> ButtonsHeld = new HashSet<string>();
        internal static readonly HashSet<string> ButtonsDown = new HashSet<string>();
        internal static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
        internal static Vector3 MousePosition;

        public static Vector3 mousePosition
        {
            get { return MousePosition; }
        }

        /// <summary>
        /// An unknown axis reads 0 here; Unity throws for an axis not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return Axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        /// <summary>
        /// Same value as GetAxis here; in Unity GetAxis is smoothed and this is not.
        /// </summary>
        public static float GetAxisRaw(string axisName)
        {
            return GetAxis(axisName);
        }

        public static bool GetButton(string buttonName)
        {
            return ButtonsHeld.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return ButtonsDown.Contains(buttonName);
        }

        public static bool GetKey(KeyCode key)
        {
            return KeysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return KeysUp.Contains(key);
        }

        internal static void EndFrame()
        {
            ButtonsDown.Clear();
            KeysDown.Clear();
            KeysUp.Clear();
        }

        internal static void ResetState()
        {
            Axes.Clear();
            ButtonsHeld.Clear();
            EndFrame();
            KeysHeld.Clear();
            MousePosition = Vector3.zero;
        }
    }
}
