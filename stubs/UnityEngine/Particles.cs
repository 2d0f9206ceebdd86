// Stand-in for Unity's ParticleSystem: play state only; no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;
        public bool isPaused { get; private set; }
        public bool isEmitting { get; private set; } = true;

        public void Play(bool withChildren = true) { isPlaying = isEmitting = true; isPaused = false; }
        public void Pause() { isPlaying = isEmitting = false; isPaused = true; }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { isPlaying = isEmitting = isPaused = false; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
}
