// Part of the engine stand-in (stubs/UnityEngine): stands in for ParticleSystem (Shuriken) and the legacy
// ParticleEmitter. Nothing is drawn: they keep their settings and play state.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public bool isPaused { get; private set; }
        public bool enableEmission { get; set; } = true;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float time { get; set; }
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public float emissionRate { get; set; } = 10f;
        public float playbackSpeed { get; set; } = 1f;
        public int particleCount { get { return 0; } }

        ParticleSystem[] Tree(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.isPlaying = true; p.isPaused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.isPlaying = false; p.time = 0f; } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Tree(withChildren)) { p.isPlaying = false; p.isPaused = true; } }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { time += t; }
        public void Simulate(float t, bool withChildren) { time += t; }
        public void Emit(int count) { }
        public bool IsAlive() { return isPlaying; }
        public bool IsAlive(bool withChildren) { return isPlaying; }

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
        public bool emit { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public bool enabled { get; set; } = true;
        public int particleCount { get { return 0; } }

        public void Emit() { }
        public void Emit(int count) { }
        public void ClearParticles() { }
    }
}
