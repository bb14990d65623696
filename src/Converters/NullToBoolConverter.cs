/*
 * Gives true when a value is non-null and non-empty, and gives the reverse when any parameter is
 * present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    internal class NullToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool ret = true;
            // Only the presence of a parameter matters, not its content.
            bool negate = parameter != null;

            if (value == null)
            {
                ret = false;
            }
            else
            {
                if (value is IList list)
                {
                    // This count is overwritten by the enumerable check below with the same
                    // answer.
                    ret = list.Count != 0;
                }

                // Strings are IEnumerable too; they are judged below, so whitespace counts as empty.
                if (value is IEnumerable enumerable && !(value is string))
                {
                    // Counts by enumerating, which also covers collections that are not IList.
                    ret = enumerable.Cast<object>().Count() != 0;
                }
                else
                {
                    if (value is string s)
                    {
                        ret = !string.IsNullOrWhiteSpace(s);
                    }
                }
            }

            // The result is ret XOR negate: an empty list with a parameter gives true, and "abc"
            // with no parameter gives true.
            return negate == ret ? false : true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
