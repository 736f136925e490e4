// Part of the engine stand-in (stubs/UnityEngine): stands in for Animation, AnimationState, AnimationClip,
// AnimationCurve and Keyframe. Nothing is drawn: an Animation keeps its states (by clip name) and their
// time; a played state advances with scaled time each frame and stops at its end unless it loops.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }

        public void AddEvent(AnimationEvent evt)
        {
        }
    }

    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public class AnimationState
    {
        internal bool m_Playing;

        internal object MemberwiseCopy()
        {
            return MemberwiseClone();
        }

        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; } = 1f;
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }

        public float length
        {
            get { return clip == null ? 0f : clip.length; }
        }

        public float normalizedTime
        {
            get { return length == 0f ? 0f : time / length; }
            set { time = value * length; }
        }

        public float normalizedSpeed
        {
            get { return length == 0f ? 0f : speed / length; }
            set { speed = value * length; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public bool cullingType { get; set; }

        // A state that was never added stands for a clip of the prefab's art: it is made on first use.
        public AnimationState this[string name]
        {
            get { return State(name, true); }
        }

        AnimationState State(string name, bool create)
        {
            foreach (AnimationState s in m_States)
            {
                if (s.name == name)
                    return s;
            }
            if (!create)
                return null;
            AnimationClip c = new AnimationClip();
            c.name = name;
            AddClip(c, name);
            return m_States[m_States.Count - 1];
        }

        // After Instantiate: the copy gets states of its own.
        internal void CopyStates()
        {
            List<AnimationState> copies = new List<AnimationState>();
            foreach (AnimationState s in m_States)
                copies.Add((AnimationState)s.MemberwiseCopy());
            m_States = copies;
        }

        public int GetClipCount()
        {
            return m_States.Count;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = State(newName, false);
            if (s == null)
            {
                s = new AnimationState { name = newName, wrapMode = wrapMode };
                m_States.Add(s);
            }
            s.clip = clip;
        }

        public void RemoveClip(string clipName)
        {
            m_States.RemoveAll(s => s.name == clipName);
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState s = State(name, false);
            return s == null ? null : s.clip;
        }

        public bool isPlaying
        {
            get { return m_States.Exists(s => s.m_Playing); }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s = State(name, false);
            return s != null && s.m_Playing;
        }

        public bool Play()
        {
            return clip != null ? Play(clip.name) : m_States.Count > 0 && Play(m_States[0].name);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            return clip != null && Play(clip.name, mode);
        }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState s = this[animation];
            foreach (AnimationState o in m_States)
            {
                if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer))
                    StopState(o);
            }
            s.time = 0f;
            s.enabled = true;
            s.m_Playing = true;
            return true;
        }

        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            Play(animation, mode);
        }

        public AnimationState PlayQueued(string animation)
        {
            Play(animation);
            return this[animation];
        }

        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            return PlayQueued(animation);
        }

        public void Blend(string animation)
        {
        }

        public void Blend(string animation, float targetWeight)
        {
        }

        public void Blend(string animation, float targetWeight, float fadeLength)
        {
        }

        static void StopState(AnimationState s)
        {
            s.m_Playing = false;
            s.enabled = false;
            s.time = 0f;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_States)
                StopState(s);
        }

        public void Stop(string name)
        {
            AnimationState s = State(name, false);
            if (s != null)
                StopState(s);
        }

        public void Rewind()
        {
            foreach (AnimationState s in m_States)
                s.time = 0f;
        }

        public void Rewind(string name)
        {
            AnimationState s = State(name, false);
            if (s != null)
                s.time = 0f;
        }

        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return m_States.ToArray().GetEnumerator();
        }

        internal override void EngineTick()
        {
            if (!enabled)
                return;
            foreach (AnimationState s in m_States)
            {
                if (!s.m_Playing)
                    continue;
                s.time += Time.deltaTime * s.speed;
                WrapMode w = s.wrapMode == WrapMode.Default ? wrapMode : s.wrapMode;
                if (s.time >= s.length && w != WrapMode.Loop && w != WrapMode.PingPong && w != WrapMode.ClampForever)
                    StopState(s);
            }
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public int tangentMode { get; set; }
    }

    // A curve of Hermite segments between its keys (tangents as given), clamped at both ends.
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
        }

        public AnimationCurve()
        {
            keys = new Keyframe[0];
        }

        public int length
        {
            get { return keys.Length; }
        }

        public Keyframe this[int index]
        {
            get { return keys[index]; }
        }

        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        public int AddKey(Keyframe key)
        {
            List<Keyframe> list = new List<Keyframe>(keys);
            int i = 0;
            while (i < list.Count && list[i].time < key.time)
                i++;
            list.Insert(i, key);
            keys = list.ToArray();
            return i;
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0f;
            if (time <= keys[0].time)
                return keys[0].value;
            Keyframe last = keys[keys.Length - 1];
            if (time >= last.time)
                return last.value;
            for (int i = 0; i < keys.Length - 1; i++)
            {
                Keyframe a = keys[i], b = keys[i + 1];
                if (time > b.time)
                    continue;
                float dt = b.time - a.time;
                if (dt <= 0f)
                    return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * dt * a.outTangent
                    + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return last.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
