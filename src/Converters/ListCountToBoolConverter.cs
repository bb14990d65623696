/*
 * True when an IList holds more items than the number given as the parameter.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    internal class ListCountToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int min = 0;
            // The parameter is required: if it is missing or not an integer, the result is false.
            if (!int.TryParse(parameter as string, out min))
                return false;

            if(value is IList list)
            {
                // Strictly greater: with "1", two items give true and one gives false.
                return list.Count > min;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
