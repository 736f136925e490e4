// Part of the engine stand-in (stubs/UnityEngine): stands in for Unity's coroutines (Coroutine,
// YieldInstruction, WaitForSeconds, AsyncOperation) and runs them, after Update.
// Yields understood: null or any other value (next frame), WaitForSeconds (scaled time), a WWW or
// AsyncOperation (until isDone), a Coroutine or IEnumerator (until it ends).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// In this stub m_Done starts true, so a plain AsyncOperation counts as finished at once
        /// and a coroutine that yields one resumes on the next frame, unless a subclass overrides
        /// isDone; Unity's isDone stays false until the underlying load or request completes.
        /// </summary>
        internal bool m_Done = true;

        public virtual bool isDone
        {
            get { return m_Done; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal object m_Wait;          // what the routine waits for (null: the next frame)
        internal float m_WaitUntil;
        internal int m_WaitFrame;
        internal Coroutine m_Waiter;     // a coroutine waiting for this one to end

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        static List<Coroutine> s_All = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null)
                return null;
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            c.m_MethodName = name;
            owner.m_Coroutines.Add(c);
            s_All.Add(c);
            Step(c);
            return c;
        }

        public static void Clear()
        {
            s_All.Clear();
        }

        public static void Stop(Coroutine c)
        {
            if (c.m_Done)
                return;
            c.m_Done = true;
            s_All.Remove(c);
            if (c.m_Owner != null)
                c.m_Owner.m_Coroutines.Remove(c);
        }

        static void Finish(Coroutine c)
        {
            Stop(c);
            Coroutine w = c.m_Waiter;
            if (w != null && !w.m_Done && w.m_Wait == c)
            {
                w.m_Wait = null;
                Step(w);
            }
        }

        // Runs the routine up to its next yield and records what it waits for.
        static void Step(Coroutine c)
        {
            while (true)
            {
                bool more;
                try
                {
                    more = c.m_Routine.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.ReportException(e);
                    more = false;
                }
                if (c.m_Done)
                    return;
                if (!more)
                {
                    Finish(c);
                    return;
                }
                object y = c.m_Routine.Current;
                Coroutine child = y as Coroutine;
                if (child == null && y is IEnumerator)
                {
                    child = Start(c.m_Owner, (IEnumerator)y, null);
                    if (child == null)
                        continue;
                }
                if (child != null)
                {
                    if (child.m_Done)
                        continue;
                    child.m_Waiter = c;
                    c.m_Wait = child;
                    return;
                }
                c.m_Wait = y;
                c.m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds)
                    c.m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            object w = c.m_Wait;
            if (w is Coroutine)
                return false;
            if (Time.frameCount <= c.m_WaitFrame)
                return false;
            if (w is WaitForSeconds)
                return Time.time + 1E-4f >= c.m_WaitUntil;
            if (w is WWW)
                return ((WWW)w).isDone;
            if (w is AsyncOperation)
                return ((AsyncOperation)w).isDone;
            return true;
        }

        public static void Resume()
        {
            foreach (Coroutine c in s_All.ToArray())
            {
                if (c.m_Done)
                    continue;
                if (c.m_Owner.m_Destroyed)
                {
                    Stop(c);
                    continue;
                }
                if (Ready(c))
                    Step(c);
            }
        }
    }
}
