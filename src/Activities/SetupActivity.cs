/*
 * First-run screen that creates an account on the server. OnCreate flags the session as first time
 * and shows a localized status. createAccount then generates credentials for a new User and posts
 * them with the Android API key. On success the user is saved encrypted under "user", login
 * obtains a session token, persistence runs and WelcomeActivity opens. Any error shows an alert
 * and leaves the activity on this screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Util;
using Android.Graphics;
using ActionRadar.Core.Concretes;
using Newtonsoft.Json;
using ActionRadar.Core.Managers;
using ActionRadar.Core.Patterns;
using ActionRadar.Core.Responses;
using ActionRadar.UI.Views;
using ActionRadar.Droid.Concretes;
using Hummus.Core.Managing;
using Android.Net;
using Hummus.Core.Security;
using ActionRadar.Core.Security;
using ActionRadar.Core.Localization;
using ActionRadar.Core.Helpers;
using HockeyApp.Android;
using HockeyApp.Android.Metrics;


namespace ActionRadar.Droid.Activities
{
    [Activity(Label = "SetupActivity", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class SetupActivity : Activity
    {
        private ProgressBar _progBar;
        private MainTextView _statusText;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Setup);
            // Set on every entry, including when MainActivity sends the user back here after a
            // failed login.
            LazyStatic<SessionManager>.Static.FirstTime = true;
            this.setupViews();
            this.localize();
            this.createAccount();           
        }

        private void setupViews()
        {
            _progBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            _statusText = FindViewById<MainTextView>(Resource.Id.loadingTxt);
            _statusText.MakeBold();
        }

        private void localize()
        {
            _statusText.Text = LazyStatic<Localization>.Static.Raw(LazyStatic<ResourceKeyNames>.Static.Preparing);
        }      

        /// <summary>
        /// Started unawaited from OnCreate; both a non-OK server reply and any exception end in an
        /// alert rather than propagating.
        /// </summary>
        private async void createAccount()
        {
            try
            {
                User user = new User();
                // The generated username and password are what get posted, stored and later used
                // to log in, so one User object serves all three steps.
                user.GenerateCredentials();
                string response = await LazyStatic<UserAPIAccessor>.Static.Post(LazyStatic<APIKeys>.Static.Android, user);
                APIResponseWrapper wrapper = new APIResponseWrapper(response);

                if (wrapper.IsOK)
                {
                    _statusText.Text = LazyStatic<Localization>.Static.Raw(LazyStatic<ResourceKeyNames>.Static.LoggingIn);
                    // Serialized to JSON, encrypted and stored under the "user" key that
                    // MainActivity.checkLogin reads back and decrypts on later launches.
                    LazyStatic<PersistenceManager>.Static.AddJsonResponse(LazyStatic<Encrypter>.Static.Encrypt(JsonConvert.SerializeObject(user)), "user");
                    // Not awaited: createAccount returns while login runs, and login catches its
                    // own exceptions.
                    login(user.username, user.password);
                }
                else
                {
                    showAlertDialog(LazyStatic<Localization>.Static.Raw(LazyStatic<ResourceKeyNames>.Static.PrepareError));
                }
            }
            catch (Exception e)
            {
                MetricsManager.TrackEvent(string.Format("{0}\n{1}", e.Message, e.StackTrace));
                showAlertDialog(LazyStatic<Localization>.Static.Raw(LazyStatic<ResourceKeyNames>.Static.ServerError));
            }
        }

        private async void login(string user, string pass)
        {
            try
            {
                string response = await LazyStatic<UserAPIAccessor>.Static.Login(user, pass);
                APIResponseWrapper wrapper = new APIResponseWrapper(response);

                LazyStatic<SessionManager>.Static.Token = wrapper.LoginToken;
                // Comes after the user record was added in createAccount and after the token is
                // set, and before this screen is left.
                LazyStatic<PersistenceManager>.Static.PersistAllToDB();
                startIntent(typeof(WelcomeActivity));
            }
            catch (Exception e)
            {
                MetricsManager.TrackEvent(string.Format("{0}\n{1}", e.Message, e.StackTrace));
                showAlertDialog(LazyStatic<Localization>.Static.Raw(LazyStatic<ResourceKeyNames>.Static.ServerError));
            }
        }

        private void showAlertDialog(string msg)
        {
            AlertDialog.Builder dialog = new AlertDialog.Builder(this);
            // The title comes from an Android string resource, while the message and button text
            // come from the app's Localization.
            dialog.SetTitle(Resource.String.Error);
            dialog.SetMessage(msg);
            // The empty delegate adds nothing; the dialog closes on press and the screen stays as
            // it is, with no retry step.
            dialog.SetPositiveButton(LazyStatic<Localization>.Static.Raw(LazyStatic<ResourceKeyNames>.Static.OK), delegate {});
            dialog.Show();
        }

        private void startIntent(Type activity)
        {
            Intent intent = new Intent(this.ApplicationContext, activity);
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);
            this.StartActivity(intent);
        }
    }
}
