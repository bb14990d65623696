using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Xamarin.Forms.GoogleMaps;

namespace FENNORIX.Model
{
    public static class Extensions
    {
        /// <summary>
        /// Removes the tags and decodes the entities of a server text; null stays null
        /// </summary>
        public static string StripHtml(this string html)
        {
            if (html == null)
                return null;

            return WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", ""));
        }

        /// <summary>
        /// Lower case, without accents and outer blanks, for text searches; null gives ""
        /// </summary>
        public static string MakeComparable(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";

            var sb = new StringBuilder();
            foreach (var c in text.Trim().Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    sb.Append(c);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC).ToLowerInvariant();
        }

        /// <summary>
        /// True for the absolute URIs that new Uri() accepts
        /// </summary>
        public static bool IsValidUri(this string uri) => Uri.TryCreate(uri, UriKind.Absolute, out _);

        static readonly char[] invalidFileNameChars = Path.GetInvalidFileNameChars().Union("\"<>|:*?\\/").ToArray();

        /// <summary>
        /// Replaces the characters a file name can't hold (and blanks, if asked)
        /// </summary>
        public static string MakeValidFileName(this string name, char replacement, bool replaceWhiteSpace = false)
        {
            var chars = (name ?? "").Select(c => invalidFileNameChars.Contains(c) || char.IsControl(c) || (replaceWhiteSpace && char.IsWhiteSpace(c)) ? replacement : c);
            return new string(chars.ToArray());
        }

        /// <summary>
        /// Opens the device's maps app at the position
        /// </summary>
        public static Task NavigateToAsync(this Position position, string label) =>
            Xamarin.Essentials.Map.OpenAsync(position.Latitude, position.Longitude, new Xamarin.Essentials.MapLaunchOptions { Name = label });

        /// <summary>
        /// Moves the camera so that the given positions, or else all the pins, are in view
        /// </summary>
        public static void Recenter(this Xamarin.Forms.GoogleMaps.Map map, IEnumerable<Position> positions = null)
        {
            var points = (positions ?? map.Pins.Select(p => p.Position)).ToList();
            if (points.Count == 0)
                return;

            var center = new Position(points.Average(p => p.Latitude), points.Average(p => p.Longitude));
            var radius = points.Max(p => DistanceKm(center.Latitude, center.Longitude, p.Latitude, p.Longitude));
            map.MoveToRegion(MapSpan.FromCenterAndRadius(center, Distance.FromKilometers(Math.Max(radius * 1.2, 1))));
        }

        /// <summary>
        /// Great-circle distance in km
        /// </summary>
        internal static double DistanceKm(double lat1, double lon1, double lat2, double lon2) =>
            Xamarin.Essentials.Location.CalculateDistance(lat1, lon1, lat2, lon2, Xamarin.Essentials.DistanceUnits.Kilometers);
    }
}
