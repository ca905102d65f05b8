// Stand-in for Android.App: the activity, application and service classes, dialogs and alarms that
// the app uses, plain, run by the Device.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Activity : Context
    {
        internal View Content;
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal PopupMenu Popup;

        public Application Application => Device.Application;

        public LayoutInflater LayoutInflater => new LayoutInflater(this);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        internal void Create()
        {
            // Runs OnCreate with a null bundle and then OnResume, skipping the OnStart step that
            // Android calls between them.
            OnCreate(null);
            OnResume();
        }

        internal void Resume() => OnResume();

        public void SetContentView(int layoutResID) => Content = Device.Inflate(layoutResID, this);

        public T FindViewById<T>(int id) where T : View => Content?.FindViewById<T>(id);

        public void RunOnUiThread(Action action)
        {
            if (Device.OnUiThread)
            {
                action();
            }
            else
            {
                Device.Post(action);
            }
        }
    }

    public class Application : Context
    {
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        public virtual void OnCreate()
        {
        }
    }

    public abstract class Service : Context
    {
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

        public abstract IBinder OnBind(Intent intent);

        public void StopSelf() => Device.StopService(this);
    }

    public enum StartCommandResult
    {
        Sticky = 1,
        NotSticky = 2
    }

    public enum StartCommandFlags
    {
        None = 0
    }

    public abstract class Dialog
    {
        protected readonly Activity _owner;

        protected Dialog(Context context) => _owner = (Activity)context;

        public void Show() => _owner.Dialogs.Add(this);

        public void Dismiss() => _owner.Dialogs.Remove(this);
    }

    public class AlertDialog : Dialog
    {
        private string _title;
        private string _message;
        private string _button;
        private EventHandler<DialogClickEventArgs> _handler;

        private AlertDialog(Context context) : base(context)
        {
        }

        internal void Ok()
        {
            Dismiss();
            _handler?.Invoke(this, new DialogClickEventArgs());
        }

        public override string ToString() => string.Format("dialog: {0}: \"{1}\" [{2}]", _title, _message.Replace("\n", "\\n"), _button);

        public class Builder
        {
            private readonly AlertDialog _dialog;

            public Builder(Context context) => _dialog = new AlertDialog(context);

            public Builder SetTitle(int titleId)
            {
                _dialog._title = _dialog._owner.GetString(titleId);
                return this;
            }

            public Builder SetMessage(string message)
            {
                _dialog._message = message;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog._button = text;
                _dialog._handler = handler;
                return this;
            }

            /// <summary>
            /// The flag is ignored here; Android's builder records it to decide whether back or an
            /// outside touch cancels the dialog.
            /// </summary>
            public Builder SetCancelable(bool cancelable) => this;

            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }
        }
    }

    public class ProgressDialog : Dialog
    {
        private string _message;

        public ProgressDialog(Context context) : base(context)
        {
        }

        public bool Indeterminate { get; set; }

        /// <summary>
        /// Ignored in this stub, as is SetCanceledOnTouchOutside below, while Android applies both
        /// to the dialog.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style)
        {
        }

        public void SetMessage(string message) => _message = message;

        public void SetCanceledOnTouchOutside(bool cancel)
        {
        }

        public override string ToString() => "progress: " + _message;
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0
    }

    public class PendingIntent
    {
        internal Intent Intent;

        /// <summary>
        /// The request code and flags are ignored, so CancelCurrent cancels nothing here, unlike
        /// Android, which cancels a matching pending intent before making the new one.
        /// </summary>
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Intent = intent };
    }

    public enum PendingIntentFlags
    {
        CancelCurrent = 0x10000000
    }

    public class AlarmManager
    {
        private readonly Device _device;

        internal AlarmManager(Device device) => _device = device;

        /// <summary>Starts the pending intent's service at the wall-clock time given in milliseconds.</summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation) => _device.SetAlarm(triggerAtMillis, operation);
    }

    public enum AlarmType
    {
        RtcWakeup = 0
    }

    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public class ApplicationAttribute : Attribute
    {
    }

    public class ServiceAttribute : Attribute
    {
    }
}
