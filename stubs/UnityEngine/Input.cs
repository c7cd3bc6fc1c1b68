// Stand-in for the Unity engine: Input (keys, mouse, touches): no key is pressed; touches and the mouse as a caller sets them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27, A = 97, D = 100, S = 115, W = 119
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
        // The current touches; a caller fills it to play a finger.
        public static readonly List<Touch> touchList = new List<Touch>();
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;

        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
    }
}
