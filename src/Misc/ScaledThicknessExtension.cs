using System;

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
            var f = App.ScaleFactor;
            return new Thickness(Thickness.Left * f, Thickness.Top * f, Thickness.Right * f, Thickness.Bottom * f);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
