/*
 * Stores one sound's playback settings as an asset edited in the Unity inspector and exposes them
 * read-only to the playback code; the clip is the only value that code can replace, through
 * SetClip.
 */
namespace CommonLibrary
{
    using UnityEngine;
    using UnityEngine.Audio;

    /// <summary>
    /// サウンドデータ
    /// </summary>
    public class SoundData : ScriptableObject
    {
        [SerializeField] private AudioClip clip;            // 読み込みしているAudioClip
        [SerializeField] private AudioMixerGroup localMixerGroup;       // ローカルのMixerAudioSource
        [SerializeField] private bool isLoop;         // ループ

        /// <summary>
        /// Volume and pitch start at 1, so a newly created asset plays at its unchanged level and
        /// speed, while the fade times start at 0.
        /// </summary>
        [SerializeField] private float localVolume = 1f;// ローカルの音量
        [SerializeField] private float localPitch = 1f;// ローカルのピッチ
        [SerializeField] private float fadeInTime;      // フェードイン
        [SerializeField] private float fadeOutTime;     // フェードアウト

        public AudioClip Clip
        {
            get
            {
                return this.clip;
            }
        }

        public AudioMixerGroup LocalMixerGroup
        {
            get
            {
                return this.localMixerGroup;
            }
        }

        public bool IsLoop
        {
            get
            {
                return this.isLoop;
            }
        }

        public float LocalVolume
        {
            get
            {
                return this.localVolume;
            }
        }

        public float LocalPitch
        {
            get
            {
                return this.localPitch;
            }
        }

        public float FadeInTime
        {
            get
            {
                return this.fadeInTime;
            }
        }

        public float FadeOutTime
        {
            get
            {
                return this.fadeOutTime;
            }
        }

        /// <summary>
        /// Changes the clip on this shared asset object itself, so every user holding the same
        /// SoundData reference gets the new clip.
        /// </summary>
        public void SetClip(AudioClip clip)
        {
            this.clip = clip;
        }
    }
}
