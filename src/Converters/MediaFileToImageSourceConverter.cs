/*
 * Turns a picked media file into an image source and passes nothing else through.
 */
using Plugin.Media.Abstractions;
using System;
using Xamarin.Forms;

namespace FENNORIX.Converters
{
    internal class MediaFileToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            MediaFile mediaFile = value as MediaFile;

            if (mediaFile != null)
            {
                // The stream factory calls GetStream each time the image loads, not at conversion
                // time.
                return ImageSource.FromStream(() =>
                {
                    return mediaFile.GetStream();
                });
            }
            else
                return null;
        }

        /// <summary>
        /// Returns null instead of throwing, so two-way bindings get no value back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
