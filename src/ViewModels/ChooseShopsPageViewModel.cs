/*
 * Lets the user pick a shop category. The command takes the category string from the view and
 * navigates to ShopsListPage, passing it as "filterCategory"; a blank or null category is ignored.
 */
namespace FENNORIX.ViewModels
{
    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;
    using System;
    using FENNORIX.Localizations;

    public class ChooseShopsPageViewModel : ViewModelBase
    {
        public DelegateCommand<string> ChooseShopCommand { get; }

        public ChooseShopsPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {
            Title = AppResources.shops.ToUpper();

            ChooseShopCommand = new DelegateCommand<string>(async (string filterCategory) =>
            {
                if (string.IsNullOrWhiteSpace(filterCategory))
                    return;

                var p = new NavigationParameters();
                p.Add("filterCategory", filterCategory);
                await NonRepeatableNavigateAsync("ShopsListPage", p);
            });
        }

    }
}
