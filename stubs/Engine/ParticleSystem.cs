// Stand-in for the Unity engine (no registry serves it): ParticleSystem, which emits nothing but
// plays on enable for `duration` seconds (scaled time) and then stops.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float durationSeconds = 1f;

        [NonSerialized]
        private bool playing;
        [NonSerialized]
        private float elapsed;

        public float duration
        {
            get { return durationSeconds; }
            set { durationSeconds = value; }
        }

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
            if (elapsed >= durationSeconds)
            {
                Stop();
            }
        }
    }
}
