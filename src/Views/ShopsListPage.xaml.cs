/*
 * Keeps the selected shop scrolled into view. Only when the XAML-set BindingContext is a
 * ShopsListPageViewModel does the page watch its SelectedShop and the scroll view's Height, and
 * either change calls Recenter.
 */
using System;
using System.ComponentModel;
using System.Linq;
using FENNORIX.Misc;
using FormsControls.Base;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace FENNORIX.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShopsListPage : AnimationPage
    {
        ViewModels.ShopsListPageViewModel myViewModel { get; set; }

        public ShopsListPage()
        {
            InitializeComponent();
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            // BindingContext comes from the XAML loaded by InitializeComponent, so this must run
            // after it.
            myViewModel = BindingContext as ViewModels.ShopsListPageViewModel;
            if (myViewModel != null)
            {
                myViewModel.PropertyChanged += MyViewModel_PropertyChanged;
                scroll.PropertyChanged += Scroll_PropertyChanged;
            }
        }

        private void Scroll_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new height can push the selected item out of view, so it is shown again.
            if (e.PropertyName == "Height")
            {
                Recenter();
            }
        }

        void MyViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedShop")
            {
                Recenter();
            }
        }

        private void Recenter()
        {
            if (myViewModel.SelectedShop == null)
                return;
            // Children are matched to the selection by shop Id through each child's binding
            // context.
            var target = flex.Children.Where(v => (v.BindingContext as Commandable<Model.Shop>).Target.Id == myViewModel.SelectedShop.Id).FirstOrDefault();
            if (target == null)
                return;
            // The scroll is posted to the main thread, runs without animation, and any exception
            // it throws is discarded.
            Device.BeginInvokeOnMainThread( async () =>
            {
                try
                {
                    await scroll.ScrollToAsync(target, ScrollToPosition.MakeVisible, false);
                }
                catch {}
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Each appearance hides the navigation bar and reports the page type name as an
            // analytics screen view.
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendView(this.GetType().Name);
        }
    }
}
