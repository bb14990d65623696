/*
 * Code-behind for a page that shows upcoming events as cards, keeps its header image at half its
 * width in height, and reports each appearance to Google Analytics.
 */
using System.ComponentModel;

using FormsControls.Base;
using Plugin.GoogleAnalytics;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace FENNORIX.Views
{
    public partial class EventsPage : AnimationPage
    {
        public EventsPage()
        {
            InitializeComponent();

            On<iOS>().SetUseSafeArea(true);

            headerImage.PropertyChanged += HeaderImage_PropertyChanged;

            // upcomingEvents is the layout whose BindableLayout.ItemsSource is UpcomingEvents.
            BindableLayout.SetItemTemplate(upcomingEvents, new DataTemplate(() => new EventTemplate().CreateCard()));
        }

        void HeaderImage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(headerImage.Width))
            {
                // Width is known only after layout, so height follows each width change at a 2:1
                // ratio: a width of 360 gives a HeightRequest of 180.
                headerImage.HeightRequest = headerImage.Width * 0.5;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The view is reported under the runtime type name, "EventsPage".
            GoogleAnalytics.Current.Tracker.SendView(GetType().Name);
        }
    }
}
