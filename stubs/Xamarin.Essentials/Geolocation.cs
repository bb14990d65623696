// Stand-in for Xamarin.Essentials' Location, Geolocation, Geocoding and Placemark, as the phone app calls
// them (the search view-model bases, ShowroomsListPageViewModel). Written from the app's callers, not from
// the library's source. The device's fix is Geolocation.Position (FENNORIX_POSITION "lat,lon", "none" for
// no fix; default central Milano). Geocoding looks places up in Geocoding.Places (a JSON array of
// placemarks in the file FENNORIX_PLACES, else two towns of the server's seed): by name forwards, by distance backwards.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public enum DistanceUnits { Kilometers }

    public class Location
    {
        public Location() { }

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public Location(Location point) : this(point.Latitude, point.Longitude) { }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units) =>
            CalculateDistance(locationStart.Latitude, locationStart.Longitude, locationEnd.Latitude, locationEnd.Longitude, units);

        /// <summary>The great-circle (haversine) distance on a sphere of the Earth's mean radius, 6371 km.</summary>
        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            double Rad(double deg) => deg * Math.PI / 180;
            var dLat = Rad(latitudeEnd - latitudeStart);
            var dLon = Rad(longitudeEnd - longitudeStart);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(Rad(latitudeStart)) * Math.Cos(Rad(latitudeEnd)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 6371 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "Latitude: {0}, Longitude: {1}", Latitude, Longitude);
    }

    public enum GeolocationAccuracy { Medium }

    public class GeolocationRequest
    {
        public GeolocationRequest() { }

        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>The device's position; null: no fix.</summary>
        public static Location Position = ParsePosition(Environment.GetEnvironmentVariable("FENNORIX_POSITION"));

        public static Task<Location> GetLocationAsync(GeolocationRequest request) =>
            Task.FromResult(Position == null ? null : new Location(Position));

        static Location ParsePosition(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new Location(45.4642, 9.1900);
            if (text.Trim() == "none") return null;
            var parts = text.Split(',');
            return new Location(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }
    }

    public class Placemark
    {
        public Location Location { get; set; }
        public string AdminArea { get; set; }
        public string Locality { get; set; }

        internal Placemark Copy() => new Placemark
        {
            Location = Location == null ? null : new Location(Location),
            AdminArea = AdminArea, Locality = Locality
        };
    }

    public static class Geocoding
    {
        /// <summary>How far from a place a position may be and still be in it, for reverse look-ups.</summary>
        public const double PlaceRadiusKm = 30;

        /// <summary>The places the geocoder knows.</summary>
        public static List<Placemark> Places = LoadPlaces(Environment.GetEnvironmentVariable("FENNORIX_PLACES"));

        /// <summary>The places within PlaceRadiusKm of <paramref name="location"/>, nearest first.</summary>
        public static Task<IEnumerable<Placemark>> GetPlacemarksAsync(Location location)
        {
            if (location == null) throw new ArgumentNullException(nameof(location));
            IEnumerable<Placemark> found = Places
                .Where(p => p.Location != null)
                .Select(p => (Place: p, Km: Location.CalculateDistance(location, p.Location, DistanceUnits.Kilometers)))
                .Where(x => x.Km <= PlaceRadiusKm)
                .OrderBy(x => x.Km)
                .Select(x => x.Place.Copy())
                .ToList();
            return Task.FromResult(found);
        }

        /// <summary>
        /// The positions of the places that <paramref name="address"/> names: each comma-separated part
        /// must equal (ignoring case) the place's locality or area.
        /// </summary>
        public static Task<IEnumerable<Location>> GetLocationsAsync(string address)
        {
            if (address == null) throw new ArgumentNullException(nameof(address));
            var parts = address.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
            IEnumerable<Location> found = Places
                .Where(p => p.Location != null && parts.Count > 0 && parts.All(part =>
                    new[] { p.Locality, p.AdminArea }
                        .Any(f => string.Equals(f, part, StringComparison.OrdinalIgnoreCase))))
                .Select(p => new Location(p.Location))
                .ToList();
            return Task.FromResult(found);
        }

        static List<Placemark> LoadPlaces(string file)
        {
            if (!string.IsNullOrEmpty(file))
                return JsonConvert.DeserializeObject<List<Placemark>>(File.ReadAllText(file));
            return new List<Placemark>
            {
                new Placemark { Locality = "Milano", AdminArea = "Lombardia", Location = new Location(45.4642, 9.1900) },
                new Placemark { Locality = "Bologna", AdminArea = "Emilia-Romagna", Location = new Location(44.4949, 11.3426) },
            };
        }
    }
}
