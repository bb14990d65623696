using Xamarin.Forms;

namespace FENNORIX.Controls
{
    static class ThicknessExtensions
    {
        /// <summary>
        /// Every side times App.ScaleFactor, as the sizes of the controls built in code are scaled.
        /// </summary>
        public static Thickness Scale(this Thickness thickness)
        {
            var f = App.ScaleFactor;
            return new Thickness(thickness.Left * f, thickness.Top * f, thickness.Right * f, thickness.Bottom * f);
        }
    }
}
