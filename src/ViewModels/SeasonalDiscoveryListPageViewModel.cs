/*
 * Lists the seasonal discoveries of one category, fetched by the id passed in navigation. Each one
 * is wrapped in a Commandable that opens the detail page. Titles are set on each entry, while the
 * request runs only the first time, after navigation completes. A failed request alerts and
 * navigates back. Opening an item passes the discovery's id and this page's own title onward.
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
    public class SeasonalDiscoveryListPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Both keys match those the categories page sends and the detail page reads.
        /// </summary>
        public const string ID_PARAM_KEY = "id";
        public const string TITLE_PARAM_KEY = "title";

        private List<Commandable<SeasonalDiscovery>> _elements;
        public List<Commandable<SeasonalDiscovery>> Elements
        {
            get => _elements;
            set => SetProperty(ref _elements, value);
        }

		public SeasonalDiscoveryListPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
        }

		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);
            TitlePath = AppResources.seasonalDiscoveryCategories.ToUpper() + " / ";
            // The title is the category name sent by the categories page.
            Title = parameters.GetValue<string>(TITLE_PARAM_KEY);

            if (Elements != null)
                return;

			Loading = true;
		}

		public async override void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);

			if (Elements != null)
				return;

			Loading = true;

			var response = await ServerManager.GetSeasonalDiscoveryListForCategoryAsync(parameters.GetValue<int>(ID_PARAM_KEY));
            if (response.Status == ServerStatus.OK)
            {
                Elements = response.Response.Select(s => new Commandable<SeasonalDiscovery>(s, OpenDetailAction)).ToList();
            }
            else
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
            }

			Loading = false;
		}

		private async void OpenDetailAction(SeasonalDiscovery discovery)
		{
			var parameters = new NavigationParameters();
			parameters.Add(ID_PARAM_KEY, discovery.Id);
			// Passes this page's title, the category name, rather than the discovery's name, so
			// the detail page shows the category as its title.
			parameters.Add(TITLE_PARAM_KEY, Title);

			await NonRepeatableNavigateAsync("SeasonalDiscoveryDetailPage", parameters);
		}
    }
}
