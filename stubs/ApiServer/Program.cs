// Working replacement of the Action Radar back end: it registers users, logs them in, serves the places
// within 2 km of a point from places.json and counts the reported positions, all in memory.
using System.Collections.Concurrent;
using System.Text.Json;

namespace ActionRadar.ApiServer
{
    public record Place(int pk, string business_name, string street_name, string street_nr, string zip_code, string city_name, double latitude, double longitude);

    public record Request(string apikey, string username, string password, string token, double latitude, double longitude);

    public static class Program
    {
        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        /// <summary>
        /// The server; --urls sets where it listens (default http://localhost:5080), --apikey the key
        /// that it accepts (default the Android app's).
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://localhost:5080");
            WebApplication app = builder.Build();
            string apiKey = app.Configuration["apikey"] ?? "ar-android-7c41d0b29e";
            List<Place> places = JsonSerializer.Deserialize<List<Place>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "places.json")));
            ConcurrentDictionary<string, string> users = new ConcurrentDictionary<string, string>();
            ConcurrentDictionary<string, string> tokens = new ConcurrentDictionary<string, string>();
            List<(double Latitude, double Longitude, DateTime Time)> reports = new List<(double, double, DateTime)>();

            app.MapPost("/users", (Request r) =>
                r.apikey != apiKey ? error("Unknown api key")
                : string.IsNullOrEmpty(r.username) ? error("Empty username")
                : users.TryAdd(r.username, r.password) ? Results.Json(new { status = "OK" }) : error("Username taken"));

            app.MapPost("/login", (Request r) =>
            {
                if (r.username == null || !users.TryGetValue(r.username, out string password) || password != r.password)
                {
                    return error("Wrong username or password");
                }
                string token = Guid.NewGuid().ToString("N");
                tokens[token] = r.username;
                return Results.Json(new { status = "OK", token });
            });

            app.MapGet("/locations", (string apikey, double lat, double lon, HttpRequest request) =>
            {
                if (apikey != apiKey)
                {
                    return error("Unknown api key");
                }
                lock (reports)
                {
                    return Results.Json(places.Where(p => metres(lat, lon, p.latitude, p.longitude) <= 2000).OrderBy(p => metres(lat, lon, p.latitude, p.longitude)).Select(p =>
                    {
                        // Minutes since each report within 100 m of the place.
                        List<double> near = reports.Where(r => metres(r.Latitude, r.Longitude, p.latitude, p.longitude) <= 100).Select(r => (DateTime.UtcNow - r.Time).TotalMinutes).ToList();
                        int frequency = near.Count(m => m < 30) - near.Count(m => m >= 30 && m < 60);
                        return new
                        {
                            p.pk, p.business_name, p.street_name, p.street_nr, p.zip_code, p.city_name, p.latitude, p.longitude,
                            image_url = $"{request.Scheme}://{request.Host}/images/{p.pk}.png",
                            total_count = near.Count,
                            frequency = Math.Clamp(frequency, -3, 3)
                        };
                    }).ToList());
                }
            });

            app.MapPost("/locations", (Request r) =>
            {
                if (r.apikey != apiKey || r.token == null || !tokens.ContainsKey(r.token))
                {
                    return error("Unknown api key or token");
                }
                lock (reports)
                {
                    reports.Add((r.latitude, r.longitude, DateTime.UtcNow));
                }
                return Results.Json(new { status = "OK" });
            });

            app.MapGet("/images/{pk}.png", (int pk) => places.Any(p => p.pk == pk) ? Results.File(Path.Combine(AppContext.BaseDirectory, "blank.png"), "image/png") : Results.NotFound());
            return app;
        }

        private static IResult error(string message)
        {
            return Results.Json(new { status = "ERROR", message });
        }

        /// <summary>
        /// The distance between two points on the earth, in metres.
        /// </summary>
        private static double metres(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            double rad = Math.PI / 180;
            double a = Math.Pow(Math.Sin((latitude2 - latitude1) * rad / 2), 2)
                + Math.Cos(latitude1 * rad) * Math.Cos(latitude2 * rad) * Math.Pow(Math.Sin((longitude2 - longitude1) * rad / 2), 2);
            return 6371000 * 2 * Math.Asin(Math.Sqrt(a));
        }
    }
}
