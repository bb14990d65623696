/*
 * Keeps this page inside the iOS safe area and logs an analytics screen view each time it appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace FENNORIX.Views
{
    public partial class ChooseShopsPage
    {
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The view name is the runtime class name, so a subclass would report its own name.
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView(this.GetType().Name);

        }

        public ChooseShopsPage()
        {
            InitializeComponent();
            this.On<iOS>().SetUseSafeArea(true);
        }
    }
}
