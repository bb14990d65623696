/*
 * Code-behind for a page with a styled map and a grid CollectionView of brands. The constructor
 * hands the map to the view model and subscribes to list and view model changes. A tapped brand
 * goes to the view model's SelectBrandAction, and the list's height sets the view model's
 * SublistRows, which becomes the grid's span. A change of items, selected brand or row count
 * scrolls the list back to the selected brand. The constructor needs InitializeComponent to have
 * set a BrandsPageViewModel as BindingContext first.
 */
using System;
using System.Linq;
using FENNORIX.Misc;
using FENNORIX.Misc.BaseClasses;
using FENNORIX.Misc.Enums;
using FENNORIX.ViewModels;
using FormsControls.Base;
using Plugin.GoogleAnalytics;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace FENNORIX.Views
{
    public partial class BrandsPage : AnimationPage
    {
        /// <summary>
        /// Same object as BindingContext, kept typed; the handlers use it without null checks.
        /// </summary>
        BrandsPageViewModel myViewModel;

        public BrandsPage()
        {
            InitializeComponent();

            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            // Map style
            map.MapStyle =  Xamarin.Forms.GoogleMaps.MapStyle.FromJson(Utilities.ReadMapsStyleJson());
            ((BrandsPageViewModel) BindingContext).MapControl = map;

            myViewModel = BindingContext as BrandsPageViewModel;

            // Get changes in the CollectionView
            collection.PropertyChanged += this.Collection_PropertyChanged;
            collection.SelectionChanged += this.Collection_SelectionChanged;

            // Get changes in the ViewModel
            if (myViewModel != null) myViewModel.PropertyChanged += this.MyViewModel_PropertyChanged;
        }

        double currentHeight = double.MaxValue;

        void Collection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only Commandable<Model.Brand> items are handled, and the wrapped Target is passed
            // on; clearing the selection afterwards lets the same brand be tapped again.
            if (collection.SelectedItem is Commandable<Model.Brand>)
            {
                // Getting the Target
                var selectedBrand = (Commandable<Model.Brand>) collection.SelectedItem;
                myViewModel.SelectBrandAction(selectedBrand.Target);

                // Clear the selection
                Device.BeginInvokeOnMainThread(() => { collection.SelectedItem = null; });
            }
        }

        void Collection_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // At 30 units per row, a height of 95 gives floor(3.17) = 3 rows, and a height of 20
            // still gives 1.
            if (e.PropertyName == "Height")
            {
                // Heights of zero or less, as before layout, are ignored.
                if (collection.Height <= 0) return;

                // Assumption: 1 row = 30dp (1.875 rem); a list lower than one row still shows one.
                myViewModel.SublistRows = Math.Max(1, (int) Math.Floor(collection.Height / 30));
            }
            else if (e.PropertyName == "ItemsSource")
            {
                // New items move positions, so the scroll is redone.
                Recenter();
            }
        }

        void MyViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedBrand")
            {
                Recenter();
            }
            else if (e.PropertyName == "SublistRows")
            {
                // Only a GridItemsLayout takes the row count, as its Span; the scroll is then
                // redone because positions shift.
                var gridLayout = collection.ItemsLayout as GridItemsLayout;

                if (gridLayout != null)
                {
                    gridLayout.Span = myViewModel.SublistRows;
                    Recenter();
                }
            }
        }

        private void Recenter()
        {
            // Nothing happens when no brand is selected or the selected brand is not in
            // FilteredBrands.
            if (myViewModel.SelectedBrand == null) return;

            var localBrand = myViewModel.FilteredBrands.FirstOrDefault(cb => cb.Target == myViewModel.SelectedBrand);

            if (localBrand == null) return;

            // The index is the brand's position in FilteredBrands; the scroll is posted to the
            // main thread and any exception from ScrollTo is ignored.
            var index = myViewModel.FilteredBrands.ToList().IndexOf(localBrand);

            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    collection.ScrollTo(index);
                }
                catch
                {
                    // Just don't do anything. Maybe there'is something wrong with indexes.
                }
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Sends a view hit named after the page class each time the page appears.
            GoogleAnalytics.Current.Tracker.SendView(this.GetType().Name);
        }
    }
}
