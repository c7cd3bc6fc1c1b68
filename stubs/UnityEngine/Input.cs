// Stand-in for the Unity engine: Input (keys, mouse, touches), nothing pressed unless a caller sets it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public enum TouchPhase { Began, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> s_DownFrame = new Dictionary<KeyCode, int>();

        // The current touches; a caller fills it to play a finger.
        public static readonly List<Touch> touchList = new List<Touch>();
        public static Vector3 mousePosition { get; set; }

        // Presses or releases a key. A press counts as "down" in the frame it happens and the next one, so a
        // press made between frames is seen by Update.
        public static void SetKey(KeyCode key, bool pressed)
        {
            lock (s_Held)
            {
                if (pressed) { if (s_Held.Add(key)) s_DownFrame[key] = Time.frameCount; }
                else s_Held.Remove(key);
            }
        }
        static bool Recent(Dictionary<KeyCode, int> d, KeyCode key)
        {
            lock (s_Held) return d.TryGetValue(key, out int f) && Time.frameCount - f <= 1 && Time.frameCount >= f;
        }

        public static bool GetKey(KeyCode key) { lock (s_Held) return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) => Recent(s_DownFrame, key);

        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
    }
}
