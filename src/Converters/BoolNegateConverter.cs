using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    /// <summary>
    /// True for anything but true, so a null value counts as false and gives true.
    /// </summary>
    public class BoolNegateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is true);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is true);
        }
    }
}
