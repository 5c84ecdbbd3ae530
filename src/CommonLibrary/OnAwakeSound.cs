/*
 * When the object starts, asks the shared SoundManager to play the assigned sound at this
 * transform, looping if set; a SoundManager must exist by then.
 */
namespace CommonLibrary
{
    using UnityEngine;

    /// <summary>
    /// OnAwake時に音を鳴らすクラス
    /// </summary>
    public class OnAwakeSound : MonoBehaviour
    {
        [SerializeField] private SoundData soundData;
        [SerializeField] private bool loop;

        // Use this for initialization
        void Start()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play3DSound(this.soundData, this.transform, this.loop);
        }
    }
}
