// Part of the engine stand-in (stubs/UnityEngine): stands in for ParticleSystem (Shuriken) and the legacy
// ParticleEmitter. Nothing is drawn: they keep their settings and play state.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool enableEmission { get; set; } = true;

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
                p.isPlaying = true;
        }
    }

    public class ParticleEmitter : Component
    {
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
    }
}
