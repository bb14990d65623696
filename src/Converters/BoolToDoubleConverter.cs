using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    /// <summary>
    /// The opacity that NullToDoubleConverter gives, for a bool: the parameter value (default 0.5)
    /// when true, 1 when false; a leading "!" swaps the two cases.
    /// </summary>
    public class BoolToDoubleConverter : IValueConverter
    {
        readonly NullToDoubleConverter nullToDouble = new NullToDoubleConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return nullToDouble.Convert(value is true ? value : null, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
