/*
 * Xamarin.Forms page loaded from compiled XAML that keeps its content inside the iOS safe area and
 * sends a Google Analytics screen view each time it appears.
 */
using FormsControls.Base;
using Plugin.GoogleAnalytics;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImagePage : AnimationPage
    {
        public ImagePage ()
		{
			InitializeComponent ();

			Page.SetUseSafeArea(On < Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The runtime type name is sent, so a subclass reports its own name.
			GoogleAnalytics.Current.Tracker.SendView(GetType().Name);
		}
    }
}
