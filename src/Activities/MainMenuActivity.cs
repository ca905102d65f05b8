/*
 * Finds the device's city and lists nearby locations from a server. checkLocationAvailability
 * starts the flow: it shows a spinner and registers this activity for GPS and network fixes. The
 * first fix stores coordinates in SessionManager, determineCurrentCity reverse-geocodes them into
 * a city heading, and getLocations then fetches the location list into _locations for the ListView
 * adapter. Each failure dismisses the spinner, if one is open, and shows a numbered alert. Tapping
 * a row stores that location in SessionManager and opens the detail screen, while _locationError
 * makes OnResume retry the flow.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Locations;
using Android.Content.PM;
using Android.Views;
using Android.Runtime;

using HockeyApp.Android;
using HockeyApp.Android.Metrics;
using ActionRadar.Core.Concretes;
using ActionRadar.UI.Views;
using ActionRadar.Core.Patterns;
using ActionRadar.Droid.Concretes;
using Hummus.Core.Managing;
using ActionRadar.Core.Localization;
using ActionRadar.Core.Security;
using Newtonsoft.Json;

namespace ActionRadar.Droid.Activities
{
    [Activity(Label = "MainMenuActivity", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainMenuActivity : Activity, ILocationListener
    {
        /// <summary>
        /// Set when the network provider is missing or disabled, and cleared once a city is found.
        /// OnResume retries only while it is true.
        /// </summary>
        private bool _locationError;

        private MainTextView _locationText;
        private MainTextView _shareDescription;
        private ListView _listView;
        private ImageView _settingsIcon;
        /// <summary>
        /// Replaced by each showProgressDialog call. Later steps update or dismiss whichever
        /// instance was created last.
        /// </summary>
        private ProgressDialog _progDiag;
        private RelativeLayout _shareLayout;
        private Button _shareButton;

        private Geocoder _geoCoder;
        private LocationManager _locationManager;

        /// <summary>
        /// Starts empty and is replaced by each server response. Row positions in the ListView
        /// index directly into it.
        /// </summary>
        private List<ActionRadar.Core.Concretes.Location> _locations;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            CrashManager.Register(this);
            _locationManager = GetSystemService(Context.LocationService) as LocationManager;
            _geoCoder = new Geocoder(this);
            _locations = new List<ActionRadar.Core.Concretes.Location>();

            SetContentView(Resource.Layout.MainMenu);

            setupViews();
            localize();
            assignEvents();
            checkLocationAvailability();
        }

        private void setupViews()
        {
            _locationText = FindViewById<MainTextView>(Resource.Id.mainMenu_text_locationText);
            _locationText.Text = "";
            _locationText.MakeBold();
            _settingsIcon = FindViewById<ImageView>(Resource.Id.mainMenu_image_settingsButton);
            _listView = FindViewById<ListView>(Resource.Id.mainMenu_list_locationList);
            _shareDescription = FindViewById<MainTextView>(Resource.Id.mainMenu_text_shareDescr);
            _shareLayout = FindViewById<RelativeLayout>(Resource.Id.mainMenu_rel_shareLayout);
            // The share prompt stays hidden until a server response holds no locations.
            _shareLayout.Visibility = ViewStates.Gone;
            _shareButton = FindViewById<Button>(Resource.Id.mainMenu_button_share);
        }

        private void localize()
        {
            _shareDescription.Text = Localization.Static.Raw(ResourceKeyNames.Static.ShareDescription);
            _shareButton.Text = Localization.Static.Lower(ResourceKeyNames.Static.Share);
        }

        private void assignEvents()
        {
            _listView.ItemClick += this.listViewItemClick;
            _settingsIcon.Click += showPopupMenu;
            _shareButton.Click += shareButtonClick;
        }

        private void shareButtonClick(object sender, EventArgs e)
        {
            Intent sharingIntent = new Intent(Intent.ActionSend);
            sharingIntent.SetType("text/plain");
            sharingIntent.PutExtra(Intent.ExtraSubject, GetString(Resource.String.SubjectCoronaMapCity));
            sharingIntent.PutExtra(Intent.ExtraText, Localization.Static.Raw(ResourceKeyNames.Static.ShareText));
            // CreateChooser makes the system ask for a target app on every share rather than using
            // a default.
            StartActivity(Intent.CreateChooser(sharingIntent, Localization.Static.Raw(ResourceKeyNames.Static.ShareChooserTitle)));
        }

        private void showPopupMenu(object sender, EventArgs e)
        {
            PopupMenu popup = new PopupMenu(this, _settingsIcon);
            popup.Menu.Add(Localization.Static.Raw(ResourceKeyNames.Static.Refresh));
            popup.Menu.Add(Localization.Static.Raw(ResourceKeyNames.Static.Settings));
            // A new menu and handler are built on every tap, so handlers never pile up on one
            // menu.
            popup.MenuItemClick += popUpMenuClick;
            popup.Show();
        }

        private void popUpMenuClick(object sender, PopupMenu.MenuItemClickEventArgs e)
        {
            // Items are told apart by their localized title. The Refresh title reruns the location
            // flow, and any other item, here only Settings, opens SettingsActivity.
            if (e.Item.ToString().Equals(Localization.Static.Raw(ResourceKeyNames.Static.Refresh)))
            {
                checkLocationAvailability();
            }
            else
            {
                StartActivity(typeof(SettingsActivity));
            }
        }

        private void listViewItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The selected location is passed through SessionManager, not the intent, and
            // DetailActivity reads it back in applyData. e.Position matches an index in _locations
            // because the adapter was built from that same list.
            SessionManager.Static.SetLocation(_locations[e.Position]);
            StartActivity(typeof(DetailActivity));
        }

        private void checkLocationAvailability()
        {
            _locationManager = GetSystemService(Context.LocationService) as LocationManager;
            // Only the network provider decides availability. If it is missing or off, the flow
            // stops with alert #1 even when GPS is on.
            if (_locationManager.AllProviders.Contains(LocationManager.NetworkProvider)
                && _locationManager.IsProviderEnabled(LocationManager.NetworkProvider))
            {
                showProgressDialog(Localization.Static.Raw(ResourceKeyNames.Static.GettingCity));
                addLocationUpdates();
            }
            else
            {
                _locationError = true;
                // The alert's OK button opens the system location settings. Coming back from there
                // resumes this activity, and OnResume then retries because _locationError is set.
                RunOnUiThread(() =>
                    showAlertDialog(Localization.Static.Raw(ResourceKeyNames.Static.NoLocation), 1));
            }
        }

        private void addLocationUpdates()
        {
            try
            {
                // Both providers report to this listener at 500 ms and 10 m minimums, and the
                // first fix from either one is used. If the GPS request throws, the network
                // request is still made, and the error goes to metrics.
                try
                {
                    _locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 500, 10, this);
                }
                finally
                {
                    _locationManager.RequestLocationUpdates(LocationManager.NetworkProvider, 500, 10, this);
                }
            }
            catch (Exception err)
            {
                MetricsManager.TrackEvent(string.Format("{0}\n{1}", err.Message, err.StackTrace));
            }
        }

        private string getCity(Address address)
        {
            // Prefers the locality and falls back to the wider administrative area. If both are
            // null, string.Format puts an empty city into the heading.
            return address.Locality ?? address.AdminArea;
        }

        private async void determineCurrentCity()
        {
            // These are the coordinates OnLocationChanged stored just before calling this method.
            double latitude = SessionManager.Static.Latitude;
            double longitude = SessionManager.Static.Longitude;

            try
            {
                // Only the best single match is requested, off the UI thread. Geocoder throws when
                // its backend is unreachable, which leads to error #3.
                IList<Address> possibleAddresses = await Task.Run(() => _geoCoder.GetFromLocation(latitude, longitude, 1));
                if (possibleAddresses.Count > 0)
                {
                    _locationError = false;
                    // CityRightNow is a format string whose {0} receives the city name.
                    _locationText.Text = string.Format(Localization.Static.Raw(ResourceKeyNames.Static.CityRightNow), getCity(possibleAddresses[0]));

                    _progDiag.SetMessage(Localization.Static.Raw(ResourceKeyNames.Static.GettingLocations));
                    // The spinner stays open with a new message, and getLocations dismisses it
                    // however the request ends.
                    ThreadPool.QueueUserWorkItem(o => getLocations());
                }
                else
                {
                    // An empty result means the coordinates matched no address, which ends the
                    // flow with alert #2.
                    _progDiag.Dismiss();
                    RunOnUiThread(() =>
                        showAlertDialog(Localization.Static.Raw(ResourceKeyNames.Static.NoCityFound), 2));
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
                MetricsManager.TrackEvent(string.Format("{0}\n{1}", err.Message, err.StackTrace));
                _progDiag.Dismiss();
                RunOnUiThread(() =>
                    showAlertDialog(Localization.Static.Raw(ResourceKeyNames.Static.ServerError), 3));
            }
        }

        private async void getLocations()
        {
            try
            {
                // Sends the Android key and the coordinates from the last fix. The response is
                // JSON for a list of locations.
                string response = await LocationAPIAccessor.Static.Get(APIKeys.Static.Android, SessionManager.Static.Latitude, SessionManager.Static.Longitude);
                // A JSON null response deserializes to null, so the Count check throws and the
                // catch reports alert #4.
                _locations = JsonConvert.DeserializeObject<List<ActionRadar.Core.Concretes.Location>>(response);
                if (_locations.Count > 0)
                {
                    // This method is started from the thread pool, so every view change is posted
                    // to the UI thread.
                    RunOnUiThread(() =>
                    {
                        _listView.Visibility = ViewStates.Visible;
                        _listView.Adapter = new LocationItemAdapter(_locations, this);
                        _progDiag.Dismiss();
                    });
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        _progDiag.Dismiss();
                        // An empty list hides the ListView and shows the share prompt in its
                        // place.
                        _listView.Visibility = ViewStates.Invisible;
                        _shareLayout.Visibility = ViewStates.Visible;
                    });
                }
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
                MetricsManager.TrackEvent(string.Format("{0}\n{1}", err.Message, err.StackTrace));
                RunOnUiThread(() => _progDiag.Dismiss());
                RunOnUiThread(() =>
                    showAlertDialog(Localization.Static.Raw(ResourceKeyNames.Static.ServerError), 4));
            }
        }

        private async void postLocation()
        {
            try
            {
                await LocationAPIAccessor.Static.Post(APIKeys.Static.Android, SessionManager.Static.Token, SessionManager.Static.Latitude, SessionManager.Static.Longitude);
            }
            catch (Exception err)
            {
                Console.WriteLine(err.Message);
                MetricsManager.TrackEvent(string.Format("{0}\n{1}", err.Message, err.StackTrace));
                showAlertDialog(Localization.Static.Raw(ResourceKeyNames.Static.ServerError), 0);
            }
        }

        private void showAlertDialog(string msg, int errorCode = 0)
        {
            // Appends the error number, for example "...\n\nError: #2", so callers can be told
            // apart: 1 no network provider, 2 no address, 3 geocoding threw, 4 location request
            // failed, 0 the default.
            string errorInformation = string.Format("{0}\n\nError: #{1}", msg, errorCode);
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle(Resource.String.SubjectCoronaMapCity);
            alert.SetMessage(errorInformation);
            // For every message, OK opens the system location-source settings.
            alert.SetPositiveButton(Localization.Static.Raw(ResourceKeyNames.Static.OK), (senderAlert, args) =>
            {
                Intent intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                StartActivity(intent);
            });
            alert.SetCancelable(false);
            alert.Show();
        }

        private void showProgressDialog(string message)
        {
            _progDiag = new ProgressDialog(this);
            _progDiag.SetProgressStyle(ProgressDialogStyle.Spinner);
            _progDiag.SetMessage(message);
            _progDiag.Indeterminate = true;
            // Outside taps do not close the spinner, so only the location flow dismisses it.
            _progDiag.SetCanceledOnTouchOutside(false);
            _progDiag.Show();
        }

        public void OnLocationChanged(Android.Locations.Location location)
        {
            // Updates stop at the first fix, so a later fix from the other provider cannot start a
            // second geocoding and server request.
            _locationManager.RemoveUpdates(this);
            SessionManager.Static.SetGeoCoordinates(location.Latitude, location.Longitude);
            determineCurrentCity();
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {

        }

        protected override void OnResume()
        {
            base.OnResume();
            // The flag is set only on the no-provider path, so a normal return to this screen does
            // not reload the list.
            if (_locationError)
            {
                checkLocationAvailability();
            }
        }
    }
}
