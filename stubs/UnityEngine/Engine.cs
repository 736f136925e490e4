// Part of the engine stand-in (stubs/UnityEngine): the engine's own loop, which Unity runs by itself and
// which here the host (the example or a test) drives. Host-facing API:
//   Engine.RunFrame()            runs exactly one frame: fixed steps and physics, Start, Update, Invoke and
//                                coroutine resumption, LateUpdate, OnGUI, pending Destroy calls,
//                                a pending Application.LoadLevel; then clears one-frame input.
//   Engine.FrameStep             simulated seconds a frame advances (default 1/30); nothing sleeps.
//   Engine.PendingRequests       WWW requests in flight.
//   Engine.WaitForRequests       when true (the default), RunFrame first waits (real time, at most
//                                RequestWaitSeconds) until no WWW request is in flight, so simulated time
//                                never runs ahead of a request and the game's own timers cannot time it
//                                out spuriously.
//   Engine.SceneBuilder          Action<string> called by Application.LoadLevel (end of frame) with the new
//                                level's name, after the old scene's root objects are destroyed. A host may
//                                start its first scene the same way: Application.LoadLevel(name), RunFrame.
//   Engine.LevelNames            names of the build's levels, for LoadLevel(int).
//   Engine.Reset()               destroys every scene object and clears the loop's state (time, input,
//                                pending destroys and level), for a host that starts over in one process.
//   Host.PressButton(text)       an OnGUI button (demo scenes) answers "pressed" in the next OnGUI pass.
//   Host.Pause(paused)           the application goes to the background (true) or comes back (false).
//   Engine.ExceptionCount        exceptions thrown by game code the loop caught and logged.
//   Host.Tap(path), Host.Dump()  see Host.cs; settings: Application.dataPath, persistentDataPath, platform,
//                                SystemInfo.deviceUniqueIdentifier, Screen.width/height, Input setters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameStep = 1f / 30f;
        public static Action<string> SceneBuilder;
        public static string[] LevelNames = new string[0];
        public static bool WaitForRequests = true;
        public static float RequestWaitSeconds = 60f;
        public static int ExceptionCount;

        static List<GameObject> s_Objects = new List<GameObject>();
        static List<MonoBehaviour> s_Scripts = new List<MonoBehaviour>();
        static List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static string s_PendingLevel;
        static Dictionary<string, Type> s_TypesByName = new Dictionary<string, Type>();

        public static int PendingRequests
        {
            get { return WWW.s_Pending; }
        }

        // A placeholder prefab asset: not in the scene (no Awake, not found by Find) until instantiated.
        public static GameObject NewPrefab(string name)
        {
            return Placeholders.NewPrefab(name);
        }

        internal static void Register(GameObject go)
        {
            s_Objects.Add(go);
        }

        internal static List<GameObject> SceneObjects()
        {
            s_Objects.RemoveAll(g => g.m_Destroyed);
            return new List<GameObject>(s_Objects);
        }

        public static void Reset()
        {
            foreach (GameObject go in SceneObjects())
            {
                if (go.m_Transform.m_Parent == null)
                    DestroyNow(go);
            }
            s_Objects.Clear();
            s_Scripts.Clear();
            s_PendingDestroy.Clear();
            s_PendingLevel = null;
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            AndroidJavaObject.Sent.Clear();
            ExceptionCount = 0;
            Application.quitRequested = false;
        }

        public static void RunFrame()
        {
            if (WaitForRequests)
                WWW.WaitIdle(RequestWaitSeconds);
            Time.BeginFrame(FrameStep);
            Host.DeliverNative();

            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                foreach (MonoBehaviour mb in Live())
                {
                    if (StartIfNeeded(mb))
                        CallMessage(mb, "FixedUpdate");
                }
                Physics.Step(Time.fixedDeltaTime);
                Time.s_InFixed = false;
            }

            foreach (MonoBehaviour mb in Live())
            {
                if (StartIfNeeded(mb))
                    CallMessage(mb, "Update");
            }

            RunInvokes();
            Coroutines.Resume();

            foreach (MonoBehaviour mb in Live())
            {
                if (StartIfNeeded(mb))
                    CallMessage(mb, "LateUpdate");
            }

            GUIPass.Begin();
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.m_Started)
                    CallMessage(mb, "OnGUI");
            }
            GUIPass.End();

            RunDestroys();
            if (s_PendingLevel != null)
                LoadPendingLevel();
            Input.EndFrame();
        }

        // The awake, enabled, active behaviours, in the order they woke.
        internal static List<MonoBehaviour> Live()
        {
            s_Scripts.RemoveAll(m => m.m_Destroyed);
            List<MonoBehaviour> res = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in s_Scripts)
            {
                if (mb.m_Enabled && mb.m_GameObject.activeInHierarchy)
                    res.Add(mb);
            }
            return res;
        }

        // Calls Start once, before the first update; false when the behaviour was lost meanwhile.
        static bool StartIfNeeded(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy)
                return false;
            if (!mb.m_Started)
            {
                mb.m_Started = true;
                object r = CallMessage(mb, "Start");
                if (r is IEnumerator)
                    Coroutines.Start(mb, (IEnumerator)r, null);
            }
            return !mb.m_Destroyed && mb.m_Enabled && mb.m_GameObject.activeInHierarchy;
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in s_Scripts.ToArray())
            {
                foreach (MonoBehaviour.Invocation inv in mb.m_Invokes.ToArray())
                {
                    if (mb.m_Destroyed || inv.time > Time.time + 1E-4f || !mb.m_Invokes.Contains(inv))
                        continue;
                    if (inv.repeat > 0f)
                        inv.time += inv.repeat;
                    else
                        mb.m_Invokes.Remove(inv);
                    bool found;
                    Messages.Call(mb, inv.name, null, false, out found);
                    if (!found)
                        Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.name + " couldn't be called.");
                }
            }
        }

        // Calls a message method with no argument on one component (any access level); returns its result.
        internal static object CallMessage(Component c, string name)
        {
            bool found;
            return Messages.Call(c, name, null, false, out found);
        }

        internal static void ReportException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            ExceptionCount++;
            Debug.LogException(e);
        }

        internal static Type FindType(string name)
        {
            Type found;
            if (s_TypesByName.TryGetValue(name, out found))
                return found;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
                        found = t;
                }
                if (found != null)
                    break;
            }
            s_TypesByName[name] = found;
            return found;
        }

        // Components and life cycle

        // fill: the component stands in for one the placeholder prefab holds (see Placeholders.cs); a
        // component the code adds itself starts with its object fields unset, as in Unity.
        internal static Component AddComponent(GameObject go, Type type, bool fill = false)
        {
            if (go == null || go.m_Destroyed)
                return null;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent: '" + type.Name + "' is not a component that can be added.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
                return go.m_Transform;
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (fill && go.m_Placeholder)
                Placeholders.Fill(c);
            if (!go.m_IsAsset && go.activeInHierarchy)
                Awaken(c);
            return c;
        }

        internal static void Awaken(Component c)
        {
            if (c.m_Awoken || c.m_Destroyed)
                return;
            c.m_Awoken = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                s_Scripts.Add(mb);
            CallMessage(c, "Awake");
            Behaviour b = c as Behaviour;
            if (b != null && b.m_Enabled && !c.m_Destroyed && c.m_GameObject.activeInHierarchy)
                CallMessage(c, "OnEnable");
        }

        // Called when a GameObject's activeInHierarchy changes: wakes or enables, or disables, the subtree.
        internal static void ActiveChanged(GameObject go, bool now)
        {
            if (go.m_IsAsset || go.m_Destroyed)
                return;
            List<GameObject> tree = new List<GameObject>();
            Collect(go, tree, true);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Destroyed || g.activeInHierarchy != now)
                        continue;
                    if (now)
                    {
                        if (!c.m_Awoken)
                            Awaken(c);
                        else if (c is Behaviour && ((Behaviour)c).m_Enabled)
                            CallMessage(c, "OnEnable");
                    }
                    else if (c.m_Awoken)
                    {
                        if (c is Behaviour && ((Behaviour)c).m_Enabled)
                            CallMessage(c, "OnDisable");
                        if (c is MonoBehaviour)
                            ((MonoBehaviour)c).StopAllCoroutines();
                    }
                }
            }
        }

        // The object and its descendants (only those whose own active flag is set, when activeOnly).
        internal static void Collect(GameObject go, List<GameObject> into, bool activeOnly)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (!activeOnly || child.m_GameObject.m_ActiveSelf)
                    Collect(child.m_GameObject, into, activeOnly);
            }
        }

        // Destroying

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void RunDestroys()
        {
            List<KeyValuePair<Object, float>> due = s_PendingDestroy.FindAll(p => p.Value <= Time.time + 1E-4f);
            s_PendingDestroy.RemoveAll(p => p.Value <= Time.time + 1E-4f);
            foreach (KeyValuePair<Object, float> p in due)
            {
                if (!p.Key.m_Destroyed)
                    DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree, false);
                foreach (GameObject g in tree)
                {
                    bool active = g.activeInHierarchy;
                    foreach (Component c in g.m_Components.ToArray())
                        Retire(c, active);
                }
                if (go.m_Transform.m_Parent != null)
                    go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components)
                        c.m_Destroyed = true;
                    g.m_Destroyed = true;
                }
            }
            else if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                Retire(comp, comp.m_GameObject.activeInHierarchy);
                comp.m_Destroyed = true;
                comp.m_GameObject.m_Components.Remove(comp);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        static void Retire(Component c, bool active)
        {
            if (c.m_Destroyed)
                return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                mb.m_Invokes.Clear();
            }
            if (c.m_Awoken)
            {
                if (active && c is Behaviour && ((Behaviour)c).m_Enabled)
                    CallMessage(c, "OnDisable");
                CallMessage(c, "OnDestroy");
            }
            if (mb != null)
            {
                mb.StopAllCoroutines();
                mb.m_Invokes.Clear();
            }
        }

        // Levels

        internal static void RequestLevel(string name)
        {
            s_PendingLevel = name;
        }

        static void LoadPendingLevel()
        {
            string level = s_PendingLevel;
            s_PendingLevel = null;
            foreach (GameObject go in SceneObjects())
            {
                if (go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
                    DestroyNow(go);
            }
            Debug.Log("[engine] level loaded: " + level);
            if (SceneBuilder != null)
                SceneBuilder(level);
        }
    }
}
