/*
 * Code-behind for a XAML page that keeps its content inside the iOS safe area and reports a screen
 * view to Google Analytics each time the page appears.
 */
#region

using FormsControls.Base;
using Plugin.GoogleAnalytics;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

#endregion

namespace FENNORIX.Views
{
    /// <inheritdoc cref="AnimationPage" />
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WallImageAddPage : AnimationPage
    {
        #region -- Public constructor --

        /// <summary>
        /// The default constructor.
        /// </summary>
        public WallImageAddPage()
        {
            InitializeComponent();

            // This setting only affects iOS, where it keeps content clear of the notch and status
            // bar.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<iOS>(), true);
        }

        #endregion


        #region -- Overrides --

        /// <inheritdoc />
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // GetType().Name is the runtime class name, so a subclass would be tracked under its
            // own name.
            GoogleAnalytics.Current.Tracker.SendView(GetType().Name);
        }

        #endregion
    }
}
