/*
 * Builds the page from its XAML, keeps content inside the iOS safe area, and reports a screen view
 * to Google Analytics each time the page appears.
 */
using Plugin.GoogleAnalytics;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Page = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;


namespace FENNORIX.Views
{
    public partial class RepostingPage
    {
        public RepostingPage()
        {
            InitializeComponent();
            Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // GetType().Name gives the runtime class name, so a subclass of this page would be
            // reported under its own name.
            GoogleAnalytics.Current.Tracker.SendView(GetType().Name);
        }
    }
}
