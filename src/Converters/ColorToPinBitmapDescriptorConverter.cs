/*
 * Ignores the bound value and returns the same pin image every time, built from an embedded
 * resource.
 */
using System;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace FENNORIX.Converters
{
    internal class ColorToPinBitmapDescriptorConverter : IValueConverter
    {
        /// <summary>
        /// Created on first access and kept in a static field, so all converter instances and calls
        /// share one descriptor.
        /// </summary>
        static BitmapDescriptor _descriptor;

        static BitmapDescriptor Descriptor =>
            _descriptor ?? (_descriptor = BitmapDescriptorFactory.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("FENNORIX.Resources.pin.png"), "pin.png"));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Descriptor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
