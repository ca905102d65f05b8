/*
 * Shows the app version, contact text and a legend of rise, fall and steady descriptions, plus a
 * button that opens an email app to write to support. OnCreate binds the views first, then sets
 * their localized text and finally wires the button, so each step finds the fields the step before
 * it set.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using ActionRadar.UI.Views;
using Android.Content.PM;
using ActionRadar.Core.Patterns;
using ActionRadar.Core.Localization;
using Android.Content;

namespace ActionRadar.Droid.Activities
{
    [Activity(Label = "SettingsActivity", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsActivity : Activity
    {
        private MainTextView _appVersion;
        private MainTextView _contactInfo;
        private Button _sendButton;

        private MainTextView _legend;
        private MainTextView _riseDescr;
        private MainTextView _fallDescr;
        private MainTextView _steadyDescr;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Settings);
            setupViews();
            localize();
            assignEvents();
        }

        private void setupViews()
        {
            _appVersion = FindViewById<MainTextView>(Resource.Id.settings_text_version);
            _contactInfo = FindViewById<MainTextView>(Resource.Id.settings_text_contactInfo);
            _legend = FindViewById<MainTextView>(Resource.Id.settings_text_legendTitle);
            _riseDescr = FindViewById<MainTextView>(Resource.Id.settings_text_descrRise);
            _fallDescr = FindViewById<MainTextView>(Resource.Id.settings_text_descrFall);
            _steadyDescr = FindViewById<MainTextView>(Resource.Id.settings_text_descrSteady);
            _sendButton = FindViewById<Button>(Resource.Id.settings_button_send);
        }

        private void localize()
        {
            // The version text comes from the installed package rather than localization, and it
            // is bolded after being set.
            _appVersion.Text = getVersionNumber();
            _appVersion.MakeBold();
            _contactInfo.Text = Localization.Static.Raw(ResourceKeyNames.Static.ContactInfo);
            _sendButton.Text = Localization.Static.Lower(ResourceKeyNames.Static.SendMail);
            _legend.Text = Localization.Static.Raw(ResourceKeyNames.Static.Legend);
            _riseDescr.Text = Localization.Static.Raw(ResourceKeyNames.Static.RiseDescription);
            _fallDescr.Text = Localization.Static.Raw(ResourceKeyNames.Static.FallDescription);
            _steadyDescr.Text = Localization.Static.Raw(ResourceKeyNames.Static.SteadyDescription);
        }

        private void assignEvents()
        {
            _sendButton.Click += sendButtonClick;
        }

        private void sendButtonClick(object sender, EventArgs e)
        {
            Intent emailIntent = new Intent(Intent.ActionSend);
            // ExtraEmail expects an array of recipients, so the single address is wrapped in one.
            emailIntent.PutExtra(Intent.ExtraEmail, new[] { "service@support.example" });
            // The message/rfc822 type limits the offered handlers to apps that handle email
            // messages.
            emailIntent.SetType("message/rfc822");
            StartActivity(emailIntent);
        }

        private string getVersionNumber()
        {
            // Flags 0 requests only the basic package info. VersionName is the installed build's
            // versionName, so 1.2 yields "Action Radar 1.2".
            string version = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
            return string.Format("Action Radar {0}", version);
        }
    }
}
