/*
 * Drives the login screen: sign-in with credentials, sign-in as guest, in-app web pages for
 * registration and password recovery, and external links for membership and collaboration. Both
 * kinds of sign-in end at NavigateToMenu, which opens the main page through an absolute Prism URI
 * and so replaces the navigation stack. Credential sign-in guards against double submission with
 * Loading and shows a separate alert for rejected credentials and for network errors.
 */
using System.Threading.Tasks;
using Plugin.GoogleAnalytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using FENNORIX.Model;
using FENNORIX.ServerComm;
using static System.String;
using static FENNORIX.Localizations.AppResources;

namespace FENNORIX.ViewModels
{
    public class LoginPageViewModel : ViewModelBase
    {
        private string _username;
        
        public string Username
        {
            get => _username;
            set => SetProperty(ref _username, value);
        }
        
        private string _password;

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }
        
        public DelegateCommand Login { get; set; }
        
        public DelegateCommand Register { get; set; }
        
        public DelegateCommand RetrievePassword { get; set; }

        public DelegateCommand BecomeMember { get; set; }

        public DelegateCommand Collaborate { get; set; }

        public DelegateCommand LoginAsGuest { get; set; }

        public LoginPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            Title = login.ToUpper();
            // Login is enabled only when both fields hold non-whitespace text, and the two
            // ObservesProperty calls re-evaluate this each time either field changes.
            Login = new DelegateCommand(LoginAction, () => !IsNullOrWhiteSpace(Username) && !IsNullOrWhiteSpace(Password));
            Login.ObservesProperty(() => Username);
            Login.ObservesProperty(() => Password);
            Register = new DelegateCommand(RegisterAction);
            RetrievePassword = new DelegateCommand(RetrievePasswordAction);
            LoginAsGuest = new DelegateCommand(LoginAsGuestAction);
            BecomeMember = new DelegateCommand(BecomeMemberAction);
            Collaborate = new DelegateCommand(CollaborateAction);
        }

        /// <summary>
        /// The result of the guest login is not checked, so the analytics event and the navigation
        /// to the menu always follow.
        /// </summary>
        private async void LoginAsGuestAction()
        {
            Loading = true;
            await ServerManager.LoginAsGuestAsync();
            Loading = false;
            GoogleAnalytics.Current.Tracker.SendEvent("Login", "Logging in as Guest");
            await NavigateToMenu();
        }

        private async void LoginAction()
        {
            // Blocks a second tap while a request is in flight, because the command's condition
            // looks only at the fields and not at Loading.
            if (Loading) return;
            Loading = true;
            var serverResponse = await ServerManager.LoginAsync(
                new UserCredentials
                {
                    Username = Username,
                    Password = Password
                }
            );
            // Only OK, Unauthorized and Error are handled; any other status just clears Loading
            // and leaves the user on this page.
            switch (serverResponse.Status)
            {
                case ServerStatus.OK:
                    GoogleAnalytics.Current.Tracker.SendEvent("Login", "Logging in as User");
                    await NavigateToMenu();
                    break;
                case ServerStatus.Unauthorized:
                    await DialogService.DisplayAlertAsync
                    (
                        error,
                        loginAuthErrorDescription,
                        popupDismiss
                    );
                break;
                case ServerStatus.Error:
                    await DialogService.DisplayAlertAsync
                    (
                        error,
                        loginNetworkErrorDescription,
                        popupDismiss
                    );
                    break;
            }
            // Reached after every case, including after the OK navigation.
            Loading = false;
        }

        private async void RegisterAction()
        {
            // WebViewPage reads its heading, the address to load and the titleOnly flag from these
            // keys.
            var navigationParams = new NavigationParameters
            {
                { "title", register },
                { "url", ServerStrings.RegisterPage },
                { "titleOnly", true },
            };
            await NonRepeatableNavigateAsync("WebViewPage", navigationParams);
        }

        private async void RetrievePasswordAction()
        {
            var navigationParams = new NavigationParameters
            {
                { "title", retrievePassword },
                { "url", ServerStrings.PasswordRecoveryPage },
                { "titleOnly", true },
            };
            await NonRepeatableNavigateAsync("WebViewPage", navigationParams);
        }

        private async void BecomeMemberAction()
        {
            // The link is built for the current two-letter language, and the bool returned by
            // TryOpenAsync is ignored, so a link that cannot open fails silently.
            await Launcher.TryOpenAsync(ServerStrings.BecomeFennorixMember(ServerManager.TwoLetterLang));
        }

        private async void CollaborateAction()
        {
            await Launcher.TryOpenAsync(ServerStrings.CollaborateWithUs(ServerManager.TwoLetterLang));
        }

        /// <summary>
        /// Both guest and credential sign-in pass type "user" to the main page.
        /// </summary>
        private async Task NavigateToMenu()
        {
            var navigationParams = new NavigationParameters
            {
                { "type", "user" }
            };
            // The leading slash makes this an absolute navigation, so the login page is not left
            // on the back stack.
            await NonRepeatableNavigateAsync("/NavigationPage/MainPage", navigationParams);
        }
    }
}
