// Part of the engine stand-in (stubs/UnityEngine): blank stand-ins for the art the project does not hold
// (prefabs, textures, atlases, fonts, audio and animation clips). A placeholder GameObject stands in for a
// prefab's contents: on it and its descendants (and their copies), GetComponent adds a missing component,
// Find/FindChild adds a missing child, and a component so added gets blank placeholders in its unset public
// or [SerializeField] object fields, down to MaxDepth levels of such field children (a child found by path
// stands at its parent's level; a component the code adds with AddComponent is not the prefab's: its
// fields stay unset, as in Unity). An object field that the component's own class stores (a stfld in a
// method of that class or its nested types, property setters aside) is one the script sets itself, often
// lazily: it stays unset, as the prefab would leave it. As Unity's loading of a prefab does, its unset
// serialized strings, arrays, lists and [Serializable] class fields become "", empty or new. Objects the
// code creates itself are never placeholders.
// Prefab files: what a placeholder can't guess (the subclass where the code asks for a base class, the
// objects of an object array, an inspector value) ships as a prefab file, Resources/<path>.prefab.txt or
// <name>.prefab.txt in a bundle, which Resources.Load and AssetBundle.Load build (PrefabFiles.cs) before
// these rules fill the rest. One line a thing, tab-indented under its owner; '#' starts a comment:
//   Name                  an object: the first is the root, each other a child of the object above it
//   +Class                a component of that class (by name) on the object above it
//   -Class                the object above holds no component of that class: GetComponent gives null
//   member = value        a field or property of the component above it (under an object: of the object,
//                         its tag or layer, or m_ActiveSelf = false for one saved inactive; under +Transform: of its own transform, e.g. localPosition,
//                         localScale): a number, boolean, enum name, vector "x, y, z" or
//                         text as written; an object by its path from the root ("." the root), for a
//                         component type that object's component; nothing written leaves an object
//                         field unset; an array or list its values split by ','
// The file's objects stand at the root's fill depth.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    internal static class Placeholders
    {
        public const int MaxDepth = 3;

        // A blank prefab asset (not in the scene until instantiated).
        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name, true);
            go.m_Placeholder = true;
            return go;
        }

        static Type Concrete(Type type)
        {
            if (type == typeof(Collider))
                return typeof(BoxCollider);
            if (type == typeof(Renderer))
                return typeof(MeshRenderer);
            if (type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type))
                return null;
            return type;
        }

        public static Component AddMissing(GameObject go, Type type)
        {
            Type t = Concrete(type);
            if (go.m_Absent != null && go.m_Absent.Exists(a => a.IsAssignableFrom(type)))
                return null;
            return t == null ? null : Engine.AddComponent(go, t, true);
        }

        public static Transform AddChild(GameObject parent, string name)
        {
            GameObject child = new GameObject(name, parent.m_IsAsset);
            child.m_Placeholder = true;
            child.m_PlaceholderDepth = parent.m_PlaceholderDepth + 1;
            child.m_Transform.m_Parent = parent.m_Transform;
            parent.m_Transform.m_Children.Add(child.m_Transform);
            return child.m_Transform;
        }

        // A blank asset of the asked type: for GameObject or Object a placeholder prefab, the one a prefab
        // file gives where there is one; for a component type that prefab's component.
        public static Object Blank(Type type, string name, GameObject prefab = null)
        {
            if (type == null || type == typeof(Object) || type == typeof(GameObject))
                return prefab ?? NewPrefab(name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                Type t = Concrete(type);
                return prefab != null ? prefab.GetComponent(type) : t == null ? null : NewPrefab(name).GetComponent(t);
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
                return null;
            Object o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        public static void Fill(Component c, HashSet<string> keep = null)
        {
            GameObject go = c.m_GameObject;
            HashSet<FieldInfo> setByCode = StoredByCode(c.GetType());
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Placeholders).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null)
                        continue;
                    if (f.GetValue(c) != null || (keep != null && keep.Contains(f.Name)))
                        continue;
                    Type ft = f.FieldType;
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if (go.m_PlaceholderDepth < MaxDepth && !setByCode.Contains(f))
                            f.SetValue(c, Make(go, ft, f.Name));
                    }
                    else if (ft == typeof(string))
                        f.SetValue(c, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1)
                        f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))
                        f.SetValue(c, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && IsScriptType(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
        }

        static readonly Dictionary<Type, HashSet<FieldInfo>> s_StoredByCode = new Dictionary<Type, HashSet<FieldInfo>>();
        static readonly Dictionary<short, OpCode> s_OpCodes = new Dictionary<short, OpCode>();

        // The instance fields that the code of the component's own class (with its nested types: closures,
        // coroutines) stores, read from the methods' IL. A base class's code serves many prefabs, some of
        // which set the field (a close button), so its stores do not count; nor do a property setter's,
        // which only keep the caller's value, as the inspector would.
        static HashSet<FieldInfo> StoredByCode(Type type)
        {
            HashSet<FieldInfo> set;
            if (!s_StoredByCode.TryGetValue(type, out set))
            {
                set = new HashSet<FieldInfo>();
                AddStores(type, set);
                s_StoredByCode[type] = set;
            }
            return set;
        }

        static void AddStores(Type t, HashSet<FieldInfo> set)
        {
            if (s_OpCodes.Count == 0)
                foreach (FieldInfo o in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
                    s_OpCodes[((OpCode)o.GetValue(null)).Value] = (OpCode)o.GetValue(null);
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (MethodInfo m in t.GetMethods(all))
            {
                MethodBody body = m.IsSpecialName && m.Name.StartsWith("set_") ? null : m.GetMethodBody();
                byte[] il = body == null ? null : body.GetILAsByteArray();
                for (int i = 0; il != null && i < il.Length; )
                {
                    OpCode op = s_OpCodes[il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : (short)il[i]];
                    i += op.Size;
                    if (op.Value == OpCodes.Stfld.Value)
                        set.Add(t.Module.ResolveField(BitConverter.ToInt32(il, i), t.IsGenericType ? t.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null));
                    switch (op.OperandType)
                    {
                        case OperandType.InlineNone: break;
                        case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: i += 1; break;
                        case OperandType.InlineVar: i += 2; break;
                        case OperandType.InlineI8: case OperandType.InlineR: i += 8; break;
                        case OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
                        default: i += 4; break;
                    }
                }
            }
            foreach (Type nested in t.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                AddStores(nested, set);
        }

        // A class of the game or its plug-ins (not of the framework, whose collections Unity does not keep).
        static bool IsScriptType(Type t)
        {
            string a = t.Assembly.GetName().Name;
            return t.Assembly != typeof(object).Assembly && !a.StartsWith("System") && !a.StartsWith("Microsoft");
        }

        static Object Make(GameObject owner, Type type, string name)
        {
            if (type == typeof(GameObject))
                return AddChild(owner, name).m_GameObject;
            if (type == typeof(Transform))
                return AddChild(owner, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                Type t = Concrete(type);
                return t == null ? null : AddChild(owner, name).m_GameObject.GetComponent(t);
            }
            return Blank(type, name);
        }
    }
}
