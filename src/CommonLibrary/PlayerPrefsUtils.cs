using UnityEngine;

namespace CommonLibrary
{
    /// <summary>
    /// Saves a whole object as JSON under one PlayerPrefs key.
    /// </summary>
    public static class PlayerPrefsUtils
    {
        /// <summary>
        /// Returns null when nothing is saved under the key.
        /// </summary>
        public static T LoadClass<T>(string key) where T : class
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return null;
            }
            return JsonUtility.FromJson<T>(PlayerPrefs.GetString(key));
        }

        public static void SaveClass<T>(string key, T obj)
        {
            PlayerPrefs.SetString(key, JsonUtility.ToJson(obj));
            PlayerPrefs.Save();
        }
    }
}
