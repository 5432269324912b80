// Stand-in for CrossPlatformManager, the phone's local notifications and icon badge (a device):
// it keeps what it was asked and prints one line a call to the engine's host log.
using System.Collections.Generic;
using UnityEngine;

public class CrossPlatformManager
{
    public static readonly CrossPlatformManager Instance = new CrossPlatformManager();

    // Seconds from now and text of each scheduled notification.
    public readonly List<KeyValuePair<int, string>> Notifications = new List<KeyValuePair<int, string>>();
    public int BadgeNumber;

    public void ScheduleLocalNotification(int seconds, string text)
    {
        Notifications.Add(new KeyValuePair<int, string>(seconds, text));
        Engine.Print("notification in " + seconds + " s: " + text);
    }

    public void ClearAllLocalNotifications()
    {
        Notifications.Clear();
        Engine.Print("notifications cleared");
    }

    public void SetApplicationIconBadgeNumber(int n)
    {
        BadgeNumber = n;
        Engine.Print("icon badge " + n);
    }
}
