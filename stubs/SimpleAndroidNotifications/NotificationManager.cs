// Stand-in for Simple Android Notifications' NotificationManager and NotificationIcon (the Android
// notification service is not available here): scheduled notifications are kept in
// NotificationManager.Scheduled until cancelled.
using System.Collections.Generic;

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
            return notificationParams.Id;
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
        }
    }
}
