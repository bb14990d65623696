using Newtonsoft.Json;

using FENNORIX.Model;

namespace FENNORIX.ServerComm.Data
{
    /// <summary>
    /// One location of a shop, showroom, partner or affiliation (an element of infostore_fields)
    /// </summary>
    public class InfostoreField
    {
        [JsonProperty("infostore_name")]
        public string Name { get; set; }

        [JsonProperty("infostore_address")]
        public string Address { get; set; }

        [JsonProperty("infostore_city")]
        public string City { get; set; }

        [JsonProperty("infostore_region")]
        public string Region { get; set; }

        [JsonProperty("infostore_lat")]
        public double? Latitude { get; set; }

        [JsonProperty("infostore_lng")]
        public double? Longitude { get; set; }

        /// <summary>
        /// Null when the entry has no coordinates, so callers can drop it.
        /// </summary>
        public GPSPosition ToGPSPosition()
        {
            if (Latitude == null || Longitude == null)
                return null;

            return new GPSPosition
            {
                Latitude = Latitude.Value,
                Longitude = Longitude.Value,
                Name = Name?.StripHtml(),
                Address = Address,
                City = City,
                Region = Region
            };
        }
    }
}
