using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ActionRadar.Core.Patterns;
using Newtonsoft.Json;

namespace ActionRadar.Core.Abstracts
{
    /// <summary>
    /// HTTP base of the API accessors. The address is the setting ACTIONRADAR_API (default
    /// http://localhost:5080/). A call returns the reply body, also for a refused request; only a
    /// failed connection throws.
    /// </summary>
    public abstract class APIAccessor<T> : LazyStatic<T> where T : new()
    {
        private static readonly HttpClient _client = new HttpClient();

        protected async Task<string> get(string route)
        {
            HttpResponseMessage response = await _client.GetAsync(address(route));
            return await response.Content.ReadAsStringAsync();
        }

        protected async Task<string> post(string route, object body)
        {
            StringContent content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            HttpResponseMessage response = await _client.PostAsync(address(route), content);
            return await response.Content.ReadAsStringAsync();
        }

        private static Uri address(string route)
        {
            return new Uri(new Uri(Environment.GetEnvironmentVariable("ACTIONRADAR_API") ?? "http://localhost:5080/"), route);
        }
    }
}
