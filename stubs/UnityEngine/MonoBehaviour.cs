// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.MonoBehaviour (Invoke and
// InvokeRepeating by name on scaled time, coroutines by IEnumerator or by name, print).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal class Invocation
        {
            public string name;
            public float time;
            public float repeat = -1f;
        }

        internal List<Invocation> m_Invokes = new List<Invocation>();
        internal List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal bool m_Started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void Invoke(string methodName, float time)
        {
            m_Invokes.Add(new Invocation { name = methodName, time = Time.time + time });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // The repeat rate is stored as given, even zero or less; Unity rejects such a rate
            // with an exception.
            m_Invokes.Add(new Invocation { name = methodName, time = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            m_Invokes.Clear();
        }

        public void CancelInvoke(string methodName)
        {
            m_Invokes.RemoveAll(i => i.name == methodName);
        }

        public bool IsInvoking(string methodName)
        {
            return m_Invokes.Exists(i => i.name == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.Call(this, methodName, value, value != null) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
            {
                if (c.m_MethodName == methodName)
                    Coroutines.Stop(c);
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray())
                Coroutines.Stop(c);
        }
    }
}
