// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.GameObject (components,
// active state, tag, layer, Find by name or path, messages by name, the Unity 4 component shortcuts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_Placeholder;     // stands in for a prefab's contents: see Placeholders.cs
        internal int m_PlaceholderDepth;
        internal bool m_IsAsset;         // a loaded asset (prefab), not part of the scene
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset)
                Engine.Register(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public int layer { get; set; }

        public bool isStatic { get; set; }

        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf)
                        return false;
                }
                return true;
            }
        }

        // Unity 4's obsolete 'active' (same as activeInHierarchy to read, SetActive to write).
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
                return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now)
                Engine.ActiveChanged(this, now);
        }

        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in m_Transform.m_Children.ToArray())
                child.gameObject.SetActiveRecursively(state);
            SetActive(state);
        }

        // Components

        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType);
        }

        public Component AddComponent(string className)
        {
            Type t = Engine.FindType(className);
            return t == null ? null : AddComponent(t);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    return c;
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            if (c == null && m_Placeholder)
                c = Placeholders.AddMissing(this, type);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return GetComponent(typeof(T)) as T;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                    return c;
            }
            Type t = m_Placeholder ? Engine.FindType(type) : null;
            return t == null ? null : GetComponent(t);
        }

        public Component GetComponentInChildren(Type type)
        {
            Component c = FindInChildren(this, type);
            if (c == null && m_Placeholder)
                c = Placeholders.AddMissing(this, type);
            return c;
        }

        static Component FindInChildren(GameObject go, Type type)
        {
            if (!go.activeInHierarchy)
                return null;
            Component c = go.FindComponent(type);
            if (c != null)
                return c;
            foreach (Transform child in go.m_Transform.m_Children)
            {
                c = FindInChildren(child.m_GameObject, type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentInChildren(typeof(T)) as T;
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                Component c = t.m_GameObject.FindComponent(type);
                if (c != null)
                    return c;
            }
            return null;
        }

        public T GetComponentInParent<T>() where T : Component
        {
            return GetComponentInParent(typeof(T)) as T;
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> res = new List<Component>();
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                    res.Add(c);
            }
            return res.ToArray();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return Cast<T>(GetComponents(typeof(T)));
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> res = new List<Component>();
            CollectInChildren(this, type, includeInactive, res);
            return res.ToArray();
        }

        static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> res)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            res.AddRange(go.GetComponents(type));
            foreach (Transform child in go.m_Transform.m_Children)
                CollectInChildren(child.m_GameObject, type, includeInactive, res);
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        internal static T[] Cast<T>(Component[] all) where T : Component
        {
            T[] res = new T[all.Length];
            for (int i = 0; i < all.Length; i++)
                res[i] = (T)all[i];
            return res;
        }

        // Unity 4 shortcuts
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public Light light { get { return GetComponent<Light>(); } }

        // Messages

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = Messages.Send(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool received = Broadcast(this, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            bool received = Messages.Send(go, methodName, parameter);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                received |= Broadcast(child.m_GameObject, methodName, parameter);
            return received;
        }

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                received |= Messages.Send(t.m_GameObject, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        // Finding

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            bool rooted = name[0] == '/';
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name != first || !go.activeInHierarchy)
                    continue;
                if ((rooted || slash >= 0) && go.m_Transform.m_Parent != null)
                    continue;
                if (slash < 0)
                    return go;
                Transform t = go.m_Transform.FindPath(path.Substring(slash + 1), false);
                if (t != null && t.gameObject.activeInHierarchy)
                    return t.gameObject;
            }
            if (slash >= 0 && !rooted)
            {
                // A relative path may also start below the root.
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if (go.name != first || !go.activeInHierarchy || go.m_Transform.m_Parent == null)
                        continue;
                    Transform t = go.m_Transform.FindPath(path.Substring(slash + 1), false);
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> res = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                    res.Add(go);
            }
            return res.ToArray();
        }
    }
}
