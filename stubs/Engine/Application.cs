// Stand-in for the Unity engine (no registry serves it): Application, SystemLanguage and Debug
// (which prints).
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        Japanese = 22,
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;

        /// <summary>
        /// Only prints the URL here; Unity opens it in the default browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }
}
