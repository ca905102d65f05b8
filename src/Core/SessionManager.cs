using ActionRadar.Core.Concretes;

namespace ActionRadar.Core.Patterns
{
    /// <summary>
    /// What the running app knows of this session: the login token, the last position and the place
    /// that DetailActivity shows.
    /// </summary>
    public class SessionManager : LazyStatic<SessionManager>
    {
        public string Token { get; set; }

        public bool FirstTime { get; set; }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }

        public Location Location { get; private set; }

        public void SetLocation(Location location)
        {
            Location = location;
        }

        public void SetGeoCoordinates(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
