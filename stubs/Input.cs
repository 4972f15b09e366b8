// Stand-in for Unity's keyboard and mouse input, fed by the command reader or by tests.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, LeftShift,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), previous = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static float wheel;

        public static Vector3 mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        /// <summary>The key stays down until Release.</summary>
        public static void Hold(KeyCode key) { held.Add(key); }
        public static void Release(KeyCode key) { held.Remove(key); }
        /// <summary>The key goes down in the next frame, whatever its state before, and is not held after it.</summary>
        public static void Press(KeyCode key) { pressed.Add(key); }

        /// <summary>The scroll wheel's value for the frames to come, until set back to 0.</summary>
        public static void Scroll(float value) { wheel = value; }

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            previous.Clear();
            down.Clear();
            up.Clear();
            wheel = 0;
            mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }

        internal static void BeginFrame()
        {
            var now = new HashSet<KeyCode>(held.Union(pressed));
            down = new HashSet<KeyCode>(now.Except(previous).Union(pressed));
            up = new HashSet<KeyCode>(previous.Except(now));
            previous = now;
            pressed.Clear();
        }

        public static bool GetKey(KeyCode key) { return previous.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
                case "Mouse ScrollWheel": return wheel;
                default: throw new System.ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        /// <summary>
        /// GetAxis returns the raw value here, so it jumps straight to -1, 0 or 1 when a key
        /// changes, unlike Unity, whose GetAxis smooths keyboard axes toward that value over
        /// several frames.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        static float Axis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1 : 0; }
    }
}
