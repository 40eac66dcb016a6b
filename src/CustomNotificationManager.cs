/*
 * Schedules local Android notifications through the SimpleAndroidNotifications library, using a
 * manager object that is created on demand and kept across scene loads.
 */
using Assets.SimpleAndroidNotifications;
using UnityEngine;

public class CustomNotificationManager : MonoBehaviour
{
    static CustomNotificationManager instance;

    /// <summary>
    /// On first access, creates a GameObject carrying this component and marks it
    /// DontDestroyOnLoad, so later scene loads keep the same instance.
    /// </summary>
    public static CustomNotificationManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject manager = new GameObject();
                manager.name = "NotificationManager";
                instance = manager.AddComponent<CustomNotificationManager>();
                DontDestroyOnLoad(manager);
            }
            return instance;
        }
    }
    public void RequestNotificationPermission()
    {
   
    }

    /// <summary>
    /// Each notification gets a random id from 0 up to int.MaxValue - 1 and fires after the given
    /// delay, with sound, vibration and light turned off.
    /// </summary>
    public void AddNotification(string title, string body, System.TimeSpan time)
    {
      
        var notificationParams = new NotificationParams
        {
            Id = UnityEngine.Random.Range(0,int.MaxValue),
            Delay = time,
            Title = title,
            Message =  body,
            Ticker = "Drag Sim 2018",
            Sound = false,
            Vibrate = false,
            Light = false,
            SmallIcon = NotificationIcon.Clock,
            SmallIconColor = new Color(0, 0.5f, 0),
            LargeIcon = "app_icon"
         };

        NotificationManager.SendCustom(notificationParams);
    }

    public void CancelAll()
    {
        NotificationManager.CancelAll();
    }

    
}
