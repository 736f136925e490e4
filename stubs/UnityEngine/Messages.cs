// Part of the engine stand-in (stubs/UnityEngine): Unity's calls of script methods by name (messages,
// Invoke, StartCoroutine(string), SendMessage): the method is found by name at any access level on the
// script's class or its bases (not on the engine's own base classes), with no parameter or one.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_Cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] found;
            if (s_Cache.TryGetValue(key, out found))
                return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t.Assembly != typeof(Messages).Assembly; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                        list.Add(m);
                }
            }
            found = list.ToArray();
            s_Cache[key] = found;
            return found;
        }

        static bool Fits(ParameterInfo p, object arg)
        {
            if (arg == null)
                return !p.ParameterType.IsValueType || Nullable.GetUnderlyingType(p.ParameterType) != null;
            return p.ParameterType.IsInstanceOfType(arg);
        }

        static MethodInfo Choose(MethodInfo[] methods, object arg, bool hasArg)
        {
            if (hasArg)
            {
                foreach (MethodInfo m in methods)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && Fits(ps[0], arg))
                        return m;
                }
            }
            foreach (MethodInfo m in methods)
            {
                if (m.GetParameters().Length == 0)
                    return m;
            }
            return null;
        }

        public static object Call(object target, string name, object arg, bool hasArg)
        {
            bool found;
            return Call(target, name, arg, hasArg, out found);
        }

        // Calls the method; an exception it throws is logged (as Unity does) and counted.
        public static object Call(object target, string name, object arg, bool hasArg, out bool found)
        {
            MethodInfo m = Choose(Find(target.GetType(), name), arg, hasArg);
            found = m != null;
            if (m == null)
                return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new object[] { hasArg || arg != null ? arg : Default(ps[0].ParameterType) };
            try
            {
                return m.Invoke(target, args);
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
                return null;
            }
        }

        static object Default(Type t)
        {
            if (t.IsValueType)
                return Activator.CreateInstance(t);
            return null;
        }

        // Sends a message to every script of an active object; true when one had the method.
        public static bool Send(GameObject go, string name, object arg)
        {
            if (go == null || go.m_Destroyed || !go.activeInHierarchy)
                return false;
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour))
                    continue;
                bool found;
                Call(c, name, arg, arg != null, out found);
                received |= found;
            }
            return received;
        }
    }
}
