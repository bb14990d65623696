/*
 * Supplies the newsletter page's title, which is the localized newsletter string in upper case,
 * and its address, which ServerStrings builds for the current two-letter language.
 */
using System;
using System.Runtime.CompilerServices;

using Prism.Navigation;
using Prism.Services;

using FENNORIX.ServerComm;

namespace FENNORIX.ViewModels {
    public class AboutPageViewModel : ViewModelBase {

        #region Properties

        private string _url;
        public string Url {
            get { return _url; }
            set { SetProperty(ref _url, value); }
        }

        #endregion

        #region Constructors
        public AboutPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService) {
            Title = Localizations.AppResources.newsletter.ToUpper();
            Url = ServerStrings.NewsletterPage(ServerManager.TwoLetterLang);
        }
        #endregion
    }
}
