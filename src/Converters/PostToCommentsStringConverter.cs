/*
 * Shows a comment count followed by the localized word for comments.
 */
using FENNORIX.Localizations;
using FENNORIX.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    public class PostToCommentsStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var list = value as List<Comment>;
            // A value that is not a List of Comment counts as 0, so three comments give "3 " plus
            // the localized word.
            return $"{list?.Count ?? 0} {AppResources.comments}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
