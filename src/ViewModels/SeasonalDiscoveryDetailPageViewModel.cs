/*
 * Shows one seasonal discovery, fetched by the id passed in navigation and titled with the passed
 * title under a categories path. OnNavigatingTo sets the titles on every entry and raises Loading
 * only when nothing is loaded yet. OnNavigatedTo then fetches the element once; on failure it
 * alerts and navigates back. OpenPdfCommand hands the element's Pdf link to the platform launcher.
 */
using FENNORIX.Helpers;
using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.ServerComm;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;

namespace FENNORIX.ViewModels
{
    public class SeasonalDiscoveryDetailPageViewModel : ViewModelBase
    {
        public const string ID_PARAM_KEY = "id";
        public const string TITLE_PARAM_KEY = "title";
        private SeasonalDiscovery _element;
        public SeasonalDiscovery Element
        {
            get => _element;
            set => SetProperty(ref _element, value);
        }

        public DelegateCommand OpenPdfCommand { get; set; }

		public SeasonalDiscoveryDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            OpenPdfCommand = new DelegateCommand(() => 
            {
                // Does nothing before the element has loaded or when it has no PDF link.
                if (Element == null || string.IsNullOrWhiteSpace(Element.Pdf))
                    return;
                // Fire-and-forget: the task and its boolean result are discarded, so a link that
                // no app can open gives no feedback.
                _ = Launcher.TryOpenAsync(Element.Pdf);
            });
        }

		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);
            TitlePath = AppResources.seasonalDiscoveryCategories.ToUpper() + " / ";
            Title = parameters.GetValue<string>(TITLE_PARAM_KEY);

            if (Element != null)
                return;

			Loading = true;
		}

		public async override void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);

			// A loaded element is kept, so returning to this page does not refetch.
			if (Element != null)
                return;

			Loading = true;

			// The id under ID_PARAM_KEY is set by the list page from the chosen discovery.
			var response = await ServerManager.GetSeasonalDiscoveryDetailAsync(parameters.GetValue<int>(ID_PARAM_KEY));
            if (response.Status == ServerStatus.OK)
            {
                Element = response.Response;
            }
            else
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
            }

			Loading = false;
		}
    }
}
