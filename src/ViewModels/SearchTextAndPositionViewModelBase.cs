/*
 * Base view model for pages that filter a list by text and by a geocoded position, with the
 * filtering itself left to FilterAction in the derived class. FilterText and CurrentPosition call
 * FilterAction on every assignment. FilterLocationText only holds the typed or picked place name
 * and refilters nothing by itself. A position comes either from the device location or from
 * forward-geocoding FilterLocationText. Both paths then reverse-geocode, so CurrentPosition is a
 * placemark stamped with the coordinates that were used. Both lookups toggle the shared Loading
 * flag and show one alert message for every failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FENNORIX.Localizations;
using FENNORIX.Model;
using Newtonsoft.Json;
using Plugin.GoogleAnalytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Distance = Xamarin.Forms.GoogleMaps.Distance;
using Position = Xamarin.Forms.GoogleMaps.Position;

namespace FENNORIX.ViewModels
{
    public abstract class SearchTextAndPositionViewModelBase : ViewModelBase
	{
		protected const double DISTANCE_FILTER_THRESHOLD = 50;
        private string _filterText;
		public string FilterText
		{
            get => _filterText;
			set
			{
                SetProperty(ref _filterText, value);
                // As with CurrentPosition, FilterAction runs on every assignment, including null
                // or unchanged values.
                FilterAction();
            }
		}

        private string _filterLocationText;
		public string FilterLocationText
		{
            get => _filterLocationText;
			set
			{
                // No FilterAction here: typed or picked text takes effect only once
                // SearchPositionCommand resolves it into CurrentPosition.
                SetProperty(ref _filterLocationText, value);
            }
		}

		/// <summary>
		/// Holds the reverse-geocoded placemark; null means no position filter.
		/// </summary>
		private Placemark _currentPosition;
		public Placemark CurrentPosition
		{
            get => _currentPosition;
			set
			{
                SetProperty(ref _currentPosition, value);
                FilterAction();
            }
		}

		private bool _showSearch;
		public bool ShowSearch
		{
            get => _showSearch;
			set => SetProperty(ref _showSearch, value);
		}

        private List<string> _availableRegions;
        public List<string> AvailableRegions
        {
            get => _availableRegions;
            set => SetProperty(ref _availableRegions, value);
        }

        private List<string> _availableInitials;
        public List<string> AvailableInitials
        {
            get => _availableInitials;
            set => SetProperty(ref _availableInitials, value);
        }

		public DelegateCommand SearchPositionCommand { get; set; }
		public DelegateCommand SearchUserPositionCommand { get; set; }
		public DelegateCommand ResetPositionCommand { get; set; }
		public DelegateCommand OpenSearchCommand { get; set; }
        public DelegateCommand SelectRegionCommand { get; set; }
        public DelegateCommand SelectInitialCommand { get; set; }

		public SearchTextAndPositionViewModelBase(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            SearchPositionCommand = new DelegateCommand(SearchPositionAction);
            SearchUserPositionCommand = new DelegateCommand(SearchUserPositionAction);
            ResetPositionCommand = new DelegateCommand(ResetPositionAction);
            OpenSearchCommand = new DelegateCommand(() => 
            {
                ShowSearch = !ShowSearch;
            });
            SelectRegionCommand = new DelegateCommand(SelectRegionAction);
            SelectInitialCommand = new DelegateCommand(SelectInitialAction);
        }

		private void ResetPositionAction()
		{
            // Clearing CurrentPosition refilters without a position; emptying the text afterwards
            // refilters nothing.
            CurrentPosition = null;
            FilterLocationText = "";
		}

        /// <summary>
        /// async void bound to a command, so all exceptions are caught here, and Loading is cleared
        /// in finally on every path, early returns included.
        /// </summary>
        private async void SearchUserPositionAction()
        {
            Loading = true;
            try
            {
                var position = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                if (position == null)
                {
                    await DialogService.DisplayAlertAsync(AppResources.error, AppResources.geocodeErrorDescription, AppResources.popupDismiss);
                    return;
                }
                var addresses = await Geocoding.GetPlacemarksAsync(position);
                if (addresses == null || addresses.Count() == 0)
                {
                    await DialogService.DisplayAlertAsync(AppResources.error, AppResources.geocodeErrorDescription, AppResources.popupDismiss);
                    return;
                }
                var address = addresses.First();
                // Keeps the first placemark and then stamps it with the device coordinates that
                // were looked up.
                CurrentPosition = address;
                CurrentPosition.Location = position;
            }
            catch (Exception e)
            {
                GoogleAnalytics.Current.Tracker.SendException(e, false);
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.geocodeErrorDescription, AppResources.popupDismiss);
                // A failed lookup clears the position, which refilters without it.
                CurrentPosition = null;
            }
            finally
            {
                Loading = false;
            }
        }

		/// <summary>
		/// Forward-geocodes the typed text, takes the first match, then reverse-geocodes it to get
		/// a placemark. Loading is reset by hand before each return and after a geocoder error.
		/// </summary>
		private async void SearchPositionAction()
        {
            // Null or empty text is not looked up, but whitespace-only text still goes to the
            // geocoder.
            if (string.IsNullOrEmpty(FilterLocationText))
                return;
            Loading = true;
            try
            {
                // Forward geocoding may yield several candidates, for example several places
                // sharing a town name; only the first is used.
                var locations = await Geocoding.GetLocationsAsync(FilterLocationText);
                if (locations == null || locations.Count() == 0)
                {
                    await DialogService.DisplayAlertAsync(AppResources.error, AppResources.geocodeErrorDescription, AppResources.popupDismiss);
                    Loading = false;
                    return;
                }
                var location = locations.First();
                var addresses = await Geocoding.GetPlacemarksAsync(location);
                if (addresses == null || addresses.Count() == 0)
                {
                    await DialogService.DisplayAlertAsync(AppResources.error, AppResources.geocodeErrorDescription, AppResources.popupDismiss);
                    Loading = false;
                    return;
                }
                var address = addresses.First();
                CurrentPosition = address;
                // Stamps the placemark with the forward-geocoded point that was searched for.
                CurrentPosition.Location = location;
                Loading = false;
            }
            catch (Exception e)
            {
                // The geocoder can fail, e.g. with no network: reported as finding nothing.
                GoogleAnalytics.Current.Tracker.SendException(e, false);
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.geocodeErrorDescription, AppResources.popupDismiss);
                Loading = false;
            }
        }

		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);
			// Closes the search panel each time the page is entered, including on return.
			this.ShowSearch = false;
		}

		private async void SelectRegionAction()
		{
            // No sheet is shown when there are no regions.
            if (AvailableRegions == null || AvailableRegions.Count == 0)
                return;
			var cancelPlaceholder = "PH: CANCEL";
			var response = await DialogService.DisplayActionSheetAsync(
				"PH: REGION",
				cancelPlaceholder,
				null,
				AvailableRegions.ToArray()
			);
			// A blank response or the cancel label leaves the text unchanged. A picked region only
			// fills FilterLocationText, so SearchPositionCommand must still run before it filters
			// anything.
			if (!string.IsNullOrWhiteSpace(response) && response != cancelPlaceholder)
				FilterLocationText = response;
		}

		private async void SelectInitialAction()
		{
		}

		/// <summary>
		/// Called from the FilterText and CurrentPosition setters after the new value is stored.
		/// </summary>
		protected abstract void FilterAction();
    }
}
