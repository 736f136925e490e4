// Part of the engine stand-in (stubs/UnityEngine): stands in for Animation, AnimationState,
// AnimationCurve and Keyframe. Nothing is drawn or played: an Animation keeps its states (by clip
// name) and the settings the scripts give them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationState
    {
        internal object MemberwiseCopy()
        {
            return MemberwiseClone();
        }

        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }

        // The clips are the prefabs' art, which is not here: each lasts one second.
        public float length
        {
            get { return 1f; }
        }
    }

    public class Animation : Behaviour
    {
        List<AnimationState> m_States = new List<AnimationState>();

        // A state that was never added stands for a clip of the prefab's art: it is made on first use.
        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in m_States)
                {
                    if (s.name == name)
                        return s;
                }
                AnimationState made = new AnimationState { name = name };
                m_States.Add(made);
                return made;
            }
        }

        // After Instantiate: the copy gets states of its own.
        internal void CopyStates()
        {
            List<AnimationState> copies = new List<AnimationState>();
            foreach (AnimationState s in m_States)
                copies.Add((AnimationState)s.MemberwiseCopy());
            m_States = copies;
        }

        public bool Play(string animation)
        {
            return this[animation] != null;
        }

        public bool Play(string animation, PlayMode mode)
        {
            return this[animation] != null;
        }

        public void Stop()
        {
        }

        public void Stop(string name)
        {
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    // A curve of Hermite segments between its keys (tangents as given), clamped at both ends.
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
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
    }
}
