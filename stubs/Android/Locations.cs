// Stand-in for Android.Locations: the location providers, their listeners and the Geocoder, plain;
// the Device's `fix` and `provider` commands drive them.
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;

namespace Android.Locations
{
    public class LocationManager
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        private readonly List<(string Provider, ILocationListener Listener)> _updates = new List<(string, ILocationListener)>();

        internal readonly Dictionary<string, bool> Enabled = new Dictionary<string, bool> { [GpsProvider] = true, [NetworkProvider] = true };

        public IList<string> AllProviders => Enabled.Keys.ToList();

        public bool IsProviderEnabled(string provider) => Enabled[provider];

        /// <summary>
        /// minTime and minDistance are ignored in this stub, unlike Android, which uses them to
        /// limit how often updates arrive; a listener gets every fix that the Device sends while
        /// its provider is enabled.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            _updates.Add((provider, listener));
        }

        public void RemoveUpdates(ILocationListener listener)
        {
            _updates.RemoveAll(u => u.Listener == listener);
        }

        /// <summary>A fix from each enabled provider, to each listener that still asks for its updates.</summary>
        internal void Fix(double latitude, double longitude)
        {
            foreach ((string provider, ILocationListener listener) in _updates.ToList())
            {
                if (Enabled[provider] && _updates.Contains((provider, listener)))
                {
                    listener.OnLocationChanged(new Location { Latitude = latitude, Longitude = longitude });
                }
            }
        }

        public override string ToString()
        {
            return _updates.Count == 0 ? "" : "location updates: " + string.Join(", ", _updates.Select(u => u.Listener.GetType().Name + " (" + u.Provider + ")")) + "\n";
        }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public enum Availability
    {
        Available = 2
    }

    public class Address
    {
        public string Locality { get; set; }
        public string AdminArea { get; set; }
    }

    /// <summary>Answers with the city that the `fix` command named for that point, or with no address.</summary>
    public class Geocoder
    {
        private readonly Context _context;

        public Geocoder(Context context) => _context = context;

        /// <summary>
        /// maxResults is ignored, and at most one address comes back, with only Locality set,
        /// unlike Android's Geocoder, which asks a geocoding service.
        /// </summary>
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults) => _context.Device.Cities.TryGetValue((latitude, longitude), out string city) && city != null ? new List<Address> { new Address { Locality = city } } : new List<Address>();
    }
}
