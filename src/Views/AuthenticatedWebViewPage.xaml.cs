/*
 * A page that hosts a XAML-declared web view, reports a screen view to Google Analytics each time
 * it appears, and sends the hardware back button through the web view's history before leaving the
 * page.
 */
using FENNORIX.Controls;
using FormsControls.Base;
using Plugin.GoogleAnalytics;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthenticatedWebViewPage : AnimationPage
    {
        public AuthenticatedWebViewPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The runtime class name becomes the tracked screen name.
            GoogleAnalytics.Current.Tracker.SendView(GetType().Name);
        }

        protected override bool OnBackButtonPressed()
        {
            if (webView.CanGoBack)
            {
                webView.GoBack();
                // Returning true consumes the press, so the page stays open.
                return true;
            }
            
            return base.OnBackButtonPressed();
        }
    }
}
