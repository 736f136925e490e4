// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Object, the base of every
// engine object (name, instance id, Destroy, Instantiate, Find, the "destroyed equals null" comparison).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId = 1;
        internal bool m_Destroyed;
        internal bool m_DontDestroyOnLoad;
        int m_Id = s_NextId++;

        internal Object ShallowCopy()
        {
            Object o = (Object)MemberwiseClone();
            o.m_Id = s_NextId++;
            o.m_DontDestroyOnLoad = false;
            return o;
        }
        string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int GetInstanceID()
        {
            return m_Id;
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object o)
        {
            if (o == null)
                return IsNull(this);
            return ReferenceEquals(this, o);
        }

        public override int GetHashCode()
        {
            return m_Id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target))
                return;
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (go != null)
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            else
                target.m_DontDestroyOnLoad = true;
        }
    }

    [Flags]
    public enum HideFlags
    {
    }
}
