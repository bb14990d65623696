using FENNORIX.Misc;
using FENNORIX.ViewModels;
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Views {
	/// <summary>
	/// Page zum Anzeigen der verfügbaren Verzeichnispartner
	/// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnersPage : FormsControls.Base.AnimationPage {
        /// <summary>
        /// Logik dieser Page
        /// </summary>
        PartnersPageViewModel myViewModel;

        public PartnersPage() {
            InitializeComponent();

			Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this.On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
			
            // The ViewModelLocator attaches the view model inside InitializeComponent, so this
            // must run after it. Without a view model no handlers are attached, so Recenter never
            // sees a null myViewModel.
            myViewModel = this.BindingContext as PartnersPageViewModel;
            if (myViewModel != null) {
                //Scroll-Position beim Selektieren anpassen
                myViewModel.PropertyChanged += MyViewModel_PropertyChanged;
                scroll.PropertyChanged += Scroll_PropertyChanged;
            }
        }

        /// <summary>
        /// Falls sich die ScollView-Größe verändert, wird auch der aktuell ausgewählte Partner positioniert
        /// </summary>
        /// <param name="sender">Auslösendes Control</param>
        /// <param name="e">Argumente</param>
        void Scroll_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            // The search row above can change the scroll view's height, which moves the selected
            // partner.
            if (e.PropertyName == "Height")
                Recenter();
        }

        /// <summary>
        /// Falls ein neuer Partner selektiert wird, die Scroll-Position anpassen
        /// </summary>
        /// <param name="sender">Auslösendes Control</param>
        /// <param name="e">Argumente</param>
        void MyViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == "SelectedPartner")
                Recenter();
        }

        void Recenter() {
            if (myViewModel.SelectedPartner == null)
                return;

            // Every child of flex gets one FilteredPartners item as BindingContext, and that item
            // must be a Commandable<Model.Partner>. Any other type makes the cast return null and
            // the lambda throw.
            var target = flex.Children.Where(v => (v.BindingContext as Commandable<Model.Partner>).Target == myViewModel.SelectedPartner).FirstOrDefault();
            if (target == null)
                return;

            // Posting to the main thread lets the current layout pass finish first, so the
            // target's position is up to date when scrolling starts.
            Device.BeginInvokeOnMainThread(async () => {
                try {
                    await scroll.ScrollToAsync(target, ScrollToPosition.MakeVisible, false);
                }
                catch { }
            });
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            // The view is reported as "PartnersPage".
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView(this.GetType().Name);
        }

    }
}
