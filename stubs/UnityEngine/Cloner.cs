// Part of the engine stand-in (stubs/UnityEngine): Object.Instantiate's copy. A GameObject (or a
// component's GameObject) is copied with its whole hierarchy and components; every instance field of the
// components is copied by reflection, references into the copied hierarchy pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject src = go ?? comp.m_GameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            root.m_Transform.localPosition = position ?? src.m_Transform.position;
            root.m_Transform.localRotation = rotation ?? src.m_Transform.rotation;
            foreach (KeyValuePair<Component, Component> p in pairs)
                CopyFields(p.Key, p.Value, map);
            if (root.activeInHierarchy)
                Engine.ActiveChanged(root, true);
            return go != null ? (Object)root : map[comp];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(src.name);
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.tag = src.tag;
            g.layer = src.layer;
            g.m_Placeholder = src.m_Placeholder;
            g.m_PlaceholderDepth = src.m_PlaceholderDepth;
            g.m_Absent = src.m_Absent;
            Transform t = g.m_Transform;
            t.localPosition = src.m_Transform.localPosition;
            t.localRotation = src.m_Transform.localRotation;
            t.localScale = src.m_Transform.localScale;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            map[src] = g;
            map[src.m_Transform] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                    continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = g;
                g.m_Components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                if (!child.m_Destroyed)
                    CopyTree(child.m_GameObject, t, map, pairs);
            }
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour)
                ((Behaviour)to).m_Enabled = ((Behaviour)from).m_Enabled;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every instance field of each class below MonoBehaviour is copied, private and
                // unserialized ones too, where Unity copies only serialized fields. Constants and
                // delegate fields are skipped.
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    f.SetValue(to, Map(f.GetValue(from), map));
                }
            }
            if (to is Animation)
                ((Animation)to).CopyStates();
        }

        /// <summary>
        /// Lists are rebuilt and arrays cloned, with their Object references mapped to the copies.
        /// Any other reference value, such as an instance of a plain class, is shared with the
        /// original here rather than copied as Unity copies serializable classes.
        /// </summary>
        static object Map(object v, Dictionary<Object, Object> map)
        {
            if (v == null)
                return null;
            Object o = v as Object;
            if (o != null)
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Array arr = v as Array;
            if (arr != null)
            {
                Array res = (Array)arr.Clone();
                if (arr.Rank == 1 && !arr.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < res.Length; i++)
                        res.SetValue(Map(arr.GetValue(i), map), i);
                }
                return res;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                    list.Add(Map(item, map));
                return list;
            }
            return v;
        }

        class ReferenceComparer : IEqualityComparer<Object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public bool Equals(Object a, Object b)
            {
                return ReferenceEquals(a, b);
            }

            public int GetHashCode(Object o)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
            }
        }
    }
}
