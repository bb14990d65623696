/*
 * Gives a web view what it needs to open an address with the current session: the title and
 * address come from the navigation parameters, and the token comes from ServerManager.
 */
using System;
using System.Runtime.CompilerServices;
using FENNORIX.ServerComm;
using Prism.Navigation;
using Prism.Services;

namespace FENNORIX.ViewModels {
    public class AuthenticatedWebViewPageViewModel : ViewModelBase {

        #region Properties 

        private string _webUrl;
        public string WebUrl {
            get { return _webUrl; }
            set { SetProperty(ref _webUrl, value); }
        }

        private string _jwt;
        public string JWT {
            get { return _jwt; }
            set { SetProperty(ref _jwt, value); }
        }

        #endregion

        #region Constructors

        public AuthenticatedWebViewPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService) {
        }

        public override void OnNavigatingTo(INavigationParameters parameters) {
            base.OnNavigatingTo(parameters);
            Title = parameters.GetValue<string>("title").ToUpper();
            WebUrl = parameters.GetValue<string>("url");
            // The token is read again on every arrival rather than kept, so a token renewed
            // between visits is picked up.
            JWT = ServerManager.CurrentToken;
        }
        #endregion
    }
}
