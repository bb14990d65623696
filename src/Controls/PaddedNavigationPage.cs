/*
 * Extends AnimationNavigationPage, turning on iOS safe-area padding when constructed.
 */
using FormsControls.Base;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace FENNORIX.Controls
{
    public class PaddedNavigationPage : AnimationNavigationPage
    {
        public PaddedNavigationPage() : base()
        {
            // Insets page content away from the iOS notch and system bars.
            On<iOS>().SetUseSafeArea(true);
        }
    }
}
