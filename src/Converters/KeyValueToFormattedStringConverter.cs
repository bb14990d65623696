/*
 * Prefixes the parameter string to a string value; any other value passes through unchanged.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    public class KeyValueToFormattedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both must be strings, for example key "Tel: " and value "123" give "Tel: 123";
            // otherwise the original value is returned.
            if(value is string s)
            {
                if(parameter is string key)
                {
                    return $"{key}{s}";
                }
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
