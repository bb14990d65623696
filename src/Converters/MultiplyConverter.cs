/*
 * Scales a numeric value by a factor read from the parameter string.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    /// <summary>
    /// Converts dimensions with multiplier
    /// </summary>
    public class MultiplyConverter : IValueConverter
    {
        public MultiplyConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            float mult = 0;

            if (parameter is string multiplierText)
                float.TryParse(multiplierText, NumberStyles.Any, CultureInfo.InvariantCulture, out mult);

            // A missing, invalid or zero factor returns the value unchanged rather than zero.
            if (mult == 0)
                return value;

            if (value is int intValue)
            {
                // The product is truncated toward zero: 5 with "0.5" gives 2.
                return (int)(intValue * mult);
            }

            if (value is decimal decimalValue)
            {
                // The float factor is converted to decimal, so decimal values stay decimal.
                return decimalValue * (decimal)mult;
            }

            if (value is float floatValue)
            {
                return floatValue * mult;
            }

            if (value is double doubleValue)
            {
                return doubleValue * mult;
            }

            // Other types, for example long, pass through unscaled.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
