/*
 * Loads the seasonal discovery categories from the server once per view model. Each category is
 * wrapped in a Commandable whose command opens that category's list page. Loading is raised while
 * navigating in, and the fetch runs after navigation completes. A cached Categories list skips
 * both, so coming back to the page does not refetch. A failed request shows a network-error alert
 * and navigates back.
 */
using System.Collections.Generic;
using System.Linq;
using FENNORIX.Helpers;
using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.ServerComm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;

namespace FENNORIX.ViewModels
{
    public class SeasonalDiscoveryCateogoriesPageViewModel : ViewModelBase
    {
        private List<Commandable<SeasonalDiscoveryCategory>> _categories;
        public List<Commandable<SeasonalDiscoveryCategory>> Categories
        {
            get => _categories;
            set => SetProperty(ref _categories, value);
        }

        public SeasonalDiscoveryCateogoriesPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            Title = AppResources.seasonalDiscoveryCategories.ToUpper();
        }

		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);

			if (Categories != null)
				return;

			// Raised before the page appears; OnNavigatedTo clears it once the request is done.
			Loading = true;
		}

		public async override void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);

			if (Categories != null)
				return;

			Loading = true;

			var response = await ServerManager.GetSeasonalDiscoveryCategoriesAsync();
            if (response.Status == ServerStatus.OK)
            {
                Categories = response.Response.Select(c => new Commandable<SeasonalDiscoveryCategory>(c, OpenCategoryDetailAction)).ToList();
            }
            else
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
            }

			// Reached both on success and after going back on failure.
			Loading = false;
		}

		private async void OpenCategoryDetailAction(SeasonalDiscoveryCategory category)
		{
			var parameters = new NavigationParameters();
			// The keys "id" and "title" match the list page's ID_PARAM_KEY and TITLE_PARAM_KEY.
			parameters.Add("id", category.Id);
			parameters.Add("title", category.Name);

			await NonRepeatableNavigateAsync("SeasonalDiscoveryListPage", parameters);
		}
    }
}
