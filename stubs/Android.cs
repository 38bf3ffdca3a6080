// Stand-ins for the Android device plug-ins: AndroidNativeAudio (a pool of loaded samples; play
// prints the file played) and Assets.SimpleAndroidNotifications (prints what is scheduled and when).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AndroidNativeAudio
{
    private static readonly Dictionary<int, string> samples = new Dictionary<int, string>();
    private static int lastId;

    public static void makePool(int maxStreams) => samples.Clear();
    public static void releasePool() => samples.Clear();
    public static void unload(int fileID) => samples.Remove(fileID);

    public static int load(string audioFile)
    {
        samples[++lastId] = audioFile;
        return lastId;
    }

    public static void play(int fileID)
    {
        if (samples.TryGetValue(fileID, out var file)) Console.WriteLine("sound: " + file);
    }
}

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell }

    public static class NotificationManager
    {
        public static void CancelAll() => Console.WriteLine("notifications: all cancelled");

        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon) =>
            Console.WriteLine("notification at " + (DateTime.Now + delay).ToString("yyyy-MM-dd HH:mm") + ": " + title + ": " + message);
    }
}
