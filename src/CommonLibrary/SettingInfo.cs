/*
 * Serializable holder for three volume levels kept in private serialized fields so Unity's
 * serializer stores them; each starts at zero, and GameManager sets BGM and SE to 0.5 only when
 * nothing was saved.
 */
　using UnityEngine;
 namespace CommonLibrary
 {
 	[System.Serializable]
 	public class SettingInfo 
 	{
         [SerializeField]
         private float bgmVolume = 0f;
         [SerializeField]
         private float seVolume = 0f;
         [SerializeField]
         private float voiceVolume = 0f;
 
         public float BgmVolume
         {
             get { return bgmVolume; }
             set { bgmVolume = value; }
         }
         public float SeVolume
         {
             get { return seVolume; }
             set { seVolume = value; }
         }
         public float VoiceVolume
         {
             get { return voiceVolume; }
             set { voiceVolume = value; }
         }
 	}
 }
