/*
 * Sets the page title to the upper-cased localized press text; the view model adds no state or
 * commands of its own.
 */
using System;
using FENNORIX.Localizations;
using Prism.Navigation;
using Prism.Services;

namespace FENNORIX.ViewModels
{
    public class PressPageViewModel : ViewModelBase
    {
        public PressPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            Title = AppResources.press.ToUpper();
        }
    }
}
