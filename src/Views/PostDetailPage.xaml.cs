/*
 * Code-behind of the post detail page. It loads its build-compiled XAML and keeps content inside
 * the iOS safe area. Each time the page appears, it sends its class name to Google Analytics as a
 * screen view.
 */
using FormsControls.Base;
using Plugin.GoogleAnalytics;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PostDetailPage : AnimationPage
    {
        public PostDetailPage()
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GoogleAnalytics.Current.Tracker.SendView(GetType().Name);
        }
    }
}
