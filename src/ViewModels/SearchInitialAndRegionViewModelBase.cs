/*
 * Base view model for pages that filter a list by a text value and a location value, with the
 * filtering itself left to FilterAction in the derived class. Both FilterText and
 * FilterLocationText call FilterAction after every assignment, so every command that changes them
 * ends in a refilter. These commands are picking an initial or a region from an action sheet,
 * resetting either value, or reverse-geocoding the device position. The device lookup toggles the
 * shared Loading flag and reports every failure with one alert message.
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
    public abstract class SearchInitialAndRegionViewModelBase : ViewModelBase
	{
		protected const double DISTANCE_FILTER_THRESHOLD = 50;
        private string _filterText;
		public string FilterText
		{
            get => _filterText;
			set
			{
                // FilterAction runs on every assignment, including null or an unchanged value, so
                // derived filters must accept both.
                SetProperty(ref _filterText, value);
                FilterAction();
            }
		}

        private string _filterLocationText;
		public string FilterLocationText
		{
            get => _filterLocationText;
			set
			{
                SetProperty(ref _filterLocationText, value);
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

		public DelegateCommand SearchUserPositionCommand { get; set; }
		public DelegateCommand ResetPositionCommand { get; set; }
		public DelegateCommand OpenSearchCommand { get; set; }
        public DelegateCommand ResetInitialCommand { get; set; }
        public DelegateCommand SelectRegionCommand { get; set; }
        public DelegateCommand SelectInitialCommand { get; set; }

		public SearchInitialAndRegionViewModelBase(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            SearchUserPositionCommand = new DelegateCommand(SearchUserPositionAction);
            ResetPositionCommand = new DelegateCommand(ResetPositionAction);
            // Flips the panel each time; OnNavigatingTo closes it again whenever the page is
            // entered.
            OpenSearchCommand = new DelegateCommand(() => 
            {
                ShowSearch = !ShowSearch;
            });
            SelectRegionCommand = new DelegateCommand(SelectRegionAction);
            SelectInitialCommand = new DelegateCommand(SelectInitialAction);
            ResetInitialCommand = new DelegateCommand(ResetInitialAction);
        }

		private void ResetPositionAction()
		{
            FilterLocationText = null;
		}

		/// <summary>
		/// async void because it is bound to a command, so every exception is caught here; the
		/// command has no task through which one could be observed.
		/// </summary>
		private async void SearchUserPositionAction()
        {
            Loading = true;
            try
            {
                var position = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                // A missing location gets the same alert as a geocoding failure.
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
                // Only the first placemark is used; its AdminArea, for example a state or
                // province, becomes the location filter and so triggers FilterAction.
                var address = addresses.First();
                FilterLocationText = address.AdminArea;
            }
            catch (Exception e)
            {
                GoogleAnalytics.Current.Tracker.SendException(e, false);
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.geocodeErrorDescription, AppResources.popupDismiss);
                // Clearing the filter also refilters, so after a failed lookup the list has no
                // location filter.
                FilterLocationText = null;
            }
            finally
            {
                // Clears Loading on every path, including the early returns after the alerts.
                Loading = false;
            }
        }

		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);
			this.ShowSearch = false;
		}

		private async void SelectRegionAction()
		{
            // With nothing to offer, the sheet is not shown at all.
            if (AvailableRegions == null || AvailableRegions.Count == 0)
                return;
			var cancelPlaceholder = AppResources.popupCancel;
			// The sheet returns the text of the tapped button; null for the destruction button
			// leaves only Cancel and the region entries.
			var response = await DialogService.DisplayActionSheetAsync(
				AppResources.searchRegionPlaceholder,
				cancelPlaceholder,
				null,
				AvailableRegions.ToArray()
			);
			// A blank response or the cancel label leaves the filter unchanged; any other text is
			// a region entry and triggers FilterAction.
			if (!string.IsNullOrWhiteSpace(response) && response != cancelPlaceholder)
				FilterLocationText = response;
		}

        private void ResetInitialAction()
        {
            // Null rather than an empty string is set here, and it still runs FilterAction, which
            // must treat null as no filter.
            FilterText = null;
        }

		private async void SelectInitialAction()
		{
            if (AvailableInitials == null || AvailableInitials.Count == 0)
                return;
            var cancelPlaceholder = AppResources.popupCancel;
			var response = await DialogService.DisplayActionSheetAsync(
				AppResources.searchInitialPlaceholder,
				cancelPlaceholder,
				null,
				AvailableInitials.ToArray()
			);
			if (!string.IsNullOrWhiteSpace(response) && response != cancelPlaceholder)
                FilterText = response;
		}

		/// <summary>
		/// Called from both filter setters after the new value is stored, so implementations read
		/// FilterText and FilterLocationText directly.
		/// </summary>
		protected abstract void FilterAction();
    }
}
