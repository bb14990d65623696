/*
 * Formats a DateTime with the current culture, using the binding parameter as the format string,
 * with optional prefixes that change the case of the result.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    internal class DateTimeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string stringFormat = (parameter as string) ?? "";
           
            // "!" is tested before "$", so "!$MMMM" strips both and gives upper case, while
            // "$!MMMM" strips only "$" and keeps "!" in the format.
            bool upper = stringFormat.StartsWith("!");
            if (upper)
                stringFormat = stringFormat.TrimStart(new char[] { '!' });
            bool lower = stringFormat.StartsWith("$");
            if (lower)
                stringFormat = stringFormat.TrimStart(new char[] { '$' });

            // A non-DateTime value throws here.
            DateTime date = (DateTime)value;
            string output = "";
            // With no format left, such as a null parameter or just "!", the culture's default
            // date and time text is used.
            if (string.IsNullOrWhiteSpace(stringFormat))
                output = date.ToString(DateTimeFormatInfo.CurrentInfo);
            else
                output = date.ToString(stringFormat, DateTimeFormatInfo.CurrentInfo);

            if (upper)
                output = output.ToUpper();
            else if (lower)
                output = output.ToLower();

            return output;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
