using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    /// <summary>
    /// Underlines a label while the bound flag is true (parameter "u").
    /// </summary>
    public class BoolToLabelDecorationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? TextDecorations.Underline : TextDecorations.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
