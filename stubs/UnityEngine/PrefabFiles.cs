// Part of the engine stand-in (stubs/UnityEngine): reads a prefab file, the plain text form of a prefab
// that a blank placeholder can't guess (see the rules in Placeholders.cs), into a placeholder prefab.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal static class PrefabFiles
    {
        public const string Extension = ".prefab.txt";

        class Line
        {
            public int indent;
            public GameObject go;
            public Component component;
        }

        public static GameObject Read(string text, string file)
        {
            GameObject root = null;
            List<Line> open = new List<Line>();
            List<KeyValuePair<Object, string[]>> values = new List<KeyValuePair<Object, string[]>>();
            List<Component> components = new List<Component>();
            string[] lines = text.Replace("\r", "").Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                string body = lines[n].Trim();
                if (body.Length == 0 || body[0] == '#')
                    continue;
                Line line = new Line { indent = lines[n].Length - lines[n].TrimStart().Length };
                while (open.Count > 0 && open[open.Count - 1].indent >= line.indent)
                    open.RemoveAt(open.Count - 1);
                Line parent = open.Count == 0 ? null : open[open.Count - 1];
                int eq = body.IndexOf('=');
                if (root == null)
                {
                    line.go = root = Placeholders.NewPrefab(body);
                }
                else if (parent == null)
                {
                    throw new FormatException(file + ":" + (n + 1) + ": one root object a file");
                }
                else if (body[0] == '-' && parent.component == null)
                {
                    Type t = Engine.FindType(body.Substring(1).Trim());
                    if (t == null)
                        throw new FormatException(file + ":" + (n + 1) + ": no component class " + body.Substring(1));
                    (parent.go.m_Absent ??= new List<Type>()).Add(t);
                    continue;
                }
                else if (body[0] == '+')
                {
                    Type t = Engine.FindType(body.Substring(1).Trim());
                    if (t == null || parent.component != null)
                        throw new FormatException(file + ":" + (n + 1) + ": no component class " + body.Substring(1) + " to add to an object here");
                    line.go = parent.go;
                    // The object's own Transform is there already: its values are set on it.
                    line.component = t == typeof(Transform) ? parent.go.m_Transform : Engine.AddComponent(parent.go, t);
                    if (t != typeof(Transform))
                        components.Add(line.component);
                }
                else if (eq > 0)
                {
                    // Under an object, a value of the object itself (tag, layer).
                    values.Add(new KeyValuePair<Object, string[]>(parent.component ?? (Object)parent.go, new[] { body.Substring(0, eq).Trim(), body.Substring(eq + 1).Trim(), file + ":" + (n + 1) }));
                    continue;
                }
                else
                {
                    if (parent.component != null)
                        throw new FormatException(file + ":" + (n + 1) + ": an object belongs under an object");
                    // An object of the file is the prefab's own: it stands at its parent's fill depth.
                    line.go = parent.go.m_Transform.FindPath(body, true).m_GameObject;
                }
                open.Add(line);
            }
            if (root == null)
                throw new FormatException(file + ": no root object");
            Dictionary<Component, HashSet<string>> set = new Dictionary<Component, HashSet<string>>();
            foreach (Component c in components)
                set[c] = new HashSet<string>();
            foreach (KeyValuePair<Object, string[]> v in values)
            {
                Set(v.Key, v.Value[0], v.Value[1], root, v.Value[2]);
                if (v.Key is Component && set.ContainsKey((Component)v.Key))
                    set[(Component)v.Key].Add(v.Value[0]);
            }
            // What the file leaves unset ("member =") stays so; the rest is filled as on any placeholder.
            foreach (Component c in components)
                Placeholders.Fill(c, set[c]);
            return root;
        }

        static void Set(Object c, string member, string value, GameObject root, string where)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, flags | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(c, Value(value, f.FieldType, root, where));
                    return;
                }
                PropertyInfo p = t.GetProperty(member, flags | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(c, Value(value, p.PropertyType, root, where));
                    return;
                }
            }
            throw new FormatException(where + ": " + c.GetType().Name + " has no member " + member);
        }

        // A value by the member's type: numbers, booleans, enum names and text as written; a vector x, y, z; an object by its
        // path from the root ("." the root itself), a component being the one of that type on that object,
        // or none when nothing is written; another asset type a blank of that name; an array or a list one
        // such value after another, split by ','.
        static object Value(string text, Type type, GameObject root, string where)
        {
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                string[] parts = text.Length == 0 ? new string[0] : text.Split(',');
                IList list = type.IsArray ? (IList)Array.CreateInstance(element, parts.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < parts.Length; i++)
                {
                    object item = Value(parts[i].Trim(), element, root, where);
                    if (type.IsArray)
                        list[i] = item;
                    else
                        list.Add(item);
                }
                return list;
            }
            if (type == typeof(string))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text, true);
            if (text.Length == 0 && typeof(Object).IsAssignableFrom(type))
                return null;
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
            {
                Transform t = text == "." ? root.m_Transform : root.m_Transform.FindPath(text, false);
                if (t == null)
                    throw new FormatException(where + ": no object " + text + " in the file");
                if (type == typeof(GameObject))
                    return t.m_GameObject;
                return t.m_GameObject.GetComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
                return Placeholders.Blank(type, text);
            if (type == typeof(Vector3))
            {
                string[] xyz = text.Split(',');
                if (xyz.Length != 3)
                    throw new FormatException(where + ": a vector is x, y, z");
                return new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture));
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
