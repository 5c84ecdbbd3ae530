using UnityEngine;
#if UNITY_IOS
using UnityEngine.iOS;
#endif
namespace CommonLibrary
{
    /// <summary>
    /// Local notification manager.ローカル通知管理
    /// </summary>
    public class LocalNotificationManager : MonoBehaviour
    {
        #region Android
        /// <summary>
        /// Sends the notification.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="interval">Interval.</param>
        public static void SendNotification(string message, int interval)
        {
            using (var pluginClass = new AndroidJavaClass("jp.milt.flameandice3d.LocalNotification"))
            {
                pluginClass.CallStatic("sendNotification", interval, 1, message);
            }
        }
        /// <summary>
        /// Clears the notification.
        /// </summary>
        public static void ClearNotification()
        {
            using (var pluginClass = new AndroidJavaClass("jp.milt.flameandice3d.LocalNotification"))
            {
                pluginClass.CallStatic("clearNotification", 1);
            }
        }
        #endregion

    }
}
