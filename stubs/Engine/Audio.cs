// Stand-in for the Unity engine (no registry serves it): AudioClip (blank clips from Create),
// AudioSource (a playback position that advances with time), AudioListener.volume,
// AudioRolloffMode and UnityEngine.Audio.AudioMixerGroup. Nothing is heard.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private int sampleCount;
        private int sampleRate;

        private AudioClip()
        {
        }

        public int samples => sampleCount;
        public int frequency => sampleRate;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                sampleCount = lengthSamples,
                sampleRate = frequency,
            };
        }
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom,
    }

    public class AudioListener : Behaviour
    {
        // Global volume; Host.Reset sets it back to 1.
        public static float volume { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        private AudioClip audioClip;

        public bool loop;
        public float pitch = 1f;
        public float volume = 1f;
        public float spatialBlend;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
        public float maxDistance = 500f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        [NonSerialized]
        private bool playing;
        // Playback position in samples.
        [NonSerialized]
        private double position;

        // A new clip stops playback and rewinds.
        public AudioClip clip
        {
            get { return audioClip; }
            set
            {
                if (!ReferenceEquals(audioClip, value))
                {
                    audioClip = value;
                    playing = false;
                    position = 0;
                }
            }
        }

        public bool isPlaying => playing;

        public int timeSamples
        {
            get { return (int)position; }
            set { position = ClampPosition(value); }
        }

        public float time
        {
            get { return audioClip != null && audioClip.frequency > 0 ? (float)(position / audioClip.frequency) : 0f; }
            set { position = ClampPosition(audioClip != null ? (double)value * audioClip.frequency : 0); }
        }

        // Starts from the position set while stopped; a playing source starts over.
        public void Play()
        {
            if (playing)
            {
                position = 0;
            }
            playing = audioClip != null;
        }

        public void Stop()
        {
            playing = false;
            position = 0;
        }

        // Disabling a source stops it, as in the engine.
        private void OnDisable()
        {
            Stop();
        }

        private double ClampPosition(double samples)
        {
            int length = audioClip != null ? audioClip.samples : 0;
            return samples < 0 ? 0 : (samples >= length ? Math.Max(0, length - 1) : samples);
        }

        // Audio runs on real time, so the unscaled delta moves it (time scale does not).
        internal override void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            if (!playing || audioClip == null)
            {
                return;
            }
            position += (double)unscaledDeltaTime * audioClip.frequency * pitch;
            int length = audioClip.samples;
            if (position >= length)
            {
                if (loop && length > 0)
                {
                    position %= length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
