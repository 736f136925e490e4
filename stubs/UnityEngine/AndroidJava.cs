// Part of the engine stand-in (stubs/UnityEngine): stands in for AndroidJavaClass and AndroidJavaObject,
// Unity's bridge to Java. Calls go to a stand-in of the named Java class, looked up in
// AndroidJavaClass.Registry (class name -> handler object, filled by the stand-ins under stubs/ or by the
// host; a handler registered under the class's short name serves any package); a handler's public
// method of the Java method's name is called with the arguments. A class or method without a stand-in
// does nothing and returns the default value. Java stand-ins kept here: Java/AlipayUnityInterface.cs,
// Java/AppUpgradeInterface.cs, Java/GAIUnityInterface.cs, Java/TrackingUnityInterface.cs,
// Java/WeixinUnityInterface.cs; what they are sent (class, method, arguments) is recorded in
// AndroidJavaObject.Sent. Native replies reach the game
// as Unity's bridge sends them: GameObject.Find(name).SendMessage(method, arg) (see Host.SendNative).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static readonly Dictionary<string, object> Registry = new Dictionary<string, object>
        {
            { "AlipayUnityInterface", new AlipayUnityInterface() },
            { "GAIUnityInterface", new GAIUnityInterface() },
            { "TrackingUnityInterface", new TrackingUnityInterface() },
            { "WeixinUnityInterface", new WeixinUnityInterface() },
            { "AppUpgradeManager", new AppUpgradeInterface() }
        };

        // Each call a Java stand-in was sent, in order: the class name, the method name, then the arguments.
        public static readonly List<object[]> Sent = new List<object[]>();

        internal readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        object Dispatch(string methodName, object[] args, Type returnType)
        {
            object handler;
            if (!Registry.TryGetValue(m_ClassName, out handler))
                Registry.TryGetValue(m_ClassName.Substring(m_ClassName.LastIndexOf('.') + 1), out handler);
            if (handler != null)
            {
                args = args ?? new object[0];
                foreach (MethodInfo m in handler.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && m.GetParameters().Length == args.Length)
                    {
                        object[] call = new object[args.Length + 2];
                        call[0] = m_ClassName;
                        call[1] = methodName;
                        args.CopyTo(call, 2);
                        Sent.Add(call);
                        Debug.Log("[engine] Java " + m_ClassName + "." + methodName + "(" + string.Join(", ", args) + ")");
                        object r = m.Invoke(m.IsStatic ? null : handler, args);
                        if (returnType == null || r == null)
                            return r;
                        return returnType.IsInstanceOfType(r) ? r : Convert.ChangeType(r, returnType);
                    }
                }
            }
            Debug.Log("[engine] Java " + m_ClassName + "." + methodName + " (no stand-in)");
            return returnType != null && returnType.IsValueType ? Activator.CreateInstance(returnType) : null;
        }

        public void CallStatic(string methodName, params object[] args) { Dispatch(methodName, args, null); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)Dispatch(methodName, args, typeof(T)); }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
