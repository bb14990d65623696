/*
 * Shows how many list items lie beyond a given count, as text with a leading plus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    internal class ListCountToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int min = 0;
            // A missing or non-numeric parameter counts as 0, so the whole count is shown.
            if(!int.TryParse(parameter as string, out min))           
                min = 0;
            
            if (value is IList list)
            {
                // Five items with "3" give "+2"; two items with "3" give "+-1".
                return $"+{list.Count - min}";
            }

            return "+0";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
