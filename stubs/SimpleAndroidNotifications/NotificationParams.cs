// Stand-in for Simple Android Notifications' NotificationParams (the Android notification service is not
// available here): the settings of one notification, taken by the stand-in NotificationManager.
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// Fields without an initializer keep their type defaults, so Delay is zero and the texts are
    /// null unless assigned.
    /// </summary>
    public class NotificationParams
    {
        public int Id;                              // Notification ID
        public System.TimeSpan Delay;               // Time from now
        public string Title;                        // Notification title (first line)
        public string Message;                      // Notification message (second line)
        public string Ticker;                       // Text in status bar when a notification is first issued
        public NotificationIcon SmallIcon;          // Notification small icon
        public Color SmallIconColor;                // Notification small icon color
        public string LargeIcon;                    // Notification large icon
        /// <summary>
        /// All three effects start enabled, so each must be set to false to turn it off.
        /// </summary>
        public bool Sound = true;                   // Notification sound enabled
        public bool Vibrate = true;                 // Notification vibrate enabled
        public bool Light = true;                   // Notification light enabled
    }
}
