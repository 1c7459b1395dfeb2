// Stand-in for Unity's engine API: Input (driven by the start through SimulateKeyDown/SimulateMouse), Touch, KeyCode, Screen.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static bool s_MouseHeld, s_MouseDown, s_MouseUp;

        public static Vector3 mousePosition { get; private set; }
        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>No touches: the start drives the mouse.</summary>
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => default;

        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && s_MouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_MouseUp;

        /// <summary>The key reads as pressed down during the next frame.</summary>
        public static void SimulateKeyDown(KeyCode key) => s_KeysDown.Add(key);

        /// <summary>
        /// Moves the mouse (left button held while down); pressing or releasing gives a
        /// GetMouseButtonDown/Up that lasts the next frame.
        /// </summary>
        public static void SimulateMouse(Vector3 position, bool down)
        {
            mousePosition = position;
            if (down && !s_MouseHeld) s_MouseDown = true;
            if (!down && s_MouseHeld) s_MouseUp = true;
            s_MouseHeld = down;
        }

        internal static void EndFrame()
        {
            s_KeysDown.Clear();
            s_MouseDown = s_MouseUp = false;
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>A 720x1280 phone at 320 dpi.</summary>
    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
        public static float dpi => 320f;
    }
}
