// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Input and Touch. Nothing
// reads a device: the host sets keys, mouse buttons, the mouse position, touches and axes with the setters
// below (PressKey/ReleaseKey, PressMouseButton/ReleaseMouseButton, mousePosition, SetTouches, SetAxis,
// acceleration); "Down"/"Up" states last for the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        static Touch[] s_Touches = new Touch[0];
        static Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        // Characters typed this frame (the host sets it; cleared after the frame).
        public static string inputString { get; set; } = "";
        public static Vector3 mousePosition { get; set; }

        // Host setters

        public static void PressKey(KeyCode key)
        {
            if (s_Held.Add(key))
                s_Down.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            if (s_Held.Remove(key))
                s_Up.Add(key);
        }

        public static void PressMouseButton(int button)
        {
            PressKey(KeyCode.Mouse0 + button);
        }

        public static void ReleaseMouseButton(int button)
        {
            ReleaseKey(KeyCode.Mouse0 + button);
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches ?? new Touch[0];
        }

        internal static void Reset()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Touches = new Touch[0];
            s_Axes.Clear();
            inputString = "";
            mousePosition = Vector3.zero;
        }

        internal static void EndFrame()
        {
            inputString = "";
            s_Down.Clear();
            s_Up.Clear();
        }

        // Unity's API

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }

        public static int touchCount { get { return s_Touches.Length; } }
        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }
}
