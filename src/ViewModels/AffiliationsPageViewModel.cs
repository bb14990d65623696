/*
 * Lists affiliations and lets the user narrow them by initial and region, then opens the detail
 * page for the one tapped. The list arrives from the previous page under the "affiliations" key,
 * as the categories page sends it; without that key it is fetched from the server. After loading,
 * PopulateLists fills the base class's region and initial choices and FilterAction builds
 * FilteredAffiliations. A "position" parameter presets the location filter, and a "title"
 * parameter turns the header into a path under the affiliations label.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.ServerComm;

namespace FENNORIX.ViewModels {
    public class AffiliationsPageViewModel : SearchInitialAndRegionViewModelBase {

        #region Properties

        private IEnumerable<Commandable<Affiliation>> _availableAffiliations;
        public IEnumerable<Commandable<Affiliation>> AvailableAffiliations {
            get { return _availableAffiliations; }
            set { SetProperty(ref _availableAffiliations, value); }
        }

        private IEnumerable<Commandable<Affiliation>> _filteredAffiliations;
        public IEnumerable<Commandable<Affiliation>> FilteredAffiliations {
            get { return _filteredAffiliations; }
            set { SetProperty(ref _filteredAffiliations, value); }
        }

        private Affiliation _selectedAffiliation;
        public Affiliation SelectedAffiliation {
            get { return _selectedAffiliation; }
            set { SetProperty(ref _selectedAffiliation, value); }
        }

        #endregion

        #region Commands and associated actions

        public DelegateCommand OpenDetail { get; set; }

        /// <summary>
        /// Same chaining as the categories page: a name prefix match, then a region equality match
        /// over any position, with MakeComparable on both sides; a null AvailableAffiliations
        /// yields null.
        /// </summary>
        protected override void FilterAction() {
            var affiliations = AvailableAffiliations;
            if(affiliations != null) {
                if (!string.IsNullOrWhiteSpace(FilterText))
                    affiliations = affiliations.Where(e => e.Target.Name.MakeComparable().StartsWith(FilterText.MakeComparable()));
                if (!string.IsNullOrWhiteSpace(FilterLocationText))
                    affiliations = affiliations.Where(e => e.Target.Positions.Any(p => p.Region?.MakeComparable() == FilterLocationText.MakeComparable()));
            }
            FilteredAffiliations = affiliations;
        }

        /// <summary>
        /// Opens the detail page for SelectedAffiliation through OpenDetail; unlike an entry tap,
        /// it does not pass a title.
        /// </summary>
        private async void OpenAffiliationDetailAction() {
            if (SelectedAffiliation == null)
                return;
            await CheckMapsPermissionsAsync();
            var navParams = new NavigationParameters();
            navParams.Add("affiliation", SelectedAffiliation);
            await NonRepeatableNavigateAsync("AffiliationDetailPage", navParams);
        }
        /// <summary>
        /// Runs when an entry's Commandable is tapped and passes this list's Title on, so the
        /// detail page shows the same heading.
        /// </summary>
        private async void SelectAffiliationAction(Affiliation affiliation) {
            if (affiliation == null)
                return;
            await CheckMapsPermissionsAsync();
            var navParams = new NavigationParameters();
            navParams.Add("affiliation", affiliation);
            navParams.Add(TITLE_PARAMETER_KEY, Title);
            await NonRepeatableNavigateAsync("AffiliationDetailPage", navParams);
        }

        /// <summary>
        /// Marks each entry whose target equals SelectedAffiliation and clears the rest;
        /// AvailableAffiliations must already be loaded, because foreach throws on null.
        /// </summary>
        private void UpdateSelectedCommandableAffiliations () {
            foreach (var affiliation in AvailableAffiliations)
                affiliation.Selected = affiliation.Target == SelectedAffiliation;
        }
        #endregion

        #region Constructors
        public AffiliationsPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService) {
            OpenDetail = new DelegateCommand(OpenAffiliationDetailAction);
        }
        #endregion

        #region INavigationAware implementation

        /// <summary>
        /// Keys shared with the pages that navigate here; the categories page sends "affiliations",
        /// "title" and "position" under these names.
        /// </summary>
        public const string AFFILIATIONS_PARAMETER_KEY = "affiliations";
        public const string POSITION_PARAMETER_KEY = "position";
        public const string TITLE_PARAMETER_KEY = "title";

        public override void OnNavigatingTo(INavigationParameters parameters) {
            base.OnNavigatingTo(parameters);
            // A loaded list means a return visit, so the filters and title stay as they were.
            if (AvailableAffiliations != null)
                return;
            if (parameters.ContainsKey(POSITION_PARAMETER_KEY)) {
                FilterLocationText = parameters.GetValue<string>(POSITION_PARAMETER_KEY);
            }
            // With a title the header becomes a path under the upper-case affiliations label;
            // without one the plain label is used as the title.
            if(parameters.ContainsKey(TITLE_PARAMETER_KEY)) {
                TitlePath = AppResources.affiliations.ToUpper() + " / ";
                Title = parameters.GetValue<string>(TITLE_PARAMETER_KEY);
            }
            else {
                Title = AppResources.affiliations;
            }
            Loading = true;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters) {
            base.OnNavigatedTo(parameters);
            if (AvailableAffiliations != null)
                return;
            // A passed list is sorted by name here, but a server list keeps its server order. For
            // example, names B, A, C become entries in the order A, B, C.
            if (parameters.ContainsKey(AFFILIATIONS_PARAMETER_KEY)) {
                AvailableAffiliations = parameters.GetValue<List<Affiliation>>(AFFILIATIONS_PARAMETER_KEY).OrderBy(a => a.Name).Select(a => new Commandable<Affiliation>(a, SelectAffiliationAction)).ToList();
                PopulateLists();
                FilterAction();
                // Clears the loading state raised in OnNavigatingTo, and only after filtering is
                // done.
                Loading = false;
            }
            else {
                Loading = true;
                var response = await ServerManager.GetAffiliationsListAsync();
                if(response.Status == ServerStatus.OK) {
                    AvailableAffiliations = response.Response.ConvertAll(a => new Commandable<Affiliation>(a, SelectAffiliationAction));
                    PopulateLists();
                    FilterAction();
                }
                else {
                    // On failure the user is alerted and the page is left; Loading is still
                    // cleared afterwards.
                    await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                    await NavigationService.GoBackAsync();
                }
                Loading = false;
            }
        }
        #endregion

        #region Support methods

        void PopulateLists () {
            // Regions come from every position of every affiliation, are de-duplicated by exact
            // string comparison, stripped of blank entries and sorted.
            AvailableRegions = AvailableAffiliations
                .SelectMany(s => s.Target.Positions)
                .Select(p => p.Region)
                .Distinct()
                .Where(r => !string.IsNullOrWhiteSpace(r))
                .OrderBy(r => r)
                .ToList();
            // Initials are the first character of each name, compared case-sensitively, then
            // de-duplicated and sorted.
            AvailableInitials = AvailableAffiliations
                .Select(s => s.Target.Name.FirstOrDefault().ToString())
                .Distinct()
                .Where(r => !string.IsNullOrWhiteSpace(r))
                .OrderBy(r => r)
                .ToList();
        }
        #endregion
    }
}
