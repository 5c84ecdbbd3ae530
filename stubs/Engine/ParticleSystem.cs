// Stand-in for the Unity engine (no registry serves it): ParticleSystem, which emits nothing but
// plays on enable for its duration (a second of scaled time) and then stops.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float duration = 1f;

        [NonSerialized]
        private bool playing;
        [NonSerialized]
        private float elapsed;

        public bool isPlaying => playing;

        public void Play()
        {
            playing = true;
            elapsed = 0f;
        }

        public void Stop()
        {
            playing = false;
        }

        // Play on awake: every time the object becomes active.
        private void OnEnable()
        {
            Play();
        }

        internal override void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            if (!playing)
            {
                return;
            }
            elapsed += deltaTime;
            if (elapsed >= duration)
            {
                Stop();
            }
        }
    }
}
