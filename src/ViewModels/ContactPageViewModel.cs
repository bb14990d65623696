/*
 * Only sets the page title, upper-cased from the localized contact text. It has no data or
 * commands.
 */
namespace FENNORIX.ViewModels
{
    using Prism.Navigation;
    using Prism.Services;
    using FENNORIX.Localizations;

    public class ContactPageViewModel : ViewModelBase
    {
        public ContactPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            Title = AppResources.contact.ToUpper();
        }
    }
}
