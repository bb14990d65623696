using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    /// <summary>
    /// Font family for a selectable label: bold when true, regular otherwise (the families that
    /// App.xaml's HelveticaBold and Helvetica give).
    /// </summary>
    public class BoolToBoldConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? "RobotoBold" : "RobotoRegular";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
