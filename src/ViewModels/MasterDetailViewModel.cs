/*
 * Backs the side menu. The constructor builds one command per menu entry, and each one navigates
 * through NonRepeatableNavigateAsync. Some entries first await a maps permission check, and some
 * pass a title and url to a web view page. The signed-in user and avatar are read once from
 * ServerManager at construction, so ServerManager.CurrentUser must already be set. OnNavigatingTo
 * publishes the instance through the static Current property. The Logout command asks for
 * confirmation from non-guest users before calling ServerManager.Logout.
 */
using System;
using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.Model.Support;
using FENNORIX.ServerComm;
using Plugin.GoogleAnalytics;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;

namespace FENNORIX.ViewModels
{
	public class MasterDetailViewModel : ViewModelBase
	{
		private User _user;
		private string _thumbnail;

		/// <summary>
		/// Set in OnNavigatingTo rather than in the constructor. It refers to the last instance
		/// that was navigated to and stays null until the first navigation.
		/// </summary>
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
		public DelegateCommand NavigateToPrivacyPolicy { get; set; }
		public DelegateCommand NavigateToTermsOfUse { get; set; }
		public DelegateCommand NavigateToFENNORIXCards { get; set; }

		public DelegateCommand OpenWebsite { get; set; }
		public User User {
			get => _user;
			set => SetProperty(ref _user, value);
		}
		public string Thumbnail {
			get => _thumbnail;
			set => SetProperty(ref _thumbnail, value);
		}
		public DelegateCommand Logout { get; set; }

		public MasterDetailViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
		{
			Title = "Master";

			// Every path here begins with NavigationPage/, so each target page is shown wrapped in
			// a navigation page.
			NavigateToMainMenu = new DelegateCommand(
				async () => await NonRepeatableNavigateAsync("NavigationPage/MainMenu")
			);
			NavigateToProfile = new DelegateCommand(
				async () => await NonRepeatableNavigateAsync("NavigationPage/ProfilePage")
			);
			// Shops, showrooms, brands, partners and affiliations await CheckMapsPermissionsAsync
			// first, so navigation starts only after that check has finished.
			NavigateToShops = new DelegateCommand(
				async () => {
					await CheckMapsPermissionsAsync();
					await NonRepeatableNavigateAsync("NavigationPage/ChooseShopsPage");
				}
			);
			NavigateToShowrooms = new DelegateCommand(
				async () => {
					await CheckMapsPermissionsAsync();
					await NonRepeatableNavigateAsync("NavigationPage/ShowroomsListPage");
				}
			);
			NavigateToPress = new DelegateCommand(
				async () => await NonRepeatableNavigateAsync("NavigationPage/PressPage")
			);
			NavigateToMentioned = new DelegateCommand(
				async () => await NonRepeatableNavigateAsync("NavigationPage/MentionedPage")
			);
			NavigateToBrands = new DelegateCommand(
				async () => {
					await CheckMapsPermissionsAsync();
					await NonRepeatableNavigateAsync("NavigationPage/BrandsPage");
				}
			);
			NavigateToPartners = new DelegateCommand(
				async () => {
					await CheckMapsPermissionsAsync();
					await NonRepeatableNavigateAsync("NavigationPage/PartnersPage");
				}
			);
			NavigateToAffiliations = new DelegateCommand(
				async () => {
					await CheckMapsPermissionsAsync();
					await NonRepeatableNavigateAsync("NavigationPage/AffiliationCategoriesPage");
				}
			);
			NavigateToEvents = new DelegateCommand(
				async () => await NonRepeatableNavigateAsync("NavigationPage/EventsPage")
			);

			// Data editing and cards open AuthenticatedWebViewPage with fixed server urls. About,
			// privacy policy, terms and contact open WebViewPage with urls built for the current
			// two-letter language.
			NavigateToDataEditing = new DelegateCommand(
				async () => {
					var parameters = new NavigationParameters();
					parameters.Add("title", AppResources.editingData);
					parameters.Add("url", ServerStrings.EditUserData);
					await NonRepeatableNavigateAsync("NavigationPage/AuthenticatedWebViewPage",parameters);
				}
			);
			NavigateToReposting = new DelegateCommand(
				async () => await NonRepeatableNavigateAsync("NavigationPage/RepostingPage")
			);
			NavigateToImageWall = new DelegateCommand(
				async () => await NonRepeatableNavigateAsync("NavigationPage/ImageWallPage")
			);
			NavigateToSocialWall = new DelegateCommand(
				async () => await NonRepeatableNavigateAsync("NavigationPage/SocialWallPage")
			);
			NavigateToContact = new DelegateCommand(
				async () => {
					// Contact is the only entry here gated by CanUserGoToPage. When it refuses,
					// the user is asked to log in and no navigation happens.
					if (!App.Current.CanUserGoToPage("ContactPage")) {
						await RequestLogin();
						return;
					}
					var parameters = new NavigationParameters();
					parameters.Add("title", AppResources.contact);
					parameters.Add("url", ServerStrings.ContactPage(ServerManager.TwoLetterLang));
					await NonRepeatableNavigateAsync("NavigationPage/WebViewPage",parameters);
				}
			);
			NavigateToEmployeesList = new DelegateCommand(
				async () => await NonRepeatableNavigateAsync("NavigationPage/EmployeesListPage")
			);
			NavigateToAbout = new DelegateCommand(
				async () => {
					var parameters = new NavigationParameters();
					parameters.Add("title", AppResources.about);
					parameters.Add("url", ServerStrings.AboutPage(ServerManager.TwoLetterLang));
					await NonRepeatableNavigateAsync("NavigationPage/WebViewPage",parameters);
				}
			);
			NavigateToPrivacyPolicy = new DelegateCommand(
				async () => {
					var parameters = new NavigationParameters();
					parameters.Add("title", AppResources.privacyPolicy);
					parameters.Add("url", ServerStrings.PrivacyPolicyPage(ServerManager.TwoLetterLang));
					await NonRepeatableNavigateAsync("NavigationPage/WebViewPage",parameters);
				}
			);
			NavigateToTermsOfUse = new DelegateCommand(
				async () => {
					var parameters = new NavigationParameters();
					parameters.Add("title", AppResources.termsOfUse);
					parameters.Add("url", ServerStrings.TermsPage(ServerManager.TwoLetterLang));
					await NonRepeatableNavigateAsync("NavigationPage/WebViewPage",parameters);
				}
			);
			NavigateToFENNORIXCards = new DelegateCommand(
				async () => {
					var parameters = new NavigationParameters();
					parameters.Add("title", AppResources.fennorixCards);
					parameters.Add("url", ServerStrings.FennorixCardsPage);
					await NonRepeatableNavigateAsync("NavigationPage/AuthenticatedWebViewPage",parameters);
				}
			);

			// LogoutAction is async void, so the command returns before the confirmation dialog is
			// answered.
			Logout = new DelegateCommand(LogoutAction);

			OpenWebsite = new DelegateCommand(
				async () => await Launcher.OpenAsync(new Uri("https://www.retailer.example/"))
			);

			// Both values are copied once here, so replacing ServerManager.CurrentUser later is
			// not reflected by this view model. A null current user throws on the Thumbnail line.
			User = ServerManager.CurrentUser;
			Thumbnail = ServerManager.CurrentUser.AvatarImageUrl;
		}

		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);
			Current = this;
		}

		/// <summary>
		/// Guests log out at once. Anyone else sees a confirm/dismiss alert, and only confirming
		/// calls ServerManager.Logout. This reads User.IsGuest, so User must not be null.
		/// </summary>
		private async void LogoutAction() {
			bool logout = User.IsGuest;
			if (!logout) {
				logout = await DialogService.DisplayAlertAsync(
					AppResources.logout,
					AppResources.logoutConfirmMessage,
					AppResources.popupConfirm,
					AppResources.popupDismiss);
			}

			if (logout) {
				ServerManager.Logout();
			}
		}
	}
}
