/*
 * Hosts a web view page that opens PDF links in the system's external handler instead of loading
 * them in place, and reports each appearance to Google Analytics as a screen view.
 */
using System;
using FormsControls.Base;
using Plugin.GoogleAnalytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace FENNORIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : AnimationPage
    {
        public WebViewPage()
        {
            InitializeComponent();

            // On iOS, this keeps content inside the safe area, clear of the notch and status bar.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);

            webview.Navigating += Webview_Navigating;
            webview.Navigated += Webview_Navigated;
        }

        private void Webview_Navigated(object sender, WebNavigatedEventArgs e)
        {

        }

        private async void Webview_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // The match is case-sensitive on the whole URL, so "a.PDF" or "a.pdf?x=1" still loads
            // in the web view.
            if (e.Url.EndsWith(".pdf"))
            {
                // Set before the await, because an async void handler returns to the web view at
                // its first await.
                e.Cancel = true;
                await Launcher.OpenAsync(e.Url);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The runtime type name is sent, so a subclass reports its own name.
            GoogleAnalytics.Current.Tracker.SendView(this.GetType().Name);
        }
    }
}
