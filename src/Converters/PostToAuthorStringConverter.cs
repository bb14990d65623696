/*
 * Builds a two-span line of author name and date for a Post, Comment or WallImage. The parameter
 * picks the platform's named label font size.
 */
using FENNORIX.Localizations;
using FENNORIX.Model;
using System;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    internal class PostToAuthorStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string author = "";
            string date = "";
            // Posts and comments show a day and full month name, while wall images show a numeric
            // date and time. Without a provider, both use the current culture.
            if (value is Post p)
            {
                author = p.Author;
                date = p.Date.ToString("dd MMMM yyyy");
            }
            else if (value is Comment c)
            {
                author = c.Author;
                date = c.Date.ToString("dd MMMM yyyy");
            }
            else if(value is WallImage wi)
            {
                author = wi.Author;
                date = wi.PostTime.ToString("dd/MM/yyyy HH:mm");
            }
            else
                return null;

            string option = (parameter as string);
            double fontSize = 0;
            switch (option)
            {
                case "Micro":
                    fontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
                    break;
                case "Small":
                    fontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                    break;
                case "Medium":
                    fontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    break;
                case "Large":
                    fontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                    break;
                // A null or unrecognised parameter uses the Default named size.
                default:
                    fontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
                    break;
            }
            // The date span starts with " . " and is upper-cased, so month names appear in
            // capitals. The family names are passed as given.
            return new FormattedString
            {
                Spans = {
                    new Span { Text = author, FontFamily = "RobotoBold", FontSize = fontSize},
                    new Span { Text = $" . {date}".ToUpper(), FontFamily = "Roboto",FontSize = fontSize }
            }
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
