// Stand-in for the local notifications plug-in (LocalNotification), which cannot be had here: scheduled notifications are logged.
using System;
using UnityEngine;

public static class LocalNotification
{
    public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon, string soundName, string channel)
    {
        Debug.Log("Notification " + id + " in " + delay + ": " + title + " / " + message);
    }
}
