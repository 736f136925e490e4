// Part of the engine stand-in (stubs/UnityEngine): stands in for AudioSource, AudioClip and AudioListener.
// Nothing is heard: a source keeps its settings and "plays" its clip for the clip's length in scaled time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        public int samples { get { return (int)(length * frequency); } }
        public int channels { get; set; } = 2;
        public int frequency { get; set; } = 44100;
        public bool isReadyToPlay { get { return true; } }
    }

    public class AudioSource : Behaviour
    {
        float m_Left;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float time { get; set; }
        public int priority { get; set; } = 128;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public float panLevel { get; set; } = 1f;
        public float pan { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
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

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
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
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
