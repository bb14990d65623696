using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    /// <summary>
    /// Registered in App.xaml but bound nowhere: gives the bool's text, false for a null value.
    /// </summary>
    public class BoolToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is true).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
