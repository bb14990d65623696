/*
 * Upper-cases a title and appends "/", so null becomes "/".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    internal class TitleStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = "";
            if (value != null)
            {
                text = value as string;
            }
            // "news" becomes "NEWS/", with casing independent of the device culture.
            return text.ToUpperInvariant()+"/";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
