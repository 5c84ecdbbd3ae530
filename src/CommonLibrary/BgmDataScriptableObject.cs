/*
 * Asset type that holds one background music clip and two timing values, the intro length and the
 * length up to the loop's end, all exposed read-only. Assets of this type are made from the
 * editor's Create menu.
 */
using UnityEngine;

namespace CommonLibrary
{
    /// <summary>
    /// An order of 10000 puts this entry near the bottom of the Create menu.
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/BgmDataScriptableObject", fileName = "BgmDataScriptableObject", order = 10000)]
    public class BgmDataScriptableObject : ScriptableObject
    {
        [SerializeField,Header("BGMデータ")]
        private AudioClip bgm;

        [SerializeField, Header("イントロの長さ")]
        private float introLength;

        [SerializeField, Header("ループする最後までの長さ")]
        private float endLength;


        public AudioClip Bgm
        {
            get
            {
                return bgm;
            }
        }

        public float IntroLength
        {
            get
            {
                return introLength;
            }
        }

        public float EndLength
        {
            get
            {
                return endLength;
            }
        }
    }
}
