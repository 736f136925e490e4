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
        internal List<Type> m_Absent;    // classes a prefab file says the object does not hold ("-Class")
        internal bool m_IsAsset;         // a loaded asset (prefab), not part of the scene
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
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
            // Any string is stored here, while Unity throws when the tag is not defined in the
            // project's tag list.
            set { m_Tag = value; }
        }

        /// <summary>
        /// Any int is kept in this stub, while Unity accepts only layers 0 to 31 and logs an error
        /// for other values.
        /// </summary>
        public int layer { get; set; }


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
            // A miss on a placeholder object returns whatever Placeholders.AddMissing gives
            // instead of null, unlike Unity, where GetComponent returns null for a component the
            // object does not hold.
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
            // On a placeholder a name that matches no held component is resolved through
            // Engine.FindType and retried through GetComponent(Type), so the placeholder fallback
            // applies there too, while Unity gives null.
            Type t = m_Placeholder ? Engine.FindType(type) : null;
            return t == null ? null : GetComponent(t);
        }

        public Component GetComponentInChildren(Type type)
        {
            Component c = FindInChildren(this, type);
            // As in GetComponent(Type), a placeholder with no match below it falls back to
            // Placeholders.AddMissing on itself rather than giving null as Unity does.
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

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> res = new List<GameObject>();
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws for it.
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.m_Tag == tag && go.activeInHierarchy)
                    res.Add(go);
            }
            return res.ToArray();
        }
    }
}
