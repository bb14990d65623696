/*
 * Decides whether carousel indicators show: a boxed int above 1 gives true. So 1 gives false and 3
 * gives true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    /// <summary>
    /// Converts an integer into a bool representing True when greater than 1 
    /// </summary>
    internal class CarouselShowIndicatorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Unboxing needs an exact int, so null, long or double values throw here and fall to
            // false.
            try
            {
                return (int)value > 1;
            }
            catch (Exception)
            {

                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
