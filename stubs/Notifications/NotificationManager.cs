// Stand-in for Simple Android Notifications (namespace Assets.SimpleAndroidNotifications): the
// device's notification scheduler. Nothing is shown; scheduled notifications are kept in memory
// (NotificationManager.Scheduled). The plug-in's NotificationIcon enum ships with the game's
// sources, so it is not declared here; SmallIcon takes it as a System.Enum.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound;
        public bool Vibrate;
        public bool Light;
        public Enum SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
    }

    public static class NotificationManager
    {
        private static readonly List<NotificationParams> Pending = new List<NotificationParams>();

        /// <summary>Read surface: the notifications scheduled and not cancelled, in order.</summary>
        public static IReadOnlyList<NotificationParams> Scheduled => Pending;

        /// <summary>Schedules the notification and returns its id.</summary>
        public static int SendCustom(NotificationParams notificationParams)
        {
            Pending.Add(notificationParams);
            Debug.Log($"Notification scheduled: '{notificationParams.Title}' in {notificationParams.Delay}");
            return notificationParams.Id;
        }

        public static void CancelAll() => Pending.Clear();
    }
}
