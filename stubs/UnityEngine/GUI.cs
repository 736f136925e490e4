// Part of the engine stand-in (stubs/UnityEngine): stands in for the immediate-mode GUI (GUI, GUILayout,
// GUIStyle, GUIContent, GUILayoutOption) that only the demo scenes' OnGUI use. Nothing is drawn: the frame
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

    public class GUIContent
    {
        public string text;
        public Texture image;
        public string tooltip;

        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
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
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; }

        public static bool Button(Rect position, string text) { return GUIPass.Button(text); }
        public static bool Button(Rect position, Texture image) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return GUIPass.Button(text); }
        public static void Label(Rect position, string text) { GUIPass.Label(text); }
        public static void Label(Rect position, string text, GUIStyle style) { GUIPass.Label(text); }
        public static void Box(Rect position, string text) { GUIPass.Label(text); }
        public static void DrawTexture(Rect position, Texture image) { }
        public static string TextField(Rect position, string text) { return text; }
        public static bool Toggle(Rect position, bool value, string text) { return value; }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }
        public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUIPass.Button(text); }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return false; }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUIPass.Button(text); }
        public static void Label(string text, params GUILayoutOption[] options) { GUIPass.Label(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUIPass.Label(text); }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { GUIPass.Label(text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    public struct Matrix4x4
    {
        public static Matrix4x4 identity { get { return new Matrix4x4(); } }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            return new Matrix4x4();
        }
    }
}
