// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Transform (hierarchy,
// Find/FindChild by path, local and world position, rotation and scale, foreach over the children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition = Vector3.zero;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        // Hierarchy

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent)
                return;
            // As in Unity, no transform becomes a child of itself or of one of its own children.
            for (Transform t = p; t != null; t = t.m_Parent)
            {
                if (t == this)
                    return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool was = m_GameObject.activeInHierarchy;
            if (m_Parent != null)
                m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null)
                p.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            bool now = m_GameObject.activeInHierarchy;
            if (was != now)
                Engine.ActiveChanged(m_GameObject, now);
        }

        static float Div(float a, float b)
        {
            return b == 0f ? a : a / b;
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null)
                    t = t.m_Parent;
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        /// <summary>
        /// The children are copied before the enumeration starts, so a foreach sees them as they
        /// were when it began, even if a child is moved, added or removed during the loop. Unity's
        /// enumerator instead reads the live child list by index on each step.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }

        public Transform Find(string name)
        {
            // In Unity, Find gives null for a child that doesn't exist. Here, on a placeholder
            // object, the missing child is created and returned instead.
            return FindPath(name, m_GameObject.m_Placeholder);
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        // Finds a child by path "a/b/c"; on a placeholder object a missing child is added (see Placeholders.cs).
        internal Transform FindPath(string path, bool addMissing)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform next = null;
                foreach (Transform c in t.m_Children)
                {
                    if (c.m_GameObject.name == part && !c.m_Destroyed)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    if (!addMissing)
                        return null;
                    next = Placeholders.AddChild(t.m_GameObject, part);
                    // A child named by path is the prefab's own: it does not count toward the fill depth.
                    next.m_GameObject.m_PlaceholderDepth = t.m_GameObject.m_PlaceholderDepth;
                }
                t = next;
            }
            return t;
        }

        // Local values

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        // World values

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? local : m_Parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null)
                p = m_Parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        public void Rotate(Vector3 eulerAngles)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles);
        }
    }
}
