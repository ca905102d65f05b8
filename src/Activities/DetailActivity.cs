/*
 * Shows one location chosen on the main menu. It reads the location that SessionManager holds,
 * fills the name, street, zip/city and count text views, loads its image, and offers a button that
 * starts navigation to its coordinates. OnCreate binds the views first, then wires the click
 * handler, sets the localized button text and finally applies the data, so each later step can
 * rely on the view fields being set. If navigation cannot be started, the error goes to metrics
 * and a dialog reports it.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using Android.Views;
using Android.Content;

using UniversalImageLoader.Core;
using ActionRadar.UI.Views;
using ActionRadar.Core.Concretes;
using ActionRadar.Core.Patterns;
using Hummus.Core.Managing;
using Android.Net;
using ActionRadar.Core.Localization;
using HockeyApp.Android;
using HockeyApp.Android.Metrics;
using ActionRadar.Core.Security;
using Newtonsoft.Json;

namespace ActionRadar.Droid.Activities
{
    /// <summary>
    /// Locked to portrait and resized for the soft keyboard. MainMenuActivity opens it only after
    /// storing the selected location in SessionManager.
    /// </summary>
    [Activity(Label = "DetailActivity", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class DetailActivity : Activity
    {
        private MainTextView _locationName;
        private MainTextView _locationCount;
        private MainTextView _locationStreet;
        private MainTextView _locationZipCity;
        private ImageView _thumbnail;
        private ImageView _variation;
        private Button _mapButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The layout must be set before setupViews, because every FindViewById call looks its
            // id up in this layout.
            SetContentView(Resource.Layout.LocationDetail);
            setupViews();
            assignEvents();
            localize();
            applyData();
        }

        private void setupViews()
        {
            _locationName = FindViewById<MainTextView>(Resource.Id.locationDetail_text_locationName);
            _locationName.MakeBold();
            _locationCount = FindViewById<MainTextView>(Resource.Id.locationDetail_text_locationCount);
            _locationStreet = FindViewById<MainTextView>(Resource.Id.locationDetail_text_locationStreet);
            _locationZipCity = FindViewById<MainTextView>(Resource.Id.locationDetail_text_locationZipCity);
            _thumbnail = FindViewById<ImageView>(Resource.Id.locationDetail_image_thumbnail);
            _variation = FindViewById<ImageView>(Resource.Id.locationDetail_image_variation);
            _mapButton = FindViewById<Button>(Resource.Id.locationDetail_button_map);
        }

        private void assignEvents()
        {
            _mapButton.Click += this.mapButtonClick;
        }

        private void mapButtonClick(object sender, EventArgs e)
        {
            try
            {
                // Coordinates are formatted with the invariant culture, so the decimal mark is
                // always a dot and the comma stays the only separator. Latitude 48.1374 and
                // longitude 11.5755 give "48.1374, 11.5755" even on a locale that writes 48,1374.
                string location = string.Format("{0}, {1}", SessionManager.Static.Location.latitude.ToString(System.Globalization.CultureInfo.InvariantCulture), SessionManager.Static.Location.longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));

                Android.Net.Uri uri = Android.Net.Uri.Parse("google.navigation:q=" + location);
                Intent mapIntent = new Intent(Intent.ActionView, uri);
                // If no installed app handles this URI, StartActivity throws, and the catch below
                // reports the error instead of letting it escape the click handler.
                StartActivity(mapIntent);
            }
            catch (Exception err)
            {
                MetricsManager.TrackEvent(string.Format("{0}\n{1}", err.Message, err.StackTrace));
                showAlertDialog(Localization.Static.Raw(ResourceKeyNames.Static.ServerError));
            }
        }

        private void showAlertDialog(string msg)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle(Resource.String.SubjectCoronaMapCity);
            alert.SetMessage(msg);
            alert.SetPositiveButton(Localization.Static.Raw(ResourceKeyNames.Static.OK), (senderAlert, args) =>
            {
            });
            // Back and outside taps do not close the dialog. The OK handler is empty, so tapping
            // OK only closes it.
            alert.SetCancelable(false);
            alert.Show();
        }

        private void applyData()
        {
            _locationName.Text = SessionManager.Static.Location.business_name;
            _locationStreet.Text = string.Format("{0} {1}", SessionManager.Static.Location.street_name, SessionManager.Static.Location.street_nr);
            _locationZipCity.Text = string.Format("{0} {1}", SessionManager.Static.Location.zip_code, SessionManager.Static.Location.city_name);
            _locationCount.Text = SessionManager.Static.Location.total_count.ToString();

            // The shared loader instance fetches the image from image_url and puts it into the
            // thumbnail view.
            ImageLoader.Instance.DisplayImage(SessionManager.Static.Location.image_url, _thumbnail);
        }

        private void localize()
        {
            _mapButton.Text = Localization.Static.Lower(ResourceKeyNames.Static.StartNavigation);
        }
    }
}
