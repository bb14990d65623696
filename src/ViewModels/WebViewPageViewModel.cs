/*
 * Shows a web page whose title, address and header mode come from navigation parameters, with a
 * command that returns to the previous page.
 */
using System;

namespace FENNORIX.ViewModels
{
    public class WebViewPageViewModel : ViewModelBase
    {
        #region Variables
        private string _webUrl;
        private bool _titleOnly;
        #endregion
        #region Properties
        public string WebUrl
        {
            get => _webUrl;
            set => SetProperty(ref _webUrl, value);
        }
        public bool TitleOnly
        {
            get => _titleOnly;
            set => SetProperty(ref _titleOnly, value);
        }
        public Prism.Commands.DelegateCommand GoBackCommand { get; set; }
        #endregion
        public WebViewPageViewModel(Prism.Navigation.INavigationService navigationService, Prism.Services.IPageDialogService dialogService) : base(navigationService, dialogService) 
        {
            // The lambda awaits GoBackAsync so the command simply navigates back.
            GoBackCommand = new Prism.Commands.DelegateCommand(async () => await NavigationService.GoBackAsync());
        }
        public override void OnNavigatingTo(Prism.Navigation.INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // The "title" parameter is read and upper-cased on every navigation here, matching the
            // upper-case titles of the other view models.
            Title = parameters.GetValue<string>("title").ToUpper();
            WebUrl = parameters.GetValue<string>("url");
            // titleOnly is optional; when absent, TitleOnly keeps its current value, which is
            // false on a new instance.
            if (parameters.ContainsKey("titleOnly"))
                TitleOnly = parameters.GetValue<bool>("titleOnly");
        }
    }
}
