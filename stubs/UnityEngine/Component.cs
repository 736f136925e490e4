// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Component and
// UnityEngine.Behaviour (the owner object, GetComponent and kin, messages, the Unity 4 shortcuts, enabled).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;

        // Per-frame work of the engine's own components (animation, audio), run after the scripts' Update.
        internal virtual void EngineTick()
        {
        }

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

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponent<T>() where T : Component { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public Component GetComponentInChildren(Type type) { return m_GameObject.GetComponentInChildren(type); }
        public T GetComponentInChildren<T>() where T : Component { return m_GameObject.GetComponentInChildren<T>(); }
        public Component GetComponentInParent(Type type) { return m_GameObject.GetComponentInParent(type); }
        public T GetComponentInParent<T>() where T : Component { return m_GameObject.GetComponentInParent<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T[] GetComponents<T>() where T : Component { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponentsInChildren(Type type) { return m_GameObject.GetComponentsInChildren(type); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return m_GameObject.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() where T : Component { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
        public Renderer renderer { get { return m_GameObject.renderer; } }
        public Collider collider { get { return m_GameObject.collider; } }
        public Animation animation { get { return m_GameObject.animation; } }
        public Camera camera { get { return m_GameObject.camera; } }
        public AudioSource audio { get { return m_GameObject.audio; } }
        public ParticleSystem particleSystem { get { return m_GameObject.particleSystem; } }
        public ParticleEmitter particleEmitter { get { return m_GameObject.particleEmitter; } }
        public Light light { get { return m_GameObject.light; } }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
        public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
        public void BroadcastMessage(string methodName, object parameter) { m_GameObject.BroadcastMessage(methodName, parameter); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }
        public void SendMessageUpwards(string methodName) { m_GameObject.SendMessageUpwards(methodName); }
        public void SendMessageUpwards(string methodName, object value) { m_GameObject.SendMessageUpwards(methodName, value); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, value, options); }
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
