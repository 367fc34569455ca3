// Stand-in for UnityEngine.Input with the host's input device: the mouse position, keys, axes and
// touches are set by the host (SetKey, SetAxis, SetTouches) and read by src through Unity's API.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        /// <summary>Host: presses (held) or releases a key or mouse button.</summary>
        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld && held.Add(key)) down.Add(key);
            if (!isHeld && held.Remove(key)) up.Add(key);
        }

        /// <summary>Host: sets an axis; it holds until set again.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;

        /// <summary>Host: the fingers now on the screen, in order; none lifts them all.</summary>
        public static void SetTouches(params Vector2[] positions)
        {
            touchList = positions.Select((p, i) => new Touch
            {
                fingerId = i,
                position = p,
                deltaPosition = i < touchList.Length ? p - touchList[i].position : Vector2.zero,
                phase = i < touchList.Length ? TouchPhase.Moved : TouchPhase.Began
            }).ToArray();
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            for (int i = 0; i < touchList.Length; i++) { touchList[i].deltaPosition = Vector2.zero; touchList[i].phase = TouchPhase.Stationary; }
        }

        internal static void Clear()
        {
            held.Clear(); down.Clear(); up.Clear(); axes.Clear();
            touchList = new Touch[0];
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        /// <summary>Fire1 is Mouse0 or LeftControl, as in Unity's default input settings.</summary>
        public static bool GetButton(string name) =>
            name == "Fire1" ? GetKey(KeyCode.Mouse0) || GetKey(KeyCode.LeftControl) : throw new UnityException("Input Button " + name + " is not setup.");

        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;

        public static int touchCount => touchList.Length;
        public static Touch[] touches => touchList.ToArray();
    }
}
