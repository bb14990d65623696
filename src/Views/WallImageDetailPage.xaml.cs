/*
 * Shows a detail page whose overlay fades in or out on each image tap, keeps iOS content inside
 * the safe area, and reports a Google Analytics page view each time it appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.GoogleAnalytics;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace FENNORIX.Views
{
    public partial class WallImageDetailPage : FormsControls.Base.AnimationPage
    {
        bool overlayVisible = true;
        public WallImageDetailPage()
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            image.OnTapped += Image_OnTapped;            
        }

        void Image_OnTapped()
        {
            overlayVisible = !overlayVisible;
            
            // Starting from the current opacity lets a tap during a running fade reverse it
            // smoothly.
            var fade = new Animation(d => overlay.Opacity = d, overlay.Opacity, overlayVisible ? 1 : 0, Easing.SinInOut);

            // Runs 250 ms at 16 ms steps.
            fade.Commit (this, "fadeAnimation", 16, 250);
        }



        protected override void OnAppearing()
        {
            base.OnAppearing();
            GoogleAnalytics.Current.Tracker.SendView(this.GetType().Name);
        }
    }
}
