/*
 * Returns its Thickness with every side multiplied by App.ScaleFactor, through
 * ThicknessExtensions.Scale.
 */
using System;

using FENNORIX.Controls;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Misc
{
    /// <summary>
    /// {misc:ScaledThickness '20,0,20,5'}: the thickness multiplied by App.ScaleFactor
    /// </summary>
    [ContentProperty("Thickness")]
    public class ScaledThicknessExtension : IMarkupExtension<Thickness>
    {
        public Thickness Thickness { get; set; }

        public Thickness ProvideValue(IServiceProvider serviceProvider)
        {
            // Scaled when the XAML is loaded, so with a ScaleFactor of 1.5, '20,0,20,5' becomes
            // 30,0,30,7.5.
            return Thickness.Scale();
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
