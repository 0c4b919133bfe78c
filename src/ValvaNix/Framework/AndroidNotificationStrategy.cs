/*
 * Implements the notification strategy interface for Android by handing each call to the
 * SimpleAndroidNotifications NotificationManager; the members are explicit, so they are reachable
 * only through the interface.
 */
using System;
using Assets.SimpleAndroidNotifications;
using Assets.SimpleAndroidNotifications.Enums;
using UnityEngine;

namespace ValvaNix.Framework
{
    public class AndroidNotificationStrategy : INotificationStrategy
    {
        void INotificationStrategy.CancelAllLocalNotifications()
        {
            NotificationManager.CancelAll();
        }

        void INotificationStrategy.ClearAllLocalNotifications()
        {
            NotificationManager.CancelAllDisplayed();
        }

        void INotificationStrategy.ScheduleLocalNotification(string title, string message, DateTime showDate)
        {
            var timeSpan = showDate - DateTime.Now;
            // Rebuilds the delay from whole days, hours, minutes and seconds, dropping
            // milliseconds; for example, 1 day 2:03:04.500 becomes 1.02:03:04.
            NotificationManager.SendWithAppIcon(new TimeSpan(timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds), 
                                                title, message, Color.white, NotificationIcon.Basketball, false);
        }
    }
}
