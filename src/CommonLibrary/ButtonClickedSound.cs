/*
 * Plays the configured sound effect through the shared SoundManager on every click of the Button
 * on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace CommonLibrary
{
    /// <summary>
    /// RequireComponent makes sure the Button exists for the GetComponent call in Start.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ButtonClickedSound : MonoBehaviour
    {
        [SerializeField]
        private SoundData soundData;

        // Start is called before the first frame update
        void Start()
        {
            this.GetComponent<Button>().OnClickAsObservable()
                .Subscribe(x =>
                {
                    SoundManager.Instance.PlaySe(soundData);
                });
        }
    }
}
