/*
 * Loads the showroom list from the server while AvailableShowrooms is still null, and wraps each
 * showroom in a Commandable that sends taps to the detail page. It also builds the region and
 * initial lists from that data. FilterAction flags each wrapper by name match against FilterText
 * and, when CurrentPosition is known, narrows and orders the list by proximity into
 * FilteredShowrooms. SelectedShowroom drives the Instagram, Facebook and web commands, which open
 * a link only when the matching CanOpen property is true.
 */
using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.ServerComm;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace FENNORIX.ViewModels
{
    public class ShowroomsListPageViewModel : SearchTextAndPositionViewModelBase
    {
        IEnumerable<Commandable<Showroom>> _availableShowrooms;
        public IEnumerable<Commandable<Showroom>> AvailableShowrooms
        {
            get { return _availableShowrooms; }
            set
            {
                SetProperty(ref _availableShowrooms, value);
            }
        }

        IEnumerable<Commandable<Showroom>> _filteredShowrooms;
        public IEnumerable<Commandable<Showroom>> FilteredShowrooms
        {
            get { return _filteredShowrooms; }
            set
            {
                SetProperty(ref _filteredShowrooms, value);
            }
        }

        Showroom _selectedShowroom;
        public Showroom SelectedShowroom
        {
            get { return _selectedShowroom; }
            set
            {
                // The three CanOpen properties are computed from the selection, so bound UI only
                // re-evaluates them because of these notifications.
                SetProperty(ref _selectedShowroom, value);
                RaisePropertyChanged(nameof(CanOpenInstagram));
                RaisePropertyChanged(nameof(CanOpenFacebook));
                RaisePropertyChanged(nameof(CanOpenWeb));
            }
        }

        protected override void FilterAction()
        {
            // The name filter below only sets each wrapper's Filtered flag and removes nothing.
            // Without a position, FilteredShowrooms therefore holds every showroom.
            IEnumerable<Commandable<Showroom>> filtered = AvailableShowrooms;
            if (AvailableShowrooms != null)
            {
                // Blank text marks every item as Filtered. Otherwise both sides go through
                // MakeComparable before Contains, so a name and the filter text are compared in
                // the same normalized form.
                bool noFilter = string.IsNullOrWhiteSpace(FilterText);

                foreach (var showroom in AvailableShowrooms)
                    showroom.Filtered = noFilter || showroom.Target.Name.MakeComparable().Contains(FilterText.MakeComparable());

                if (CurrentPosition!= null)
                {
                    // The location's coordinates are copied into a GPSPosition because
                    // DistanceFrom works on that type.
                    GPSPosition cur = new GPSPosition()
                    {
                        Latitude = CurrentPosition.Location.Latitude,
                        Longitude = CurrentPosition.Location.Longitude
                    };
                    string loc = CurrentPosition.Locality.MakeComparable();
                    // With a known position, only showrooms with a position in the user's locality
                    // or at DistanceFrom at most DISTANCE_FILTER_THRESHOLD are kept, nearest first.
                    // Where runs before OrderBy, so Min never sees an empty Positions list.
                    filtered = filtered
                        .Where(e => e.Target.Positions.Any(p => p.City?.MakeComparable() == loc || p.DistanceFrom(cur) <= DISTANCE_FILTER_THRESHOLD))
                        .OrderBy(e => e.Target.Positions.Min(p => p.DistanceFrom(cur)));
                }
            }

            // With a position, this is a deferred LINQ query, so the Where and OrderBy distance
            // work runs again each time the UI enumerates FilteredShowrooms.
            FilteredShowrooms = filtered;
        }

        public DelegateCommand OpenSelected { get; set; }
        public DelegateCommand OpenInstagram { get; set; }
        public DelegateCommand OpenFacebook { get; set; }
        public DelegateCommand OpenWeb { get; set; }

        /// <summary>
        /// These are false when nothing is selected or the URL is null, so a link is only opened
        /// when its string passes IsValidUri.
        /// </summary>
        public bool CanOpenInstagram => SelectedShowroom?.InstagramUrl?.IsValidUri() ?? false;
        public bool CanOpenFacebook => SelectedShowroom?.FacebookUrl?.IsValidUri() ?? false;
        public bool CanOpenWeb => SelectedShowroom?.WebUrl?.IsValidUri() ?? false;

        public ShowroomsListPageViewModel(INavigationService navigationService, IPageDialogService dialogService) :
             base(navigationService, dialogService)
        {
            Title = AppResources.showrooms.ToUpper();

            OpenSelected = new DelegateCommand(OpenSelectedAction);
            OpenInstagram = new DelegateCommand(OpenInstagramAction);
            OpenFacebook = new DelegateCommand(OpenFacebookAction);
            OpenWeb = new DelegateCommand(OpenWebAction);
        }

        /// <summary>
        /// The commands are built without a canExecute delegate and can always run, so this guard
        /// is what stops an invalid or missing link from being opened.
        /// </summary>
        public void OpenInstagramAction()
        {
            if (!CanOpenInstagram)
                return;
            Device.OpenUri(new Uri(SelectedShowroom.InstagramUrl));
        }
        public void OpenFacebookAction()
        {
            if (!CanOpenFacebook)
                return;
            Device.OpenUri(new Uri(SelectedShowroom.FacebookUrl));
        }
        public void OpenWebAction()
        {
            if (!CanOpenWeb)
                return;
            Device.OpenUri(new Uri(SelectedShowroom.WebUrl));
        }

        /// <summary>
        /// This passes the whole SelectedShowroom object, which may be null, while
        /// ItemSelectedAction passes only the id. The detail page gets one of the two keys.
        /// </summary>
        async void OpenSelectedAction()
        {
            await CheckMapsPermissionsAsync();
            NavigationParameters parameters = new NavigationParameters
            {
                { "showroom", SelectedShowroom }
            };
            await NonRepeatableNavigateAsync("ShowroomDetailPage", parameters);
        }
        async void ItemSelectedAction(Showroom showroom)
        {
            // Taps on a wrapper with a null showroom or a blank id are ignored before the
            // permission check.
            if (showroom == null || string.IsNullOrWhiteSpace(showroom.Id))
                return;
            await CheckMapsPermissionsAsync();
            NavigationParameters parameters = new NavigationParameters
            {
                { "id", showroom.Id }
            };
            await NonRepeatableNavigateAsync("ShowroomDetailPage", parameters);
        }

        /// <summary>
        /// This throws if AvailableShowrooms is still null. Selected is true only for the wrapper
        /// whose Target is the same reference as SelectedShowroom.
        /// </summary>
        void UpdateSelectedCommandable()
        {
            foreach (var showroom in AvailableShowrooms)
                showroom.Selected = showroom.Target == SelectedShowroom;
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            if (AvailableShowrooms != null)
                return;
            // Loading is set here, before OnNavigatedTo starts the fetch, so the indicator can
            // appear as early as possible.
            Loading = true;
        }
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Once the list is loaded, returning to this page does not fetch it again.
            if (AvailableShowrooms != null)
                return;
            Loading = true;
            var response = await ServerManager.GetShowroomsListAsync();
            if (response.Status == ServerStatus.OK)
            {
                AvailableShowrooms = response.Response.ConvertAll(s => new Commandable<Showroom>(s, ItemSelectedAction));

                // Blank and null regions are dropped after Distinct. An empty string and a null
                // both disappear, leaving a sorted list of unique regions.
                AvailableRegions = AvailableShowrooms
                            .SelectMany(s => s.Target.Positions)
                            .Select(p => p.Region)
                            .Distinct()
                            .Where(r => !string.IsNullOrWhiteSpace(r))
                            .OrderBy(r => r)
                            .ToList();


                // Each initial is the first character of a name. Comparison is case-sensitive, so
                // "a" and "A" are kept as separate entries.
                AvailableInitials = AvailableShowrooms
                            .Select(s => s.Target.Name.FirstOrDefault().ToString())
                            .Distinct()
                            .Where(r => !string.IsNullOrWhiteSpace(r))
                            .OrderBy(r => r)
                            .ToList();
                // The filter runs once so that FilteredShowrooms is filled as soon as the data
                // exists.
                FilterAction();
            }
            else
            {
                // On any non-OK status the user is alerted and sent back. Loading is still cleared
                // afterwards.
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
            }
            Loading = false;
        }
    }
}
