// Part of the engine stand-in (stubs/UnityEngine): stands in for AudioSource, AudioClip and AudioListener.
// Nothing is heard: a source keeps its settings and "plays" its clip for the clip's length in scaled time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        float m_Left;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        public int priority { get; set; } = 128;
        public AudioRolloffMode rolloffMode { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            time = 0f;
            m_Left = clip == null ? 0f : clip.length;
        }

        public void Play(ulong delay)
        {
            Play();
        }

        public void Stop()
        {
            isPlaying = false;
        }

        internal override void EngineTick()
        {
            if (!isPlaying || !enabled)
                return;
            time += Time.deltaTime;
            m_Left -= Time.deltaTime;
            if (m_Left <= 0f)
            {
                if (loop && clip != null)
                {
                    time = 0f;
                    m_Left = clip.length;
                }
                else
                    isPlaying = false;
            }
        }
    }

    public class AudioListener : Behaviour
    {
    }
}
