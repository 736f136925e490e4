// Part of the engine stand-in (stubs/UnityEngine): stands in for the immediate-mode GUI (GUI, GUILayout,
// GUILayoutOption) that only the demo scenes' OnGUI use. Nothing is drawn: the frame
// loop calls OnGUI once a frame, the labels and buttons it draws are kept (Host.Dump lists them), and a
// button answers "pressed" once after the host asked for it by its text (Host.PressButton).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class GUIPass
    {
        public static List<string> Drawn = new List<string>();
        static List<string> s_Current = new List<string>();
        public static string Pressed;

        public static void Begin()
        {
            s_Current = new List<string>();
        }

        public static void End()
        {
            Drawn = s_Current;
        }

        public static void Label(string text)
        {
            s_Current.Add("Label: " + text);
        }

        public static bool Button(string text)
        {
            s_Current.Add("Button: " + text);
            if (Pressed == null || Pressed != text)
                return false;
            Pressed = null;
            return true;
        }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }

    public static class GUI
    {
        public static bool Button(Rect position, string text) { return GUIPass.Button(text); }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUIPass.Button(text); }
        public static void Label(string text, params GUILayoutOption[] options) { GUIPass.Label(text); }
        public static void Space(float pixels) { }
    }
}
