/*
 * Launch activity that decides where the user goes on start. OnCreate registers metrics and
 * initializes the shared DBManager with a new DBConnection. It then schedules LocationService to
 * start about three seconds later and checks for a stored account. With no stored APIJsonResponse
 * rows the user goes to SetupActivity; otherwise the saved "user" record is decrypted, used to log
 * in again, and MainMenuActivity opens with the new token. The database must be initialized before
 * checkLogin, since checkLogin queries DBAccessor first.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using ActionRadar.Core.Concretes;
using Newtonsoft.Json;
using ActionRadar.Core.Patterns;
using ActionRadar.Core.Managers;
using Android.Runtime;
using Android.Graphics;
using ActionRadar.Core.Localization;
using Hummus.Core.Managing;
using ActionRadar.Core.Helpers;
using ActionaRadar.Core.Persistence;
using ActionRadar.Persistence;
using HockeyApp.Android;
using HockeyApp.Android.Metrics;
using ActionRadar.Droid.Services;

namespace ActionRadar.Droid.Activities
{
    [Activity(Label = "Action Radar", MainLauncher = true, Icon = "@drawable/icon", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class MainActivity : Activity
    {
        private ProgressDialog _progDiag;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);         
            MetricsManager.Register(this, Application);
            LazyStatic<DBManager>.Static.Init(new DBConnection());
            setupAlarm();
            checkLogin();
        }

        private void setupAlarm()
        {
            Intent intent = new Intent(this, typeof(LocationService));
            // Request code 1 with CancelCurrent cancels any earlier pending intent for the same
            // service, so each launch replaces the previous alarm instead of adding another.
            PendingIntent pintent = PendingIntent.GetService(this, 1, intent, PendingIntentFlags.CancelCurrent);

            AlarmManager alarm = (AlarmManager)GetSystemService(Context.AlarmService);
            // RtcWakeup uses wall-clock time and wakes the device; current milliseconds plus 3000
            // fires once, three seconds from now.
            alarm.Set(AlarmType.RtcWakeup, Java.Util.Calendar.Instance.TimeInMillis + 3000, pintent);
        }

        /// <summary>
        /// Runs unawaited from OnCreate, so the activity finishes creating while the login request
        /// is still in flight.
        /// </summary>
        private async void checkLogin()
        {
            if (LazyStatic<DBManager>.Static.DBAccessor.IsEmpty<APIJsonResponse>())
            {
                startIntent(typeof(SetupActivity));
            }
            else
            {
                try
                {
                    showProgressDialog(LazyStatic<Localization>.Static.Raw(LazyStatic<ResourceKeyNames>.Static.LoggingIn));
                    // The stored content is encrypted JSON of the User created in SetupActivity;
                    // it is decrypted, then deserialized to recover the saved credentials.
                    string str = LazyStatic<PersistenceManager>.Static.GetFirst("user").Content;
                    User user = JsonConvert.DeserializeObject<User>(LazyStatic<Hummus.Core.Security.Encrypter>.Static.Decrypt(str));
                    string response = await LazyStatic<UserAPIAccessor>.Static.Login(user.username, user.password);
                    APIResponseWrapper wrapper = new APIResponseWrapper(response);

                    if (wrapper.IsOK)
                    {
                        LazyStatic<SessionManager>.Static.Token = wrapper.LoginToken;
                        _progDiag.Dismiss();
                        startIntent(typeof(MainMenuActivity));
                    }
                    else
                    {
                        _progDiag.Dismiss();
                        MetricsManager.TrackEvent("Login failed. Recreating user account.");
                        startIntent(typeof(SetupActivity));
                    }
                }
                catch (Exception)
                {
                    _progDiag.Dismiss();
                    MetricsManager.TrackEvent("Recreating user account. Token couldn't be found.");
                    startIntent(typeof(SetupActivity));
                }
            }
        }

        private void startIntent(Type activity)
        {
            // Starting from the application context rather than an activity requires NewTask;
            // ClearTask removes this launcher screen from the back stack so Back does not return
            // to it.
            Intent intent = new Intent(this.ApplicationContext, activity);
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            this.StartActivity(intent);
        }

        private void showProgressDialog(string message)
        {
            this._progDiag = new ProgressDialog(this);
            this._progDiag.SetProgressStyle(ProgressDialogStyle.Spinner);
            this._progDiag.SetMessage(message);
            this._progDiag.Indeterminate = true;
            this._progDiag.SetCanceledOnTouchOutside(false);
            this._progDiag.Show();
        }
    }
}
