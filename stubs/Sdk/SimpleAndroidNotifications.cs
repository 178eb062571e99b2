// Stand-in for Simple Android Notifications: each scheduled or cancelled notification is recorded
// and logged; nothing reaches a device.
using System;
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications.Enums;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationIcon { Bell, Clock, Event, Heart, IconBlack, Message, Star }
}

namespace Assets.SimpleAndroidNotifications
{
    public class ScheduledNotification
    {
        public int Id;
        public TimeSpan Delay;
        public string Title, Message;
    }

    public static class NotificationManager
    {
        /// <summary>Notifications scheduled and not cancelled.</summary>
        public static readonly List<ScheduledNotification> Scheduled = new List<ScheduledNotification>();
        static readonly System.Random ids = new System.Random();
        static NotificationManager() => Engine.OnReset += () => Scheduled.Clear();

        /// <summary>
        /// smallIconColor, smallIcon and silent are ignored in this stub; the plugin applies them
        /// to the Android notification it posts.
        /// </summary>
        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell, bool silent = false)
        {
            int id = ids.Next(1, int.MaxValue);
            Scheduled.Add(new ScheduledNotification { Id = id, Delay = delay, Title = title, Message = message });
            Debug.Log($"Notification {id} scheduled in {delay}: {title}: {message}");
            return id;
        }

        public static void Cancel(int id)
        {
            Scheduled.RemoveAll(n => n.Id == id);
            Debug.Log($"Notification {id} cancelled");
        }
    }
}
