/*
 * Shows a user's display name, with guests shown by a localized label instead of a nickname.
 */
using FENNORIX.Localizations;
using FENNORIX.Model;
using System;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    public class UserToNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            User user = value as User;

            if (user != null)
            {
                // Guests get the shared localized label whatever their nickname holds.
                if (user.Type == User.UserType.Guest)
                {
                    return AppResources.guest;
                }
                return user.Nickname;
            }
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
