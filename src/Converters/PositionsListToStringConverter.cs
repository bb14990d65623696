/*
 * Lists the distinct cities of a GPS position list, sorted and joined by commas.
 */
using FENNORIX.Localizations;
using FENNORIX.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    internal class PositionsListToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a List of GPSPosition gives an empty string.
            if (!(value is List<GPSPosition> positions))
                return "";

            if (positions.Count == 0)
                return "";

            // The default string order puts a null city first, so it only ever lands at index 0.
            var cities = positions.Select(p => p.City).Distinct().OrderBy(s=>s).ToList();
            if (cities is null)
                return "";

            if (cities.Count == 0)
                return "";

            // A null first city becomes "", so the null and "Oslo" give ", Oslo".
            string output = cities[0] ?? "";

            for (int i = 1; i < cities.Count; i++)
            {
                // For example Rome, Oslo and Rome give "Oslo, Rome".
                output = $"{output}, {cities[i]}";
            }

            return output;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
