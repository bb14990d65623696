/*
 * Fetches the user's cards and the user's elements once, on the first navigation. It shows the
 * cards and builds Name from the element titles. If either request fails, an alert is shown and
 * the page goes back. Later visits reuse the loaded cards.
 */
namespace FENNORIX.ViewModels
{
    using System.Collections.Generic;

    using Prism.Navigation;
    using Prism.Services;

    using FENNORIX.Localizations;
    using FENNORIX.ServerComm;
    using FENNORIX.ServerComm.Data;

    public class CardsPageViewModel : ViewModelBase
    {
        public List<string> _cards;
        public List<string> Cards
        {
            get => _cards;
            set => SetProperty(ref _cards, value);
        }

        public string _name;
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public CardsPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            Title = AppResources.fennorixCards.ToUpper();
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            if (Cards != null)
                return;

            Loading = true;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (Cards != null)
                return;

            Loading = true;

            // The two requests run one after the other, and both must return OK before anything is
            // shown.
            var res = await ServerManager.GetUserCards();
            var resElements = await ServerManager.GetUserElementsAsync();

            if (res.Status == ServerStatus.OK && resElements.Status == ServerStatus.OK)
            {
                Cards = res.Response;

                // Titles are joined with newlines and then trimmed. For example, "A" and "B" give
                // "A\nB\n", which becomes "A\nB". An empty response gives "".
                string myName = "";
                foreach (var el in resElements.Response)
                {
                    myName += el.Title + "\n";
                }
                myName = myName.Trim('\n');
                Name = myName;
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
