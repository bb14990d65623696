/*
 * Lists the shops of one category for browsing and filtering, and opens a shop's detail page or
 * its social and web links. On first arrival OnNavigatedTo reads the "filterCategory" parameter
 * and fetches that category's shops from the server. It wraps each shop in a Commandable whose tap
 * handler is ItemSelectedAction, and builds the region and initial lists from the results.
 * FilterAction then narrows AvailableShops into FilteredShops using the base class's filter texts.
 * The link commands act on SelectedShop, whose setter re-raises the matching CanOpen flags so
 * bound buttons follow the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FFImageLoading;
using Plugin.GoogleAnalytics;
using Prism.Navigation;
using Prism.Commands;
using Prism.Services;
using FENNORIX.ServerComm;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.Localizations;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;

namespace FENNORIX.ViewModels
{
    /// <summary>
    /// The base class supplies the filter texts, the region and initial lists, Title, TitlePath,
    /// Loading and the maps-permission and guarded navigation helpers used below.
    /// </summary>
    public class ShopsListPageViewModel : SearchInitialAndRegionViewModelBase
    {
        bool _showRegionSearch;
        public bool ShowRegionSearch { get => _showRegionSearch; set => SetProperty(ref _showRegionSearch, value); }

        IEnumerable<Commandable<Shop>> _availableShops;
        public IEnumerable<Commandable<Shop>> AvailableShops { get => _availableShops; set => SetProperty(ref _availableShops, value); }

        IEnumerable<Commandable<Shop>> _filteredShops;
        public IEnumerable<Commandable<Shop>> FilteredShops { get => _filteredShops; set => SetProperty(ref _filteredShops, value); }

        Shop _selectedShop;
        /// <summary>
        /// After storing the shop, the setter raises all three CanOpen flags, because they are
        /// computed from SelectedShop and have no backing fields of their own.
        /// </summary>
        public Shop SelectedShop { get => _selectedShop; set { SetProperty(ref _selectedShop, value); RaisePropertyChanged(nameof(CanOpenInstagram)); RaisePropertyChanged(nameof(CanOpenFacebook)); RaisePropertyChanged(nameof(CanOpenWeb)); } }

        protected override void FilterAction()
        {
            // Filtering always starts from the full AvailableShops list, so clearing a filter text
            // restores every shop.
            var shops = AvailableShops;

            if (shops != null)
            {
                if (!string.IsNullOrWhiteSpace(FilterText))
                    shops = shops.Where(e => e.Target.Name.MakeComparable().StartsWith(FilterText.MakeComparable()));
                if (!string.IsNullOrWhiteSpace(FilterLocationText))
                    shops = shops.Where(e => e.Target.Positions.Any(p => p.Region?.MakeComparable() == FilterLocationText.MakeComparable()));
            }
                
            // The Where calls are deferred queries, so FilteredShops is re-evaluated each time it
            // is enumerated, and it becomes null when nothing has loaded yet.
            FilteredShops = shops;
        }

        #region Button handlers

        public DelegateCommand OpenSelected { get; set; }
        public DelegateCommand OpenInstagram { get; set; }
        public DelegateCommand OpenFacebook { get; set; }
        public DelegateCommand OpenWeb { get; set; }

        #endregion

        #region Button action enabling

        /// <summary>
        /// Any null link in SelectedShop, InstagramUrl or the validity check yields false, so the
        /// button stays disabled when nothing is selected.
        /// </summary>
        public bool CanOpenInstagram { get => SelectedShop?.InstagramUrl?.IsValidUri() ?? false; }
        public bool CanOpenFacebook { get => SelectedShop?.FacebookUrl?.IsValidUri() ?? false; }
        public bool CanOpenWeb { get => SelectedShop?.WebUrl?.IsValidUri() ?? false; }

        #endregion

        #region Custom actions

        public ShopsListPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            OpenSelected = new DelegateCommand(OpenSelectedAction);
            OpenInstagram = new DelegateCommand(OpenInstagramAction);
            OpenFacebook = new DelegateCommand(OpenFacebookAction);
            OpenWeb = new DelegateCommand(OpenWebAction);
        }

        public void OpenInstagramAction()
        {
            // Checking the same flag the button binds to means new Uri only ever receives a string
            // that IsValidUri accepted.
            if (!CanOpenInstagram)
                return;

            Device.OpenUri(new Uri(SelectedShop.InstagramUrl));
        }

        public void OpenFacebookAction()
        {
            if (!CanOpenFacebook)
                return;

            Device.OpenUri(new Uri(SelectedShop.FacebookUrl));
        }

        public void OpenWebAction()
        {
            if (!CanOpenWeb)
                return;

            Device.OpenUri(new Uri(SelectedShop.WebUrl));
        }

        async void OpenSelectedAction()
        {
            // The maps permission check runs before navigation, so the detail page opens after the
            // prompt has been answered.
            await CheckMapsPermissionsAsync();
            // This path passes the whole Shop object, while ItemSelectedAction passes only its id.
            var navigationParameters = new NavigationParameters() { { "shop", SelectedShop }, { "title", Title } };
            await NonRepeatableNavigateAsync("ShopDetailPage", navigationParameters);
        }

        async void ItemSelectedAction(Shop shop)
        {
            // Taps on a missing shop or one with a blank id are ignored, since the detail page
            // would have nothing to load.
            if (shop == null || string.IsNullOrWhiteSpace(shop.Id))
                return;

            await CheckMapsPermissionsAsync();
            var navigationParameters = new NavigationParameters { { "id", shop.Id }, { "title", Title } };
            await NonRepeatableNavigateAsync("ShopDetailPage", navigationParameters);
        }

        void UpdateSelectedCommandable()
        {
            // Marks exactly one wrapper as Selected, the one whose shop id equals SelectedShop's,
            // and expects both AvailableShops and SelectedShop to be set.
            foreach (var commandable in AvailableShops)
            {
                commandable.Selected = commandable.Target.Id == SelectedShop.Id;
            }
        }

        #endregion

        #region Page life cycle events

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // A non-null list means the page was already loaded, for example when returning from a
            // detail page, so the list and filters are kept.
            if (AvailableShops != null)
                return;

            // Setting Loading before the async load in OnNavigatedTo lets the busy indicator
            // appear as soon as the page starts appearing.
            Loading = true;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (AvailableShops != null)
                return;

            // Without a non-blank category there is nothing to request, so the user sees the
            // generic error and is sent back.
            if (!parameters.TryGetValue("filterCategory", out string filterCategory) || string.IsNullOrWhiteSpace(filterCategory))
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
                return;
            }

            // TitlePath is the upper-cased shops label followed by " / ", shown ahead of the
            // category title.
            TitlePath = AppResources.shops.ToUpper() + " / ";
            Title = ServerStrings.TitleFromCategory(filterCategory);
            Loading = true;
            // The region filter is hidden only for the worldwide category.
            ShowRegionSearch = filterCategory != ServerStrings.CATEGORY_WW;
            var request = await ServerManager.GetShopsListAsync(filterCategory);

            if (request.Status == ServerStatus.OK)
            {
                // Shops are sorted by name, and ToList fixes the list, so later filtering
                // enumerates these same wrappers instead of rebuilding them.
                AvailableShops = request.Response.OrderBy(s => s.Name).Select(s => new Commandable<Shop>(s, ItemSelectedAction) { Filtered = true }).ToList();
                // Regions from all positions are de-duplicated, blanks dropped and the rest
                // sorted, so regions "B", null, "A", "B" give ["A", "B"].
                AvailableRegions = AvailableShops.SelectMany(s => s.Target.Positions).Select(p => p.Region).Distinct().Where(r => !string.IsNullOrWhiteSpace(r)).OrderBy(r => r).ToList();
                // Each initial is the first character of a shop name, so names "Beta", "Alpha" and
                // "Bravo" give ["A", "B"].
                AvailableInitials = AvailableShops.Select(s => s.Target.Name.FirstOrDefault().ToString()).Distinct().Where(r => !string.IsNullOrWhiteSpace(r)).OrderBy(r => r).ToList();
                // Applies any filter text already entered to the freshly loaded list.
                FilterAction();
            }
            else
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
            }
            // Loading is cleared on both the success and the failure path.
            Loading = false;
        }

        #endregion
    }
}
