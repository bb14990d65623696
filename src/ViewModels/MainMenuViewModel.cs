/*
 * Backs the side menu: it builds one command per menu entry, each either opening an in-app page
 * through NonRepeatableNavigateAsync or handing a server-supplied address to the system via
 * Launcher. Some entries await CheckMapsPermissionsAsync before navigating, and the contact entry
 * first asks App.Current.CanUserGoToPage. The signed-in user and avatar are copied from
 * ServerManager once, in the constructor. A navigation parameter and the user button set
 * ShowUserArea, which also picks the direction of the slide animation.
 */
using FENNORIX.Localizations;
using FENNORIX.Model;
using Prism.Commands;
using FormsControls.Base;
using Prism.Navigation;
using Prism.Services;
using System;
using FENNORIX.ServerComm;
using Xamarin.Essentials;
using Xamarin.Forms;
using Prism.Common;

namespace FENNORIX.ViewModels
{
    public class MainMenuViewModel : ViewModelBase
    {
        public static MasterDetailViewModel Current { get; private set; }

        public DelegateCommand NavigateToMainMenu { get; set; }
        public DelegateCommand NavigateToProfile { get; set; }
        public DelegateCommand NavigateToShops { get; set; }
        public DelegateCommand NavigateToShowrooms { get; set; }
        public DelegateCommand NavigateToPress { get; set; }
        public DelegateCommand NavigateToMentioned { get; set; }
        public DelegateCommand NavigateToBrands { get; set; }
        public DelegateCommand NavigateToPartners { get; set; }
        public DelegateCommand NavigateToAffiliations { get; set; }
        public DelegateCommand NavigateToEvents { get; set; }
        public DelegateCommand NavigateToDataEditing { get; set; }
        public DelegateCommand NavigateToReposting { get; set; }
        public DelegateCommand NavigateToImageWall { get; set; }
        public DelegateCommand NavigateToSocialWall { get; set; }
        public DelegateCommand NavigateToContact { get; set; }
        public DelegateCommand NavigateToEmployeesList { get; set; }
        public DelegateCommand NavigateToAbout { get; set; }
        public DelegateCommand NavigateToConsortium { get; set; }
        public DelegateCommand NavigateToPrivacyPolicy { get; set; }
        public DelegateCommand NavigateToTermsOfUse { get; set; }
        public DelegateCommand NavigateToFENNORIXCards { get; set; }
        public DelegateCommand OpenWebsite { get; set; }

        public DelegateCommand NavigateToCorporateBenefits { get; set; }
        public DelegateCommand NavigateToSeasonalDiscovery { get; set; }

        /// <summary>
        /// Holds ServerManager.CurrentUser as read in the constructor; later changes on the server
        /// side reach the menu only if this property is set again.
        /// </summary>
        private User _user;
        public User User
        {
            get { return this._user; }
            set { SetProperty(ref this._user, value); }
        }
        private string _thumbnail;
        public string Thumbnail
        {
            get { return this._thumbnail; }
            set { SetProperty(ref this._thumbnail, value); }
        }
        private Boolean _showUserArea;
        public Boolean ShowUserArea
        {
            get { return this._showUserArea; }
            set { SetProperty(ref this._showUserArea, value); }
        }

        public DelegateCommand Logout { get; set; }

        /// <summary>
        /// Builds a new SlidePageAnimation on every read, so the direction follows ShowUserArea at
        /// that moment: true slides in from the bottom, false from the top.
        /// </summary>
        public IPageAnimation MyPageAnimation
        {
            get
            {
                var pageAnimation = new SlidePageAnimation
                {
                    Subtype = ShowUserArea ? AnimationSubtype.FromBottom : AnimationSubtype.FromTop,
                    Duration = AnimationDuration.Medium
                };
                return pageAnimation;
            }
        }

        public MainMenuViewModel(INavigationService navigationService, IPageDialogService dialogService) 
            : base(navigationService, dialogService)
        {
            Title = "Master";

            // Routes starting with "/" are absolute in Prism, so each in-app entry replaces the
            // navigation stack with a new NavigationPage root instead of pushing onto the menu.
            NavigateToMainMenu = new DelegateCommand(async () =>
                await this.NonRepeatableNavigateAsync("/NavigationPage/MainPage"));
            // Profile, corporate benefits and data editing leave the app: Launcher hands these
            // server addresses to the system.
            NavigateToProfile = new DelegateCommand(async () => await Launcher.OpenAsync(ServerStrings.UserDataExt));
            NavigateToCorporateBenefits = new DelegateCommand(async () => await Launcher.OpenAsync(ServerStrings.CorporateBenefitsExt));
            NavigateToShops = new DelegateCommand(async () =>
            {
                // The permission check is awaited first, so the page opens only after the check
                // has finished, whatever its outcome.
                await CheckMapsPermissionsAsync();
                await this.NonRepeatableNavigateAsync("/NavigationPage/ChooseShopsPage");
            });
            NavigateToShowrooms = new DelegateCommand(async () =>
            {
                await CheckMapsPermissionsAsync();
                await this.NonRepeatableNavigateAsync("/NavigationPage/ShowroomsListPage");
            });
            NavigateToPress = new DelegateCommand(async () => await this.NonRepeatableNavigateAsync("/NavigationPage/PressPage") );
            NavigateToMentioned = new DelegateCommand(async () =>
                        await this.NonRepeatableNavigateAsync("/NavigationPage/MentionedPage"));
            NavigateToBrands = new DelegateCommand(async () =>
                {
                    await CheckMapsPermissionsAsync();
                    await this.NonRepeatableNavigateAsync("/NavigationPage/BrandsPage");
                } );
            NavigateToPartners = new DelegateCommand(async () =>
                {
                    await CheckMapsPermissionsAsync();
                    await this.NonRepeatableNavigateAsync("/NavigationPage/PartnersPage");
                });
            NavigateToAffiliations = new DelegateCommand(async () =>
                {
                    await CheckMapsPermissionsAsync();
                    await this.NonRepeatableNavigateAsync("/NavigationPage/AffiliationCategoriesPage");
                });
            NavigateToEvents = new DelegateCommand(async () => await this.NonRepeatableNavigateAsync("/NavigationPage/EventsPage"));
            NavigateToDataEditing = new DelegateCommand(async () => await Launcher.OpenAsync(ServerStrings.DashboardExt));
            NavigateToReposting = new DelegateCommand(async () => await this.NonRepeatableNavigateAsync("/NavigationPage/RepostingPage"));
            NavigateToImageWall = new DelegateCommand(async () => await this.NonRepeatableNavigateAsync("/NavigationPage/ImageWallPage"));
            NavigateToSocialWall = new DelegateCommand(async () => await this.NonRepeatableNavigateAsync("/NavigationPage/SocialWallPage"));
            NavigateToContact = new DelegateCommand(async () =>
            {
                // Contact is the only entry here gated by CanUserGoToPage; a user who fails the
                // check gets RequestLogin and no navigation.
                if (!App.Current.CanUserGoToPage("ContactPage"))
                {
                    await RequestLogin();
                }
                else
                {
                    // WebViewPage reads its heading from "title" and the address to load from
                    // "url"; the same pair is built for about, consortium, privacy policy and
                    // terms of use.
                    var navParams = new NavigationParameters();
                    navParams.Add("title", AppResources.contact);
                    // The two-letter language code is passed into the address builder so the page
                    // matches the user's language.
                    navParams.Add("url", ServerStrings.ContactPage(ServerManager.TwoLetterLang));
                    await this.NonRepeatableNavigateAsync("/NavigationPage/WebViewPage", navParams);
                }
            });
            NavigateToEmployeesList = new DelegateCommand(async () =>
                await this.NonRepeatableNavigateAsync("/NavigationPage/EmployeesListPage"));
            
            NavigateToAbout = new DelegateCommand(async () =>
                {
                    NavigationParameters navParams = new NavigationParameters();
                    navParams.Add("title", AppResources.about);
                    navParams.Add("url", ServerStrings.AboutPage(ServerManager.TwoLetterLang));
                    await this.NonRepeatableNavigateAsync("/NavigationPage/WebViewPage", navParams);
                });
            NavigateToConsortium = new DelegateCommand(async () =>
                {
                    NavigationParameters navParams = new NavigationParameters();
                    navParams.Add("title", AppResources.consortium);
                    navParams.Add("url", ServerStrings.ConsortiumPage(ServerManager.TwoLetterLang));
                    await this.NonRepeatableNavigateAsync("/NavigationPage/WebViewPage", navParams);
                });
            NavigateToPrivacyPolicy = new DelegateCommand(async () =>
                {
                    NavigationParameters navParams = new NavigationParameters();
                    navParams.Add("title", AppResources.privacyPolicy);
                    navParams.Add("url", ServerStrings.PrivacyPolicyPage(ServerManager.TwoLetterLang));
                    await this.NonRepeatableNavigateAsync("/NavigationPage/WebViewPage", navParams);
                });
            NavigateToTermsOfUse = new DelegateCommand(async () =>
                {
                    NavigationParameters navParams = new NavigationParameters();
                    navParams.Add("title", AppResources.termsOfUse);
                    navParams.Add("url", ServerStrings.TermsPage(ServerManager.TwoLetterLang));
                    await this.NonRepeatableNavigateAsync("/NavigationPage/WebViewPage", navParams);
                });
            NavigateToFENNORIXCards = new DelegateCommand(async () => await this.NonRepeatableNavigateAsync("/NavigationPage/CardsPage"));
            NavigateToSeasonalDiscovery = new DelegateCommand(async () =>
                await this.NonRepeatableNavigateAsync("/NavigationPage/SeasonalDiscoveryCateogoriesPage"));

            // Logout is bound to a method group; LogoutAction is async void, so the command starts
            // it and does not wait for the dialog or the logout.
            this.Logout = new DelegateCommand(this.LogoutAction);
            this.OpenWebsite = new DelegateCommand(() =>
            {
                Device.OpenUri(new Uri("https://www.website.example/"));
            });

            // User and Thumbnail both read ServerManager.CurrentUser at construction, so this line
            // needs a current user to be set before the menu is created.
            User = ServerManager.CurrentUser;
            Thumbnail = ServerManager.CurrentUser.AvatarImageUrl;
        }

        /// <summary>
        /// Runs before the page appears and resets the user area on each visit, so an earlier
        /// toggle is not kept.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // A "type" value of exactly "user" opens the user area; any other string, a null value
            // or a missing key closes it. The cast throws if "type" holds a non-string.
            if (parameters != null && parameters.ContainsKey("type"))
            {
                ShowUserArea = (string)parameters["type"] == "user";
            }
            else
            {
                ShowUserArea = false;
            }
        }

        /// <summary>
        /// Guests log out without being asked; any other user must confirm in a dialog, where the
        /// confirm button returns true and dismiss returns false.
        /// </summary>
        async void LogoutAction()
        {
            bool logout = User.IsGuest;

            if (!logout)
            {
                logout = await this.DialogService.DisplayAlertAsync(
                    AppResources.logout,
                    AppResources.logoutConfirmMessage,
                    AppResources.popupConfirm,
                    AppResources.popupDismiss);
            }

            if (logout)
            {
                ServerManager.Logout();
            }
        }

        /// <summary>
        /// Opening the menu while it is already shown goes back to the previous page instead of
        /// opening it again.
        /// </summary>
        protected override async void OnOpenMenu()
        {
            await NavigationService.GoBackAsync();
        }

        /// <summary>
        /// The user button only flips the flag; because MyPageAnimation reads that flag, the next
        /// animation built changes direction too.
        /// </summary>
        protected override void OnOpenUser()
        {
            ShowUserArea = !ShowUserArea;
        }
    }
}
