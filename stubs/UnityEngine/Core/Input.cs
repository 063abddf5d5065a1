// Stand-in for Unity's Input and KeyCode (UnityEngine): state set through Host; Down/Up edges last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27, A = 97, D = 100, S = 115, W = 119,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<object> held = new HashSet<object>();
        static HashSet<object> down = new HashSet<object>(), up = new HashSet<object>();
        static HashSet<object> nextDown = new HashSet<object>(), nextUp = new HashSet<object>();

        internal static void Press(object key) { if (held.Add(key)) nextDown.Add(key); }
        internal static void Release(object key) { if (held.Remove(key)) nextUp.Add(key); }

        internal static void NewFrame()
        {
            down = nextDown; up = nextUp;
            nextDown = new HashSet<object>(); nextUp = new HashSet<object>();
        }

        internal static void Reset()
        {
            axes.Clear(); held.Clear(); down.Clear(); up.Clear(); nextDown.Clear(); nextUp.Clear();
        }

        /// <summary>
        /// An axis that was never set gives 0 here, and a set value comes back unsmoothed, unlike
        /// Unity, which throws for an axis not defined in the Input Manager.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return held.Count > 0; } }
        public static bool anyKeyDown { get { return down.Count > 0; } }
    }
}
