// Part of the engine stand-in (stubs/UnityEngine): stands in for AudioSource, AudioClip and AudioListener.
// Nothing is heard: a source keeps the settings the scripts give it; Play has nothing to play.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }

        public void Play()
        {
        }
    }

    public class AudioListener : Behaviour
    {
    }
}
