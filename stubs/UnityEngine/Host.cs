// Part of the engine stand-in (stubs/UnityEngine): what the host (the example or a test) does in place
// of a player's device and screen.
//   Host.Find(path)                 an object by path among all scene objects, active or not ("a/b/c"); "b#2"
//                                   names the second of the same-named siblings b (list rows built from one prefab).
//   Host.Tap(path)                  an NGUI-style tap: "OnPress"(true), "OnPress"(false), "OnClick" sent to
//                                   the object, as NGUI's camera does after its ray cast; false when absent
//                                   or inactive. The tap ends the frame it falls in: what it destroyed is gone
//                                   before the next frame, as Unity's input comes within a frame.
//   Host.Drag(path, dx, dy)         a finger drag from the object by (dx, dy) screen pixels: NGUI's "OnPress"(true),
//                                   "OnDrag"(delta), "OnPress"(false) sent to the object, and the mouse's left
//                                   button (finger 0) pressed at the object's screen point, moved there over
//                                   DragFrames frames and released, a frame each (the camera that shows it: the
//                                   nearest camera above it, else the first enabled root camera).
//   Host.Pinch(path, d)             a two-finger pinch on the object: touches 0 and 1 put down across its screen point
//                                   (PinchGap pixels either side), moved apart by d pixels in all (together when d < 0)
//                                   over DragFrames frames and lifted, a frame each (the camera as for Drag).
//   Host.SendNative(name, method, arg)   a native plug-in's reply: GameObject.Find(name).SendMessage(...).
//   Host.SendNativeLater(...)       the same, delivered at the start of the next frame (as Unity's bridge
//                                   delivers UnitySendMessage on the main thread).
//   Host.Dump()                     the active object tree as text, one object a line, indented, with the
//                                   texts of its components (a public "text" property or field of type
//                                   string, read by reflection), then what OnGUI last drew.
//   Host.PressButton(text)          the OnGUI button with that text answers "pressed" in the next frame.
//   Host.Pause(paused)              the application goes to the background (true) or comes back (false):
//                                   OnApplicationPause(paused) to every active script, as Unity sends it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Host
    {
        public static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.m_Transform.m_Parent != null || go.name != parts[0])
                    continue;
                if (parts.Length == 1)
                    return go;
                Transform t = go.m_Transform;
                foreach (string part in parts[1].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int hash = part.LastIndexOf('#'), nth = 1;
                    if (hash < 0 || !int.TryParse(part.Substring(hash + 1), out nth))
                        hash = part.Length;
                    t = t == null ? null : t.m_Children.Where(c => c.m_GameObject.name == part.Substring(0, hash) && !c.m_Destroyed).Skip(nth - 1).FirstOrDefault();
                }
                if (t != null)
                    return t.m_GameObject;
            }
            return GameObject.Find(path);
        }

        public static bool Tap(string path)
        {
            GameObject go = Find(path);
            if (go == null || !go.activeInHierarchy)
            {
                Debug.Log("[engine] tap: no active object " + path);
                return false;
            }
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            if (go != null)
                go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (go != null && go.activeInHierarchy)
                go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            Engine.RunDestroys();
            return true;
        }

        public const int DragFrames = 10;

        public static bool Drag(string path, float dx, float dy)
        {
            GameObject go = Find(path);
            if (go == null || !go.activeInHierarchy)
            {
                Debug.Log("[engine] drag: no active object " + path);
                return false;
            }
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnDrag", new Vector2(dx, dy), SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            Camera cam = CameraOf(go);
            if (cam == null)
                return true;
            Vector3 start = cam.WorldToScreenPoint(go.transform.position);
            Input.mousePosition = new Vector3(start.x, start.y, 0f);
            Input.PressMouseButton(0);
            Engine.RunFrame();
            for (int i = 1; i <= DragFrames; i++)
            {
                Input.mousePosition = new Vector3(start.x + dx * i / DragFrames, start.y + dy * i / DragFrames, 0f);
                Engine.RunFrame();
            }
            Input.ReleaseMouseButton(0);
            Engine.RunFrame();
            return true;
        }

        public const float PinchGap = 250f;

        public static bool Pinch(string path, float d)
        {
            GameObject go = Find(path);
            if (go == null || !go.activeInHierarchy)
            {
                Debug.Log("[engine] pinch: no active object " + path);
                return false;
            }
            Camera cam = CameraOf(go);
            Vector3 c = cam == null ? new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f) : cam.WorldToScreenPoint(go.transform.position);
            for (int i = 0; i <= DragFrames + 1; i++)
            {
                float half = PinchGap + d * Math.Min(i, DragFrames) / DragFrames * 0.5f;
                TouchPhase phase = i <= DragFrames ? default(TouchPhase) : TouchPhase.Ended;
                Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(c.x - half, c.y), phase = phase },
                    new Touch { fingerId = 1, position = new Vector2(c.x + half, c.y), phase = phase });
                Engine.RunFrame();
            }
            Input.SetTouches();
            return true;
        }

        // Read from the components held, as a placeholder's GetComponent would add one.
        static Camera CameraOf(GameObject go)
        {
            for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
            {
                foreach (Component c in t.m_GameObject.m_Components)
                {
                    if (c is Camera)
                        return (Camera)c;
                }
            }
            foreach (GameObject root in Engine.SceneObjects())
            {
                if (root.m_Transform.m_Parent != null || !root.activeInHierarchy)
                    continue;
                foreach (Component c in root.m_Components)
                {
                    if (c is Camera && ((Camera)c).enabled)
                        return (Camera)c;
                }
            }
            return null;
        }

        public static bool SendNative(string objectName, string methodName, string arg)
        {
            GameObject go = GameObject.Find(objectName);
            if (go == null)
                return false;
            go.SendMessage(methodName, arg, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        static List<string[]> s_Native = new List<string[]>();

        public static void SendNativeLater(string objectName, string methodName, string arg)
        {
            lock (s_Native)
                s_Native.Add(new[] { objectName, methodName, arg });
        }

        internal static void DeliverNative()
        {
            string[][] due;
            lock (s_Native)
            {
                due = s_Native.ToArray();
                s_Native.Clear();
            }
            foreach (string[] m in due)
            {
                if (!SendNative(m[0], m[1], m[2]))
                    Debug.Log("[engine] native message " + m[1] + ": no object " + m[0]);
            }
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in Engine.Live())
                Messages.Call(mb, "OnApplicationPause", paused, true);
        }

        public static void PressButton(string text)
        {
            GUIPass.Pressed = text;
        }

        public static string Dump()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.m_Transform.m_Parent == null)
                    DumpTree(go, 0, sb);
            }
            foreach (string s in GUIPass.Drawn)
                sb.Append("OnGUI ").Append(s.Replace("\n", "\\n")).Append('\n');
            return sb.ToString();
        }

        static void DumpTree(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.m_ActiveSelf)
                return;
            sb.Append(' ', depth * 2).Append(go.name);
            foreach (Component c in go.m_Components)
            {
                string text = TextOf(c);
                if (text != null)
                    sb.Append(" [").Append(c.GetType().Name).Append(": \"").Append(text.Replace("\n", "\\n")).Append("\"]");
            }
            sb.Append('\n');
            foreach (Transform child in go.m_Transform.m_Children)
                DumpTree(child.m_GameObject, depth + 1, sb);
        }

        static string TextOf(Component c)
        {
            if (c is Transform)
                return null;
            Type t = c.GetType();
            PropertyInfo p = t.GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
            if (p != null && p.CanRead && p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0)
                return (string)p.GetValue(c);
            FieldInfo f = t.GetField("text", BindingFlags.Public | BindingFlags.Instance);
            if (f != null && f.FieldType == typeof(string))
                return (string)f.GetValue(c);
            return null;
        }
    }
}
