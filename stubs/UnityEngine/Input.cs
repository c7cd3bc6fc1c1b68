// Stand-in for the Unity engine: Input (keys, mouse, touches), nothing pressed unless a caller sets it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> s_DownFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> s_UpFrame = new Dictionary<KeyCode, int>();

        // The current touches; a caller fills it to play a finger.
        public static readonly List<Touch> touchList = new List<Touch>();
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;

        // Presses or releases a key (mouse buttons are KeyCode.Mouse0..2). A press or release counts as
        // "down"/"up" in the frame it happens and the next one, so a press made between frames is seen by Update.
        public static void SetKey(KeyCode key, bool pressed)
        {
            lock (s_Held)
            {
                if (pressed) { if (s_Held.Add(key)) s_DownFrame[key] = Time.frameCount; }
                else if (s_Held.Remove(key)) s_UpFrame[key] = Time.frameCount;
            }
        }
        static bool Recent(Dictionary<KeyCode, int> d, KeyCode key)
        {
            lock (s_Held) return d.TryGetValue(key, out int f) && Time.frameCount - f <= 1 && Time.frameCount >= f;
        }

        public static bool GetKey(KeyCode key) { lock (s_Held) return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) => Recent(s_DownFrame, key);
        public static bool GetKeyUp(KeyCode key) => Recent(s_UpFrame, key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        public static bool anyKey { get { lock (s_Held) return s_Held.Count > 0; } }

        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
        public static Touch[] touches => touchList.ToArray();
    }
}
