/*
 * A navigation page with animated transitions that sets a white bar, a black page background and
 * hides the bar's separator on iOS.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using FormsControls.Base;

namespace FENNORIX.Controls
{
    public class CustomNavigationPage: AnimationNavigationPage
    {
 
        public CustomNavigationPage()
        {
			BarBackgroundColor = Color.White;
			BackgroundColor = Color.Black;
			// This setting takes effect only on iOS; other platforms ignore it.
			Xamarin.Forms.PlatformConfiguration.iOSSpecific.NavigationPage.SetHideNavigationBarSeparator(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

		}

    }
}
