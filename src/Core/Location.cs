using ActionRadar.Core.Abstracts;

namespace ActionRadar.Core.Concretes
{
    /// <summary>
    /// A place near the user, with the people reported there and their trend from -3 to 3.
    /// </summary>
    public class Location : APIModel
    {
        public string business_name { get; set; }
        public string street_name { get; set; }
        public string street_nr { get; set; }
        public string zip_code { get; set; }
        public string city_name { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public string image_url { get; set; }
        public int total_count { get; set; }
        public int frequency { get; set; }
    }
}
