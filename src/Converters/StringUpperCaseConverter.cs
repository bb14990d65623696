/*
 * Upper-cases a string for display and turns null into an empty string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    internal class StringUpperCaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = "";
            if(value != null)
            {
                text = value as string;
            }
            // Invariant casing keeps the result the same whatever the device culture is. Only null
            // or string values are expected.
            return text.ToUpperInvariant();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
