using System;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    /// <summary>
    /// Proportional bounds of the brands list: the whole area while no brand is selected, else the
    /// top 40%, above the selected brand's panel laid at 0,1,1,0.6.
    /// </summary>
    public class BrandNullToRectConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? new Rectangle(0, 0, 1, 1) : new Rectangle(0, 0, 1, 0.4);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
