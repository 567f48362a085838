// Stand-in for Unity's engine: Input, Touch, KeyCode and Screen, all fed by the host before a step.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        // key or mouse button -> frame of its last press / release
        static readonly Dictionary<int, int> s_Down = new Dictionary<int, int>();
        static readonly Dictionary<int, int> s_Up = new Dictionary<int, int>();
        static Touch[] s_Touches = new Touch[0];
        const int MouseBase = 1000;

        /// <summary>
        /// This is settable so the host can move the pointer; in Unity mousePosition is read-only
        /// and comes from the device.
        /// </summary>
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
        public static int touchCount { get { return s_Touches.Length; } }

        // Host: the touches of the next frame(s).
        public static void SetTouches(params Touch[] value) { s_Touches = value ?? new Touch[0]; }

        // Host: press or release; GetKeyDown answers true in the first frame after.
        public static void SetKey(KeyCode key, bool pressed) { Set((int)key, pressed); }

        public static void SetMouseButton(int button, bool pressed) { Set(MouseBase + button, pressed); }

        static void Set(int code, bool pressed)
        {
            if (pressed == s_Down.ContainsKey(code)) return;
            if (pressed) s_Down[code] = Time.frameCount + 1;
            else
            {
                s_Down.Remove(code);
                s_Up[code] = Time.frameCount + 1;
            }
        }

        static bool Held(int code) { return s_Down.TryGetValue(code, out var f) && f <= Time.frameCount; }
        static bool Pressed(int code) { return s_Down.TryGetValue(code, out var f) && f == Time.frameCount; }
        static bool Released(int code) { return s_Up.TryGetValue(code, out var f) && f == Time.frameCount; }

        public static bool GetKeyDown(KeyCode key) { return Pressed((int)key); }
        public static bool GetMouseButton(int button) { return Held(MouseBase + button); }
        public static bool GetMouseButtonDown(int button) { return Pressed(MouseBase + button); }
        public static bool GetMouseButtonUp(int button) { return Released(MouseBase + button); }

        internal static void Reset()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
            multiTouchEnabled = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width, height and dpi are settable with fixed defaults here; in Unity they are read-only
        /// and follow the display.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 160f;

        internal static void Reset()
        {
            width = 1280;
            height = 720;
            dpi = 160f;
        }
    }
}
