// Part of the engine stand-in (stubs/UnityEngine): stands in for ParticleSystem (Shuriken) and the legacy
// ParticleEmitter. Nothing is drawn: they keep their settings and play state.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool enableEmission { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float time { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float playbackSpeed { get; set; } = 1f;

        ParticleSystem[] Tree(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.isPlaying = true; p.isPaused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.isPlaying = false; p.time = 0f; } }

        internal override void EngineTick()
        {
            if (!isPlaying)
                return;
            time += Time.deltaTime * playbackSpeed;
            if (!loop && time >= duration + startLifetime)
                isPlaying = false;
        }
    }

    public class ParticleEmitter : Component
    {
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
    }
}
