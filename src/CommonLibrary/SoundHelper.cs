/*
 * Plays sound effects through the shared SoundManager and records each AudioSource it returns, so
 * OnStopSoundAll can stop them together and empty the list. Every entry point returns early when
 * IsDestroy reports the component gone.
 */
namespace CommonLibrary
{
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;

    /// <summary>
    /// サウンドヘルパークラス
    /// ⇒簡易サウンド機能
    /// ⇒BGMもしくはSEを一つのゲームオブジェクトで管理する
    /// ⇒再生中のサウンドはBGM、SE共に停止する
    /// </summary>
    public class SoundHelper : MonoBehaviour
    {
        private List<AudioSource> audioSourceList = new List<AudioSource>();

        // サウンドを鳴らすメソッド
        private void OnPlaySound(SoundData soundData)
        {
            if (this.IsDestroy())
            {
                return;
            }

            if (null == soundData)
            {
                return;
            }

            var audioSource = SingletonMonoBehaviour<SoundManager>.Instance.PlaySe(soundData);
            // The Contains check stops a source from being listed twice when the manager hands
            // back one it returned before.
            if (!this.audioSourceList.Contains(audioSource))
            {
                this.audioSourceList.Add(audioSource);
            }
        }

        // BGMのボリュームを一時的に変更するメソッド
        private void OnChangeBgVolume(float volume)
        {
            if (this.IsDestroy())
            {
                return;
            }

            SingletonMonoBehaviour<SoundManager>.Instance.ChangeBgmVolume(volume);
        }

        public void OnStopSoundAll()
        {
            if (this.IsDestroy())
            {
                return;
            }
            foreach (var audioSource in this.audioSourceList)
            {
                // Entries may be destroyed or already finished sources, so those are skipped
                // rather than stopped.
                if (null != audioSource
                    && audioSource.isPlaying)
                {
                    audioSource.Stop();
                }
            }

            this.audioSourceList.Clear();
        }

        public bool IsDestroy()
        {
            // Unity's overloaded null comparison makes this true once the component has been
            // destroyed, even though the C# reference still exists.
            if (null == this || null == this.gameObject)
            {
                return true;
            }

            // リストのやり方次第ではnullにならないかもしれないので注意
            if (null == this.audioSourceList)
            {
                return true;
            }

            return false;
        }
    }
}
