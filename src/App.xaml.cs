/*
 * Starts the app, loads the first page and routes push notifications. The constructor subscribes
 * to Firebase notification events and sets up image downloads. OnInitialized then sets up UI
 * libraries, the page permission table and the server connection, and picks the first page: login,
 * a post opened from a notification, or the main page. A post id from a notification opened before
 * startup finishes is kept in a static field until OnInitialized uses it. CanUserGoToPage checks
 * the current user's type against the permission table, and RegisterTypes maps the route names
 * that the navigation strings use.
 */
using Plugin.FirebasePushNotification;
using Plugin.Iconize;
using Plugin.Iconize.Fonts;
using Prism;
using Prism.Ioc;
using System.Collections.Generic;
using FENNORIX.ViewModels;
using FENNORIX.Views;
using Xamarin.Forms;
using Prism.DryIoc;
using Xamarin.Forms.Xaml;
using FENNORIX.ServerComm;
using FENNORIX.Misc;
using FENNORIX.Controls;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using XF.Material.Forms;
using Xamarin.Forms.Internals;
using Prism.Navigation;
using static FENNORIX.Model.User;
using System.Net.Http.Headers;
using System.Net.Http;
using FFImageLoading;
using FFImageLoading.Config;
using FENNORIX.Converters;

namespace FENNORIX
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : PrismApplication
    {
        public const string GA_TRACKING_ID = "UA-000000000-0";
        public const string GA_APPNAME = "FENNORIX";
        public const string GA_VERSION = "1.3.4";
        public const string GA_APPID = "it.evvitix.fennorix";

        /// <summary>
        /// Set only after OnInitialized has navigated to the first page, so a notification opened
        /// earlier is deferred, not navigated at once.
        /// </summary>
        static bool isStarted = false;
        /// <summary>
        /// -1 means no post is waiting; any value of 0 or more is a post id to open after startup.
        /// </summary>
        static int notificationPostId = -1;

        /// <summary>
        /// Assigned in OnInitialized, so static code can only use it after startup has begun;
        /// OpenRepostingFromNotification touches it only once isStarted is true.
        /// </summary>
        public static App Current;

        /// <summary>
        /// The chained constructor, and so the Prism base constructor, runs fully before these
        /// three handlers are attached.
        /// </summary>
        public App() : this(null)
        {
            CrossFirebasePushNotification.Current.OnTokenRefresh += Current_OnTokenRefresh;
            CrossFirebasePushNotification.Current.OnNotificationReceived += Current_OnNotificationReceived;
            CrossFirebasePushNotification.Current.OnNotificationOpened += Current_OnNotificationOpened;


            // Custom init of image loading
            HttpClient httpClient = new HttpClient();
            // This client is passed to the image loading library, so every image it downloads asks
            // the server for gzip encoding.
            httpClient.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));

            ImageService.Instance.Initialize(new Configuration() { HttpClient = httpClient });
            
        }

        private void Current_OnNotificationOpened(object source, FirebasePushNotificationResponseEventArgs e)
        {
            // A notification opens a post only if its data has a "post_id" that is a string
            // holding an integer: "42" opens post 42, while a missing key, "abc" or a non-string
            // value does nothing.
            if (e.Data.ContainsKey("post_id") && int.TryParse(e.Data["post_id"] as string, out int postId))
            {
                OpenRepostingFromNotification(postId);
            }
        }

        private void Current_OnNotificationReceived(object source, FirebasePushNotificationDataEventArgs e)
        {
            
        }

        private void Current_OnTokenRefresh(object source, FirebasePushNotificationTokenEventArgs e)
        {
            
        }

        /// <summary>
        /// User types allowed to open each restricted page
        /// </summary>
        Dictionary<string, List<UserType>> permissionLevels = new Dictionary<string, List<UserType>>();

        public App(IPlatformInitializer initializer) : base(initializer) { }

        protected override async void OnInitialized()
        {
            InitializeComponent();

            // Init various things
            RegionLocator.Init();

            Material.Init(this);
            Material.PlatformConfiguration.ChangeStatusBarColor(Color.Black);
            // Set after the Material setup and before any navigation, so the handlers and static
            // helpers that use Current find it ready.
            Current = this;

            // Until this runs, the permission dictionary is empty and CanUserGoToPage allows every
            // page.
            RegisterUserPermissions();
            
            if (Device.RuntimePlatform == Device.iOS)
            {
                // MainDisplayInfo.Width is in pixels, so an iOS screen 640 wide gets 0.6. Wider
                // iOS screens and all other platforms keep the default of 1.
                if (DeviceDisplay.MainDisplayInfo.Width < 700)
                {
                    ScaleFactor = 0.6;
                }
            }
            Iconize.With(new FontAwesomeSolidModule())
                            .With(new FontAwesomeBrandsModule())
                            .With(new FontAwesomeRegularModule())
                            .With(new Plugin.Iconize.Fonts.MaterialModule());
            // Enables the experimental file-sharing request of Xamarin.Essentials.
            ExperimentalFeatures.Enable("ShareFileRequest_Experimental");

            // Check if server connection is needed
            await ServerManager.InitAsync();
            // Attached only after InitAsync completes, so from then on a failed authorization
            // sends the user back to the login page.
            ServerManager.OnUnauthorized += OnUnauthorized;

            // Open the app
            if (ServerManager.NeedsLogin)
            {
                // Go to the login page
                await NavigationService.NavigateAsync($"/{nameof(LoginPage)}");
            }
            else if(notificationPostId >= 0)
            {
                // When login is needed, this branch is skipped and any stored post id is left as
                // is.
                var navigationParameters = new NavigationParameters();
                navigationParameters.Add("id", notificationPostId);
                // The "id" key is the parameter name that this navigation passes to
                // PostDetailPage, and the leading slash makes the post page the new root inside a
                // navigation page.
                await NavigationService.NavigateAsync($"/NavigationPage/PostDetailPage", navigationParameters);
                // Cleared after use so that the same post is not opened again.
                notificationPostId = -1;
                
            }
            else
            {
                // An absolute URI replaces any existing stack, so the main page becomes the only
                // page.
                await NavigationService.NavigateAsync($"/NavigationPage/MainPage");
            }
            isStarted = true;
        }

        public static async Task RegisterForNotificationsAsync()
        {
            // Subscribes this device to the "reposting" topic, so it receives the notifications
            // sent to that topic.
            CrossFirebasePushNotification.Current.Subscribe("reposting");
        }

        public static async Task UnregisterForNotificationsAsync()
        {
            // Drops every topic subscription, not just "reposting".
            CrossFirebasePushNotification.Current.UnsubscribeAll();
        }

        public static async void OpenRepostingFromNotification(int postId)
        {
            // Before startup finishes the id is stored, and OnInitialized picks it up once the
            // first screen is chosen. After startup it navigates at once, and nothing is kept.
            notificationPostId = postId;
            if (isStarted)
            {
                notificationPostId = -1;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var navigationParameters = new NavigationParameters();
                    navigationParameters.Add("id", postId);
                    // Runs on the main thread because the notification event can arrive on another
                    // thread and navigation changes the UI.
                    await Current.NavigationService.NavigateAsync($"/NavigationPage/PostDetailPage", navigationParameters);
                });
            } 
        }

        /// <summary>
        /// Defaults to 1 and is lowered to 0.6 once in OnInitialized for narrow iOS screens.
        /// </summary>
        public static double ScaleFactor = 1;

        /// <summary>
        /// Navigates to a root page, created from a template
        /// </summary>
        public async Task NavigateRoot(string destination, INavigationParameters parameters = null)
        {
            // Empties the stack down to its root first, so the destination, given as a relative
            // name, is pushed directly on top of the root page.
            await NavigationService.GoBackToRootAsync();

            if (parameters == null) await NavigationService.NavigateAsync(destination);
            else await NavigationService.NavigateAsync(destination, parameters);
        }

        private async void OnUnauthorized()
        {
            // An absolute login URI throws away the whole stack, so the user cannot go back to
            // pages that needed authorization.
            await NavigationService.NavigateAsync($"/{nameof(LoginPage)}");
        }

        public bool CanUserGoToPage(string page)
        {
            // Remove tab navigation
            page = page.Split('/').LastOrDefault();
            // Keys are compared by exact text, and any page without an entry is open to everyone.
            if (permissionLevels.ContainsKey(page))
            {
                // With no user signed in the type is Guest, and no list holds Guest, so a guest is
                // refused every listed page.
                UserType currentUserType = ServerManager.CurrentUser?.Type ?? UserType.Guest;
                return permissionLevels[page].Contains(currentUserType);
            }
            return true;
        }

        /// <summary>
        /// The names registered here are the route segments used in navigation strings. They are
        /// also the keys that the permission table must match.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Register app pages
            containerRegistry.RegisterForNavigation<CustomNavigationPage>("NavigationPage");
            // Without an explicit name, each page is registered under its class name, for example
            // "MainPage" and "PostDetailPage" as used in OnInitialized.
            containerRegistry.RegisterForNavigation<MainPage, MainPageViewModel>();
            containerRegistry.RegisterForNavigation<MasterDetail, MasterDetailViewModel>();
            containerRegistry.RegisterForNavigation<MainMenu, MainMenuViewModel>();
            containerRegistry.RegisterForNavigation<ShopsListPage, ShopsListPageViewModel>();
            containerRegistry.RegisterForNavigation<ShowroomsListPage, ShowroomsListPageViewModel>();
            containerRegistry.RegisterForNavigation<LoginPage, LoginPageViewModel>();
            containerRegistry.RegisterForNavigation<ProfilePage, ProfilePageViewModel>();
            containerRegistry.RegisterForNavigation<MentionedPage, MentionedPageViewModel>();
            containerRegistry.RegisterForNavigation<PressPage, PressPageViewModel>();
            containerRegistry.RegisterForNavigation<ShopDetailPage, ShopDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<ImagePage, ImagePageViewModel>();
            containerRegistry.RegisterForNavigation<ShowroomDetailPage,ShowroomDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<BrandsPage, BrandsPageViewModel>();
            containerRegistry.RegisterForNavigation<PartnersPage, PartnersPageViewModel>();
            containerRegistry.RegisterForNavigation<AffiliationsPage, AffiliationsPageViewModel>();
            containerRegistry.RegisterForNavigation<EventsPage, EventsPageViewModel>();
            containerRegistry.RegisterForNavigation<AuthenticatedWebViewPage, AuthenticatedWebViewPageViewModel>();
            containerRegistry.RegisterForNavigation<RepostingPage, RepostingPageViewModel>();
            containerRegistry.RegisterForNavigation<ImageWallPage, ImageWallPageViewModel>();
            containerRegistry.RegisterForNavigation<WallImageAddPage, WallImageAddPageViewModel>();
            containerRegistry.RegisterForNavigation<PostDetailPage, PostDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<PostAddPage, PostAddPageViewModel>();
            containerRegistry.RegisterForNavigation<EmployeesListPage, EmployeesListPageViewModel>();
            containerRegistry.RegisterForNavigation<SocialWallPage, SocialWallPageViewModel>();
            containerRegistry.RegisterForNavigation<AboutPage, AboutPageViewModel>();
            containerRegistry.RegisterForNavigation<ContactPage, ContactPageViewModel>();
            containerRegistry.RegisterForNavigation<WallImageDetailPage, WallImageDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<EditEmployeePage, EditEmployeePageViewModel>();
            containerRegistry.RegisterForNavigation<PartnerDetailPage, PartnerDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<AffiliationDetailPage, AffiliationDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<WebViewPage, WebViewPageViewModel>();
            containerRegistry.RegisterForNavigation<AffiliationCategoriesPage, AffiliationCategoriesPageViewModel>();
            containerRegistry.RegisterForNavigation<CardsPage, CardsPageViewModel>();
            containerRegistry.RegisterForNavigation<SeasonalDiscoveryCateogoriesPage, SeasonalDiscoveryCateogoriesPageViewModel>();
            containerRegistry.RegisterForNavigation<SeasonalDiscoveryDetailPage, SeasonalDiscoveryDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<SeasonalDiscoveryListPage, SeasonalDiscoveryListPageViewModel>();
            containerRegistry.RegisterForNavigation<ChooseShopsPage, ChooseShopsPageViewModel>();
        }


        private void RegisterUserPermissions()
        {
            // Two levels: the first four pages also admit Other and Student users, while the last
            // six admit only Brand, Partner, Retailer, Associate and Admin.
            permissionLevels = new Dictionary<string, List<UserType>>
            {
                { "AffiliationCategoriesPage", new List<UserType>{ UserType.Brand, UserType.Other, UserType.Partner, UserType.Retailer, UserType.Student, UserType.Associate, UserType.Admin}},
                { "AffiliationsPage", new List<UserType>{ UserType.Brand, UserType.Other, UserType.Partner, UserType.Retailer, UserType.Student, UserType.Associate, UserType.Admin} },
                { "ImageWallPage", new List<UserType>{ UserType.Brand, UserType.Other, UserType.Partner, UserType.Retailer, UserType.Student, UserType.Associate, UserType.Admin} },
                { "WallImageDetailPage", new List<UserType>{ UserType.Brand, UserType.Other, UserType.Partner, UserType.Retailer, UserType.Student, UserType.Associate, UserType.Admin} },
                { "AuthenticatedWebViewPage", new List<UserType>{ UserType.Brand, UserType.Partner, UserType.Retailer, UserType.Associate, UserType.Admin} },
                { "RepostingPage", new List<UserType>{ UserType.Brand, UserType.Partner, UserType.Retailer, UserType.Associate, UserType.Admin} },
                { "WallImageAddPage", new List<UserType>{ UserType.Brand, UserType.Partner, UserType.Retailer, UserType.Associate, UserType.Admin} },
                { "PostDetailPage", new List<UserType>{ UserType.Brand, UserType.Partner, UserType.Retailer, UserType.Associate, UserType.Admin} },
                { "PostAddPage", new List<UserType>{ UserType.Brand, UserType.Partner, UserType.Retailer, UserType.Associate, UserType.Admin} },
                { "EmployeesListPage", new List<UserType>{ UserType.Brand, UserType.Partner, UserType.Retailer, UserType.Associate, UserType.Admin} }
            };
        }
    }
}
