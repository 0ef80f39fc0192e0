// Stand-in for the Android local-notification plugin (LocalPushNotification): the device's notifications
// are printed, not posted.
using UnityEngine;

/// <summary>
/// Local notifications of the device (Android): the device stand-in prints what it would post.
/// </summary>
public static class LocalPushNotification
{
    public class Action
    {
    }

    public static void ClearNotifications()
    {
        Debug.Log("[device] notifications cleared");
    }

    public static void SendNotification(int id, long delayMs, string title, string message, Color32 bgColor, bool sound, bool vibrate,
        bool lights, string smallIcon, string bigIcon, string channel, Action[] actions)
    {
        Debug.Log("[device] notification " + id + " in " + (delayMs / 1000) + " s: " + title + " - " + message);
    }
}
