using System;
using FormsControls.Base;
using Plugin.GoogleAnalytics;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace FENNORIX.Views
{
    /// <summary>
    /// Main menu.
    /// </summary>
    public partial class MainMenu : AnimationPage
    {

        /// <summary>
        /// The popping.
        /// </summary>
        private bool popping;

        /// <summary>
        /// Gets the nav page.
        /// </summary>
        /// <value>The nav page.</value>
        private Xamarin.Forms.NavigationPage navPage => Xamarin.Forms.Application.Current?.MainPage as Xamarin.Forms.NavigationPage;

        /// <summary>
        /// Gets the back command.
        /// </summary>
        /// <value>The back command.</value>
        public System.Windows.Input.ICommand BackCommand => new DelegateCommand(async () => {
            // Bail out when the app root is not a NavigationPage or a pop is already under way, so
            // repeat taps pop only once.
            if (navPage == null || popping) return;
            // Set before the await so a second tap arriving mid-animation sees it; it is never
            // reset, so this page pops at most once.
            popping = true;
            await navPage.PopAsync().ConfigureAwait(true);
        });

        /// <summary>
        /// Initializes a new instance of the <see cref="MainMenu"/> class.
        /// </summary>
        public MainMenu()
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }

        /// <summary>
        /// Same guard as BackCommand; both paths share the popping flag, so a tap on either blocks
        /// the other.
        /// </summary>
        private async void BackButton_Clicked(object sender, EventArgs e) {
            if (navPage == null || popping) return;
            popping = true;
            await navPage.PopAsync().ConfigureAwait(true);
        }

        protected override void OnAppearing() {
            base.OnAppearing();

            // Reports the page's type name as the screen view on every appearance, including
            // returns to this page.
            GoogleAnalytics.Current.Tracker.SendView(this.GetType().Name);
        }


        protected override void OnDisappearing() {
            base.OnDisappearing();
        }
    }
}
