// Stand-in for HockeyApp, the crash and metrics service: it records and prints the events.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace HockeyApp.Android
{
    public static class CrashManager
    {
        public static void Register(Context context)
        {
            Console.WriteLine("HockeyApp: crash reports registered");
        }
    }
}

namespace HockeyApp.Android.Metrics
{
    public static class MetricsManager
    {
        /// <summary>Every event tracked since the process started.</summary>
        public static readonly List<string> Events = new List<string>();

        public static void Register(Context context, Application application)
        {
            Console.WriteLine("HockeyApp: metrics registered");
        }

        public static void TrackEvent(string eventName)
        {
            lock (Events)
            {
                Events.Add(eventName);
            }
            Console.WriteLine("HockeyApp event: " + eventName.Split('\n')[0]);
        }
    }
}
