// Stand-in for Simple Android Notifications' NotificationManager and NotificationIcon (the Android
// notification service is not available here): scheduled notifications are kept in
// NotificationManager.Scheduled until cancelled, and each schedule and cancel is logged.
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Clock
    }

    public static class NotificationManager
    {
        public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

        public static int SendCustom(NotificationParams notificationParams)
        {
            Scheduled.Add(notificationParams);
            Debug.Log("Notification scheduled: " + notificationParams.Title + ", " + notificationParams.Message + ", in " + notificationParams.Delay);
            return notificationParams.Id;
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
            Debug.Log("Notifications cancelled");
        }
    }
}
