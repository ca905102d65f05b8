/*
 * Reports one position per start: both providers are asked for fixes, and the first fix cancels
 * them. Its position is posted with the session's login token, and the service then stops itself
 * whether the post was accepted, refused or threw.
 */
using System;
using ActionRadar.Core.Concretes;
using ActionRadar.Core.Helpers;
using ActionRadar.Core.Patterns;
using ActionRadar.Core.Security;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using HockeyApp.Android.Metrics;

namespace ActionRadar.Droid.Services
{
    /// <summary>
    /// Started by MainActivity's alarm: waits for the next location fix, reports it with the
    /// session's token, then stops itself. A failure goes to metrics.
    /// </summary>
    [Service]
    public class LocationService : Service, ILocationListener
    {
        private LocationManager _locationManager;

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            _locationManager = GetSystemService(Context.LocationService) as LocationManager;
            // Both providers feed this same listener with at least 500 ms and 10 m between
            // updates, so whichever gets a fix first supplies the position.
            _locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 500, 10, this);
            _locationManager.RequestLocationUpdates(LocationManager.NetworkProvider, 500, 10, this);
            // With NotSticky, if Android kills the service before a fix arrives, it is not
            // recreated with a null intent.
            return StartCommandResult.NotSticky;
        }

        public async void OnLocationChanged(Android.Locations.Location location)
        {
            // Unregistering before the await keeps further fixes from starting a second report
            // while the post is in flight.
            _locationManager.RemoveUpdates(this);
            try
            {
                string response = await LocationAPIAccessor.Static.Post(APIKeys.Static.Android, SessionManager.Static.Token, location.Latitude, location.Longitude);
                if (!new APIResponseWrapper(response).IsOK)
                {
                    MetricsManager.TrackEvent("Position report refused: " + response);
                }
            }
            catch (Exception err)
            {
                MetricsManager.TrackEvent(string.Format("{0}\n{1}", err.Message, err.StackTrace));
            }
            StopSelf();
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }
    }
}
