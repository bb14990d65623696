/*
 * Loads the affiliation categories from the server once, keeps those with at least one affiliation
 * sorted by name, and lets the user narrow them by initial and by region. OnNavigatedTo fetches
 * the list. PopulateLists then fills the base class's region and initial choices, and FilterAction
 * derives FilteredCategories from AvailableCategories. Each category is wrapped in a Commandable
 * whose action opens the affiliations page for it, passing its affiliations, its name and any
 * chosen region.
 */
using System.Collections.Generic;
using System.Linq;

using Prism.Navigation;
using Prism.Services;

using FENNORIX.Localizations;
using FENNORIX.ServerComm;
using FENNORIX.Model;
using FENNORIX.Misc;

namespace FENNORIX.ViewModels {
    public class AffiliationCategoriesPageViewModel : SearchInitialAndRegionViewModelBase {

        #region Properties

        private IEnumerable<Commandable<AffiliationCategory>> _availableCategories;
        public IEnumerable<Commandable<AffiliationCategory>> AvailableCategories {
            get { return _availableCategories; }
            set { SetProperty(ref _availableCategories, value); }
        }

        private IEnumerable<Commandable<AffiliationCategory>> _filteredCategories;
        public IEnumerable<Commandable<AffiliationCategory>> FilteredCategories {
            get { return _filteredCategories; }
            set { SetProperty(ref _filteredCategories, value); }
        }
        #endregion

        #region Commands and associated actions

        /// <summary>
        /// Filters are chained as deferred Where clauses on AvailableCategories: a name prefix
        /// match, then a region equality match, with MakeComparable applied to both sides. With no
        /// filter text FilteredCategories is the whole list, and before loading it becomes null.
        /// </summary>
        protected override void FilterAction() {
            
            var categories = AvailableCategories;
            if(categories != null) {
                if (!string.IsNullOrWhiteSpace(FilterText))
                    categories = categories.Where(e => e.Target.Name.MakeComparable().StartsWith(FilterText.MakeComparable()));
                // A category passes the region filter when any one of its positions has that
                // region.
                if(!string.IsNullOrWhiteSpace(FilterLocationText))
                    categories = categories.Where(e => e.Target.Positions.Any(p => p.Region?.MakeComparable() == FilterLocationText.MakeComparable()));
            }
            FilteredCategories = categories;
        }

        private async void OpenCategoryDetailAction(AffiliationCategory category) {
            // The permission check is awaited, so it finishes before navigation starts.
            await CheckMapsPermissionsAsync();

            var navParams = new NavigationParameters();
            navParams.Add("affiliations", category.Affiliations);
            navParams.Add("title", category.Name);
            // The region is forwarded only when one is chosen; the affiliations page reads it as
            // its initial location filter.
            if (!string.IsNullOrWhiteSpace(FilterLocationText))
                navParams.Add("position", FilterLocationText);
            await NonRepeatableNavigateAsync("AffiliationsPage", navParams);
        }
        #endregion

        #region Constructors
        public AffiliationCategoriesPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService) {
            Title = AppResources.affiliations.ToUpper();
        }
        #endregion

        #region INavigationAware implementation

        public override void OnNavigatingTo(INavigationParameters parameters) {
            base.OnNavigatingTo(parameters);
            // A loaded list means the page is being returned to, so the existing data and filters
            // stay and the loading state is not raised again.
            if (AvailableCategories != null)
                return;
            Loading = true;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters) {
            base.OnNavigatedTo(parameters);
            // Same guard as OnNavigatingTo, so the server is queried only on the first arrival.
            if (AvailableCategories != null)
                return;
            Loading = true;
            var response = await ServerManager.GetExtendedAffiliationCategoriesListAsync();
            if (response.Status == ServerStatus.OK) {
                // Categories with a null or empty affiliation list are dropped, so every entry
                // opens a non-empty list.
                AvailableCategories = response.Response
                    .Where(c => c.Affiliations != null && c.Affiliations.Count > 0)
                    .OrderBy(c => c.Name)
                    .Select(c => new Commandable<AffiliationCategory>(c, OpenCategoryDetailAction))
                    .ToList();
                // PopulateLists reads AvailableCategories, so it must run after the assignment;
                // FilterAction then builds the first filtered view.
                PopulateLists();
                FilterAction();
            }
            else {
                // On failure the user is alerted and the page is left; Loading is still cleared
                // afterwards.
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
            }
            Loading = false;
        }
        #endregion

        #region Support methods

        void PopulateLists () {
            // Regions come from every position of every category, are de-duplicated by exact
            // string comparison, stripped of blank entries and sorted.
            AvailableRegions = AvailableCategories
                .SelectMany(s => s.Target.Positions)
                .Select(p => p.Region)
                .Distinct()
                .Where(r => !string.IsNullOrWhiteSpace(r))
                .OrderBy(r => r)
                .ToList();
            // Initials are the first character of each name, compared case-sensitively, so 'a' and
            // 'A' would appear as separate entries.
            AvailableInitials = AvailableCategories
                .Select(s => s.Target.Name.FirstOrDefault().ToString())
                .Distinct()
                .Where(r => !string.IsNullOrWhiteSpace(r))
                .OrderBy(r => r)
                .ToList();
        }
        #endregion
    }
}
