// Stand-in for the local notification plugin (LocalNotification): notifications are kept in a list and printed, not posted.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public enum AndroidSmallIcon { Crystal }

    public class Notification
    {
        public int Id;
        public long DelaySeconds;
    }

    // Notifications sent and not cancelled since.
    public static readonly List<Notification> Scheduled = new List<Notification>();

    public static void SendNotification(int id, long delaySeconds, string title, string message, AndroidSmallIcon smallIcon,
        Texture2D bigIcon, bool sound, bool vibrate)
    {
        Scheduled.Add(new Notification { Id = id, DelaySeconds = delaySeconds });
        Console.WriteLine("Notification " + id + " scheduled in " + delaySeconds + " s");
    }

    public static void CancelNotification(int id)
    {
        Console.WriteLine("Notification " + id + " cancelled");
        Scheduled.RemoveAll(notification => notification.Id == id);
    }

    public static void CancelAllNotifications()
    {
        Scheduled.Clear();
        Console.WriteLine("Notifications cancelled");
    }
}
