/*
 * Shows the brand list and, for a chosen brand, the shops and showrooms that carry it, both in a
 * list and as map pins. On the first navigation the brands are fetched once and each is wrapped in
 * a Commandable whose command is SelectBrandAction. FilterText and SublistRows both feed
 * FilterAction, which writes FilteredBrands. Selecting a brand fetches its shops, then its
 * showrooms. Each one found becomes a list element plus a pin for each of its positions, and both
 * share the same Commandable. A pin tap and a list tap therefore end in the same detail
 * navigation.
 */
namespace FENNORIX.ViewModels
{
    using Plugin.GoogleAnalytics;
    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using FENNORIX.Localizations;
    using FENNORIX.Model;
    using FENNORIX.Misc;
    using FENNORIX.ServerComm;
    using Xamarin.Forms.GoogleMaps;

    public class BrandsPageViewModel : ViewModelBase
    {
        private IEnumerable<Commandable<Brand>> _availableBrands;
        public IEnumerable<Commandable<Brand>> AvailableBrands
        {
            get => _availableBrands;
            set => SetProperty(ref _availableBrands, value);
        }

        private IEnumerable<Commandable<Brand>> _filteredBrands;
        public IEnumerable<Commandable<Brand>> FilteredBrands
        {
            get => _filteredBrands;
            set => SetProperty(ref _filteredBrands, value);
        }

        private string _filterText;
        public string FilterText
        {
            get => _filterText;
            set
            {
                SetProperty(ref _filterText, value);
                FilterAction();
            }
        }

        private int _sublistRows;
        public int SublistRows
        {
            get => _sublistRows;
            set
            {
                SetProperty(ref _sublistRows, value);
                FilterAction();
            }
        }

        /// <summary>
        /// Does nothing until SublistRows is positive, so FilteredBrands stays unset until the view
        /// reports a row count. It runs from both setters and again after the brands load, so a
        /// filter typed before loading still takes effect. A blank filter hands over the same
        /// sequence as AvailableBrands.
        /// </summary>
        private void FilterAction()
        {
            if (SublistRows <= 0)
                return;

            if (string.IsNullOrWhiteSpace(FilterText))
            {
                FilteredBrands = AvailableBrands;
                return;
            }

            // Both sides pass through MakeComparable, so matching follows whatever normalisation
            // it applies. ToList fixes the result at this moment; before the list loads it is null.
            FilteredBrands = AvailableBrands?.Where(a => a.Target.Name.MakeComparable().Contains(FilterText.MakeComparable())).ToList();
            
        }

        private Brand _selectedBrand;
        public Brand SelectedBrand
        {
            get => _selectedBrand;
            set => SetProperty(ref _selectedBrand, value);
        }

        private IEnumerable<Commandable<object>> _selectedBrandElements;
        public IEnumerable<Commandable<object>> SelectedBrandElements
        {
            get => _selectedBrandElements;
            set => SetProperty(ref _selectedBrandElements, value);
        }

        private IEnumerable<ElementGPSPosition> _selectedBrandPositions;
        public IEnumerable<ElementGPSPosition> SelectedBrandPositions
        {
            get => _selectedBrandPositions;
            set => SetProperty(ref _selectedBrandPositions, value);
        }

        /// <summary>
        /// Bound to the map's info-window click. Its handler reads the pin's binding context.
        /// </summary>
        public DelegateCommand<InfoWindowClickedEventArgs> PinClicked { get; set; }

        public BrandsPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {
            Title = AppResources.brands.ToUpper();

            PinClicked = new DelegateCommand<InfoWindowClickedEventArgs>(OnPinClickedAction);

        }

        /// <summary>
        /// Pins whose BindingContext is not an ElementGPSPosition are ignored. Otherwise the shared
        /// Commandable's command runs with its target, which is SelectShopAction or
        /// SelectShowroomAction with the shop or showroom.
        /// </summary>
        private void OnPinClickedAction(InfoWindowClickedEventArgs e)
        {
            var element = e.Pin.BindingContext as ElementGPSPosition;
            if (element is null)
                return;

            element.Commandable.Command?.Execute(element.Commandable.Target);
        }

        private Map _map;
        /// <summary>
        /// The setter stores the map without raising a change notification. It turns on the
        /// my-location button only when a map is given; null is accepted and just stored.
        /// </summary>
        public Map MapControl
        {
            get => _map;
            set
            {
                _map = value;
                if (!(value is null))
                    _map.UiSettings.MyLocationButtonEnabled = true;
            }
        }

        /// <summary>
        /// Runs as async void, so callers do not wait for it. Shops are fetched first, then
        /// showrooms. If either request fails, an alert is shown, SelectedBrand is cleared and the
        /// method returns before anything is built. On success each shop or showroom gets one
        /// Commandable and one ElementGPSPosition per entry in its Positions. For example, a shop
        /// with three positions gives one list element and three pins, all sharing that
        /// Commandable.
        /// </summary>
        public async void SelectBrandAction(Brand brand)
        {
            Loading = true;

            var resShops = await ServerManager.GetShopsForBrandAsync(brand.Id.ToString());
            if (resShops.Status != ServerStatus.OK)
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                SelectedBrand = null;
                Loading = false;
                return;
            }

            var resShowrooms = await ServerManager.GetShowroomsForBrandAsync(brand.Id.ToString());
            if (resShowrooms.Status != ServerStatus.OK)
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                SelectedBrand = null;
                Loading = false;
                return;
            }

            var brandElements = new List<Commandable<object>>();
            var brandPositions = new List<ElementGPSPosition>();

            resShops.Response.ForEach(s =>
            {
                var c = new Commandable<object>(s, SelectShopAction);
                brandElements.Add(c);
                s.Positions.ForEach(p => brandPositions.Add(new ElementGPSPosition() { Commandable = c, Position = p, PinIcon = "pinShop.png" }));
            });

            resShowrooms.Response.ForEach(s =>
            {
                var c = new Commandable<object>(s, SelectShowroomAction);
                brandElements.Add(c);
                s.Positions.ForEach(p => brandPositions.Add(new ElementGPSPosition() { Commandable = c, Position = p, PinIcon = "pinShowroom.png" }));
            });

            // SelectedBrand must be set before UpdateSelectedCommandableBrands runs, because that
            // method compares each entry against it.
            SelectedBrand = brand;
            SelectedBrandElements = brandElements;
            SelectedBrandPositions = brandPositions;
            UpdateSelectedCommandableBrands();

            MapControl?.Recenter();

            // Sends an analytics event under the "Brands" category, labelled with the brand name.
            GoogleAnalytics.Current.Tracker.SendEvent("Brands", "View Brand", brand.Name);

            Loading = false;
        }

        /// <summary>
        /// The argument is cast to Shop with as. The permission check is awaited before navigating,
        /// with the shop's Id passed as "id".
        /// </summary>
        private async void SelectShopAction(object shop)
        {
            await CheckMapsPermissionsAsync();

            var p = new NavigationParameters();
            p.Add("id", (shop as Shop).Id);

            await NonRepeatableNavigateAsync("ShopDetailPage", p);
        }

        private async void SelectShowroomAction(object showroom)
        {
            await CheckMapsPermissionsAsync();

            var p = new NavigationParameters();
            p.Add("id", (showroom as Showroom).Id);

            await NonRepeatableNavigateAsync("ShowroomDetailPage", p);
        }

        /// <summary>
        /// Sets Selected to true on each entry whose Target equals SelectedBrand and to false on
        /// all others, so a null selection highlights none. It needs AvailableBrands to be
        /// non-null.
        /// </summary>
        private void UpdateSelectedCommandableBrands()
        {
            foreach (var c in AvailableBrands)
                c.Selected = c.Target == SelectedBrand;
        }

        /// <summary>
        /// Only turns Loading on early so the busy state shows before OnNavigatedTo fetches. Once
        /// the list is loaded, returning to the page skips this and keeps the existing list.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            if (AvailableBrands != null)
                return;

            Loading = true;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (AvailableBrands != null)
                return;

            Loading = true;

            // On failure an alert is shown and the page navigates back. Loading is cleared on both
            // paths.
            var res = await ServerManager.GetBrandsListAsync();
            if (res.Status == ServerStatus.OK)
            {
                AvailableBrands = res.Response.ConvertAll(b => new Commandable<Brand>(b, SelectBrandAction));
                FilterAction();

            }
            else
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
            }

            Loading = false;
        }

    }

    /// <summary>
    /// One map pin: its position, its icon file name, and the Commandable it shares with the list
    /// element it belongs to.
    /// </summary>
    public class ElementGPSPosition
    {
        public GPSPosition Position { get; set; }
        public string PinIcon { get; set; }
        public Commandable<object> Commandable { get; set; }
    }

    /// <summary>
    /// Holds a sequence of brand entries under the single property Sublist.
    /// </summary>
    public class BrandsSublist
    {
        public IEnumerable<Commandable<Brand>> Sublist { get; set; }
    }

}
