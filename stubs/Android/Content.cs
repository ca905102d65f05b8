// Stand-in for Android.Content and Android.Content.PM: the context, intents and package info that
// the app uses, plain, served by the Device that was on when the context was made.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.Content
{
    public abstract class Context
    {
        public const string AlarmService = "alarm";
        public const string LocationService = "location";

        internal readonly Device Device = Device.Current;

        public Context ApplicationContext => Device.Application;

        public Android.Content.PM.PackageManager PackageManager => new Android.Content.PM.PackageManager(Device);

        public string PackageName => (string)Device.Manifest.Attribute("package");

        /// <summary>
        /// Any name but alarm gives the location manager, and each alarm request gives a new
        /// AlarmManager; Android returns the service named, or null for an unknown name.
        /// </summary>
        public object GetSystemService(string name) => name == AlarmService ? new AlarmManager(Device) : Device.Locations;

        public string GetString(int resId) => Device.GetString(resId);

        public void StartActivity(Intent intent)
        {
            Device.StartActivity(intent);
        }

        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }
    }

    public class Intent
    {
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraText = "android.intent.extra.TEXT";

        private readonly string _action;
        private readonly Android.Net.Uri _data;
        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();
        private string _type;

        internal readonly Type Component;
        internal ActivityFlags Flags;

        public Intent(Context packageContext, Type type)
        {
            // The package context is ignored and only the class is kept, whereas Android takes the
            // component's package from that context.
            Component = type;
        }

        public Intent(string action, Android.Net.Uri uri = null)
        {
            _action = action;
            _data = uri;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetType(string type)
        {
            _type = type;
            return this;
        }

        public Intent PutExtra(string name, object value)
        {
            _extras[name] = value;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title) => new Intent("android.intent.action.CHOOSER").PutExtra("android.intent.extra.INTENT", target).PutExtra("android.intent.extra.TITLE", title);

        public override string ToString()
        {
            string s = _action + (_type == null ? "" : " type=" + _type) + (_data == null ? "" : " data=" + _data);
            foreach (KeyValuePair<string, object> extra in _extras)
            {
                object value = extra.Value is string[] list ? "[" + string.Join(", ", list) + "]" : extra.Value is Intent ? "{" + extra.Value + "}" : "\"" + extra.Value + "\"";
                s += " " + extra.Key + "=" + value;
            }
            return s;
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTask = 0x8000,
        NewTask = 0x10000000
    }

    public class DialogClickEventArgs : EventArgs
    {
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public class PackageManager
    {
        private readonly Device _device;

        internal PackageManager(Device device) => _device = device;

        /// <summary>The package's info from the app's manifest.</summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo { VersionName = (string)_device.Manifest.Attributes().First(a => a.Name.LocalName == "versionName") };
    }

    public class PackageInfo
    {
        public string VersionName;
    }
}
