/*
 * Maps whether a value is empty to a double, giving the parsed parameter or 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    public class NullToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool ret = true;

            if (value == null)
            {
                ret = false;
            }
            else
            {
                if (value is IList list)
                {
                    ret = list.Count != 0;
                }

                // Strings match IEnumerable too, so they are judged by character count: "" counts
                // as empty but " " does not, and the string branch below is not reached.
                if (value is IEnumerable enumerable)
                {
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


            double defaultValue = 0.5;
            bool negate = false;
            if (parameter is string str)
            {
                if(str.StartsWith("!"))
                {
                    negate = true;
                    // Every "!" is removed, not just the leading one, before the rest is parsed.
                    str = str.Replace("!", "");
                }
                
                // Invariant culture is used, and an unparseable remainder falls back to 0.5.
                if (!double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out defaultValue))
                {
                    defaultValue = 0.5;
                }
            }

            // With parameter "0.3", a non-empty value gives 0.3 and null gives 1. With "!0.3" the
            // results swap: null gives 0.3 and a non-empty value gives 1.
            return ret != negate ? defaultValue : 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
