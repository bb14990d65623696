/*
 * Builds a full-screen animated page that hides its navigation bar, stays inside the iOS safe area
 * and reports each appearance to Google Analytics under its type name, plus a template selector
 * that picks a layout for each item from its runtime type.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FENNORIX.Model;
using Plugin.GoogleAnalytics;
using FormsControls.Base;
using static Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace FENNORIX.Views
{
	[XamlCompilation(XamlCompilationOptions.Skip)]
	public partial class MainPage : AnimationPage
	{
		public MainPage()
		{
			InitializeComponent();
			On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			NavigationPage.SetHasNavigationBar(this, false);
            // The class name becomes the tracked screen name, so renaming the class renames the
            // screen in analytics.
            GoogleAnalytics.Current.Tracker.SendView(this.GetType().Name);
		}
	}

    public class MainPageSelector : DataTemplateSelector
    {
        public DataTemplate GalleryTemplate { get; set; }
        public DataTemplate AdvertisementTemplate { get; set; }
        public DataTemplate NewsTemplate { get; set; }
        public DataTemplate SubscriptionTemplate { get; set; }

        /// <summary>
        /// The checks run in order and the first match wins; any other item, including null, gets
        /// SubscriptionTemplate.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is MainPageGallery)
            {
                return GalleryTemplate;
            }
            if (item is System.Collections.Generic.IEnumerable<MainPageElement>)
            {
                return NewsTemplate;
            }
            if (item is System.Collections.Generic.IEnumerable<MainPageAdvertisement>)
            {
                return AdvertisementTemplate;
            }
            return SubscriptionTemplate;
        }
    }
}
