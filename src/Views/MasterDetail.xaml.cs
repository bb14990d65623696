using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using MasterDetailPage = Xamarin.Forms.MasterDetailPage;
using NavigationPage = Xamarin.Forms.NavigationPage;

namespace FENNORIX.Views
{
    public partial class MasterDetail : MasterDetailPage
    {
        static MasterDetail lastInstance;

        /// <summary>
        /// Null when the detail is not a NavigationPage.
        /// </summary>
        public static NavigationPage CurrentNavigationPage => lastInstance?.Detail as NavigationPage;

        public static void SetIsPresented(bool value)
        {
            lastInstance.IsPresented = value;
        }

        public static void TogglePresented()
        {
            lastInstance.IsPresented = !lastInstance.IsPresented;
        }

        public MasterDetail()
        {
            InitializeComponent();

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            // Recorded last so the static members act on the most recently built screen; until a
            // constructor runs, SetIsPresented and TogglePresented throw on the null instance,
            // while CurrentNavigationPage returns null.
            lastInstance = this;
        }
    }
}
