/*
 * Sends the API's location calls through the shared HTTP base and hands back each raw reply body,
 * for the caller to check.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using ActionRadar.Core.Abstracts;

namespace ActionRadar.Core.Concretes
{
    /// <summary>
    /// Fetches the places near a position, and reports the user's position.
    /// </summary>
    public class LocationAPIAccessor : APIAccessor<LocationAPIAccessor>
    {
        public Task<string> Get(string apikey, double latitude, double longitude)
        {
            // InvariantCulture keeps a decimal point in the query, so 52.37 never becomes 52,37
            // under a comma locale.
            return get(string.Format(CultureInfo.InvariantCulture, "locations?apikey={0}&lat={1}&lon={2}", Uri.EscapeDataString(apikey), latitude, longitude));
        }

        public Task<string> Post(string apikey, string token, double latitude, double longitude)
        {
            return post("locations", new { apikey, token, latitude, longitude });
        }
    }
}
