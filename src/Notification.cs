/*
 * Reschedules the app's local notifications each time this component starts. All pending ones are
 * cancelled first. Then three daily reminders and one later reminder are queued through
 * NotificationManager, each at 9:00 local time and passed as a delay from now.
 */
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using System;

public class Notification : MonoBehaviour
{
    private const string APP_NAME = "Color Routes";
    private const string DAILY_REWARD = "How are you today? Pass any level?";
    private const string COME_BACK = "Too hard for you? Hahaha";

    void Start()
    {
        NotificationManager.CancelAll();
        NotiDailyReward();
        NotiComeback();
    }

    private void NotiDailyReward()
    {
        PostNotificationNext3Days(9, 0, APP_NAME, DAILY_REWARD);
    }

    private void NotiComeback()
    {
        PostNotificationAfter2Days(9, 0, APP_NAME, COME_BACK);
    }

    private void PostNotificationNext3Days(int hour, int minute, string title, string message)
    {
        // If the hour is still before 9 the first reminder is today; otherwise it starts tomorrow.
        // Called at 10:30, reminders fall at 9:00 on the next three days; called at 8:00, they
        // fall at 9:00 today and the next two days.
        var temp = DateTime.Now;
        if (DateTime.Now.Hour >= hour)
        {
            temp = DateTime.Now.AddDays(1);
        }

        // Seconds and smaller parts are zeroed, and the delay passed on is this time minus now.
        temp = new DateTime(temp.Year, temp.Month, temp.Day, hour, minute, 0);
        NotificationManager.SendWithAppIcon(temp - DateTime.Now, title, message, Color.green, NotificationIcon.Bell);

        temp = temp.AddDays(1);
        NotificationManager.SendWithAppIcon(temp - DateTime.Now, title, message, Color.green, NotificationIcon.Bell);

        temp = temp.AddDays(1);
        NotificationManager.SendWithAppIcon(temp - DateTime.Now, title, message, Color.green, NotificationIcon.Bell);
    }

    private void PostNotificationAfter2Days(int hour, int minute, string title, string message)
    {
        var temp = DateTime.Now;
        // Called at or after 9:00, the reminder is two days out at 9:00. Called before 9:00, it
        // stays on today, for example one hour ahead when called at 8:00.
        if (DateTime.Now.Hour >= hour)
        {
            temp = DateTime.Now.AddDays(2);
        }

        temp = new DateTime(temp.Year, temp.Month, temp.Day, hour, minute, 0);
        NotificationManager.SendWithAppIcon(temp - DateTime.Now, title, message, Color.green, NotificationIcon.Bell);
    }
}
