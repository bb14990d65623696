/*
 * Sizes the logo to match the loaded image's shape: when the image loads, its height-to-width
 * ratio is stored, and each later width change recomputes the height from that ratio, capped at
 * the width. Each appearance also sends a page view to Google Analytics.
 */
using System;
using FormsControls.Base;
using Plugin.GoogleAnalytics;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SeasonalDiscoveryDetailPage : AnimationPage
    {
        /// <summary>
        /// Original height divided by original width; stays 0 until Success fires, so width changes
        /// before then request a height of 0.
        /// </summary>
        private double logoAspect;

        public SeasonalDiscoveryDetailPage()
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            logo.Success += Logo_Success;
            logo.PropertyChanged += Logo_PropertyChanged;
        }

        private void Logo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(logo.Width))
            {
                Device.BeginInvokeOnMainThread(()=>
                    logo.HeightRequest = Math.Min(logo.Width * logoAspect, logo.Width)
                );
            }
        }

        void Logo_Success(object sender, FFImageLoading.Forms.CachedImageEvents.SuccessEventArgs e)
        {
            // The double cast avoids integer division. Example: a 400x200 image gives 0.5, so
            // width 300 requests height 150; a 100x300 image gives 3, capped to 300.
            logoAspect = (double)e.ImageInformation.OriginalHeight / e.ImageInformation.OriginalWidth;
            Device.BeginInvokeOnMainThread(()=>
                logo.HeightRequest = Math.Min(logo.Width * logoAspect, logo.Width)
            );
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
			GoogleAnalytics.Current.Tracker.SendView(GetType().Name);
        }

    }
}
