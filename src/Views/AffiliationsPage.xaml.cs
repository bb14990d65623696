/*
 * Keeps the selected affiliation scrolled into view on the affiliations page and reports each
 * appearance of the page as a view. Both a change of the selection and a change of the scroll
 * view's height lead to the same recentering step.
 */
using FormsControls.Base;
using Prism.Mvvm;
using System.ComponentModel;
using System.Linq;
using FENNORIX.Misc;
using FENNORIX.Model;
using FENNORIX.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Plugin.GoogleAnalytics;

namespace FENNORIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AffiliationsPage : AnimationPage
	{
		/// <summary>
		/// Taken from the BindingContext set up by InitializeComponent; it stays null if that
		/// context is not an AffiliationsPageViewModel.
		/// </summary>
		private AffiliationsPageViewModel myViewModel;

		public AffiliationsPage ()
		{
			InitializeComponent ();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            myViewModel = BindingContext as AffiliationsPageViewModel;
            // When the cast fails, no handler is attached, so Recenter never runs.
            if (myViewModel != null)
            {
                myViewModel.PropertyChanged += MyViewModel_PropertyChanged;
                scroll.PropertyChanged += Scroll_PropertyChanged;
            }
        }

        void Scroll_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Height changes to actual height on page attach
            if (e.PropertyName == "Height")
                Recenter();
        }

        private void MyViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedAffiliation")
                Recenter();
        }

        void Recenter()
        {
            if (myViewModel.SelectedAffiliation == null)
                return;

            // Picks the first flex child whose wrapped Target equals the selection, and gets null
            // when none match, such as before the list is filled.
            var target = flex.Children.Where(v => (v.BindingContext as Commandable<Affiliation>).Target == myViewModel.SelectedAffiliation).FirstOrDefault();

            if (target == null)
                return;

            // Scrolls without animation on the main thread, and any exception from the scroll is
            // swallowed.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try { await scroll.ScrollToAsync(target, ScrollToPosition.MakeVisible, false); }
                catch { }
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Sends the runtime type name as the view name, so for this page it sends
            // "AffiliationsPage".
            GoogleAnalytics.Current.Tracker.SendView(GetType().Name);
        }
    }
}
