/*
 * Shared PlayerPrefs key strings for the stored player info and settings.
 */
using UnityEngine;

namespace CommonLibrary
{
    public class Define
    {
        public static readonly string PLAYERPREFS_KEY_PLAYERINFO = "PlayerPrefsKeyPlayerInfo";

        public static readonly string PLAYERPREFS_KEY_SETTING = "PlayerPrefsKeySetting";
    }
}
