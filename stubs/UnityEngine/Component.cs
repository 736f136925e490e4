// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Component and
// UnityEngine.Behaviour (the owner object, GetComponent and kin, messages, the Unity 4 shortcuts, enabled).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject == null ? null : m_GameObject.m_Transform; }
        }

        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set
            {
                if (m_GameObject == null)
                    base.name = value;
                else
                    m_GameObject.name = value;
            }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
        public Renderer renderer { get { return m_GameObject.renderer; } }
        public Collider collider { get { return m_GameObject.collider; } }
        public Camera camera { get { return m_GameObject.camera; } }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                if (m_GameObject != null && m_Awoken && !m_Destroyed && m_GameObject.activeInHierarchy)
                    Engine.CallMessage(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }
}
