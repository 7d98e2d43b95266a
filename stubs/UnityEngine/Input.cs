// A stand-in for the Unity engine: keyboard and mouse input, set by the host each frame. There is no
// touch screen and no accelerometer here.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Members here are numbered from 0 in order, unlike Unity, whose key codes carry fixed values
    /// such as 8 for Backspace and 97 for A, so casting a key to int gives different numbers.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete, KeypadEnter,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
        public int fingerId { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], buttonsBefore = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
        static float scroll, scrollThisFrame;

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration => Vector3.zero;
        public static Touch[] touches => new Touch[0];

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetMouseButtonUp(int button) => buttonsUp[button];

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                // The axis jumps straight to -1, 0 or 1 from the held keys. Unity's default
                // Horizontal and Vertical axes instead ease toward these values over several
                // frames.
                case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
                case "Mouse ScrollWheel": return scrollThisFrame;
                default: throw new System.ArgumentException("Input Axis " + axisName + " is not set up.");
            }
        }

        static float Axis(KeyCode a, KeyCode b) => held.Contains(a) || held.Contains(b) ? 1 : 0;

        // The host's side.
        public static void SetKey(KeyCode key, bool isDown) { if (isDown) held.Add(key); else held.Remove(key); }
        public static void SetMouseButton(int button, bool isDown) => buttons[button] = isDown;
        public static void Scroll(float value) => scroll = value;

        /// <summary>Works out what went down and up since the last frame.</summary>
        internal static void BeginFrame()
        {
            down.Clear();
            foreach (KeyCode k in held) if (!before.Contains(k)) down.Add(k);
            before.Clear();
            before.UnionWith(held);
            for (int i = 0; i < buttons.Length; i++)
            {
                buttonsDown[i] = buttons[i] && !buttonsBefore[i];
                buttonsUp[i] = !buttons[i] && buttonsBefore[i];
                buttonsBefore[i] = buttons[i];
            }
            scrollThisFrame = scroll;
            scroll = 0;
        }

        internal static void Reset()
        {
            held.Clear(); down.Clear(); before.Clear();
            for (int i = 0; i < buttons.Length; i++) buttons[i] = buttonsBefore[i] = buttonsDown[i] = buttonsUp[i] = false;
            scroll = scrollThisFrame = 0;
            mousePosition = Vector3.zero;
        }
    }
}
