// Stand-in for the Unity engine (no registry serves it): Input (keys, mouse, touches) with
// setters for the host; the "down"/"up" edges last until the end of the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
    }

    /// <summary>
    /// Stationary and Canceled are absent, so Ended has the value 2 here, not 3 as in Unity.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Ended,
    }

    /// <summary>
    /// Only position and phase exist here; Unity's Touch also carries fingerId, deltaPosition,
    /// tapCount and more.
    /// </summary>
    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], down = new bool[3], up = new bool[3];
        static Touch[] touchList = new Touch[0];

        public static Vector3 mousePosition { get; set; }

        public static int touchCount => touchList.Length;

        public static Touch[] touches => (Touch[])touchList.Clone();

        public static Touch GetTouch(int index) => touchList[index];

        public static bool GetKey(KeyCode key) => keys.Contains(key);

        public static bool GetMouseButton(int button) => buttons[button];

        public static bool GetMouseButtonDown(int button) => down[button];

        public static bool GetMouseButtonUp(int button) => up[button];

        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed)
            {
                keys.Add(key);
            }
            else
            {
                keys.Remove(key);
            }
        }

        public static void SetMouseButton(int button, bool pressed)
        {
            if (buttons[button] != pressed)
            {
                buttons[button] = pressed;
                (pressed ? down : up)[button] = true;
            }
        }

        public static void SetTouches(params Touch[] touches)
        {
            touchList = (Touch[])touches.Clone();
        }

        internal static void EndFrame()
        {
            System.Array.Clear(down, 0, 3);
            System.Array.Clear(up, 0, 3);
        }

        internal static void Reset()
        {
            keys.Clear();
            System.Array.Clear(buttons, 0, 3);
            EndFrame();
            touchList = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
