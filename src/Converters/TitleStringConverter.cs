using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    internal class TitleStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string resp = "";
            if (value != null)
            {
                resp = value as string;
            }
            // Always appends "/", so a null value shows just "/".
            return resp.ToUpperInvariant()+"/";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
