/*
 * Drives the whole app through the shared "App" collection fixture and checks the home screen, the
 * side menu, web pages, events, the social wall, seasonal discovery, member cards and the profile
 * against the server's seeded data. Each test first reaches a starting state through the fixture:
 * as a guest, signed in, or at the login page. It then taps view-model commands with
 * AppFixture.Tap and checks which page is current and what its view model holds. Effects that
 * leave the app are read from the phone host's records: Launcher.Opened for URIs handed to the
 * browser and Phone.Shown for alerts and other shown items, both read under a lock on the list.
 * Tests that change process-wide state (culture, tracking consent, the server environment
 * variable) put it back in a finally block or a disposable, so later tests in the collection see
 * the defaults.
 */
using System;
using System.Globalization;
using System.Linq;
using FENNORIX.Controls;
using FENNORIX.Model;
using FENNORIX.ServerComm;
using FENNORIX.ViewModels;
using FENNORIX.Views;
using PhoneHost;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static FENNORIX.Tests.AppFixture;

namespace FENNORIX.Tests
{
    /// <summary>Home, menus, web pages, events, social wall, seasonal discovery, cards and profile.</summary>
    [Collection("App")]
    public class HomeTests
    {
        /// <summary>
        /// xUnit injects the collection's single AppFixture here, so every test class in the "App"
        /// collection drives the same running app and starts from whatever state the previous test
        /// left.
        /// </summary>
        readonly AppFixture f;
        public HomeTests(AppFixture f) { this.f = f; }

        /// <summary>
        /// Matches the whole URI as an exact string. The lock is taken on the list itself, so the
        /// check does not read it while an opening is still being added.
        /// </summary>
        static bool Opened(string uri) { lock (Launcher.Opened) return Launcher.Opened.Contains(uri); }
        /// <summary>
        /// Entries have the form "kind: text", such as "alert: title: message" or "uri: …". A match
        /// needs the full string.
        /// </summary>
        static bool Shown(string what) { lock (Phone.Shown) return Phone.Shown.Contains(what); }

        /// <summary>
        /// Enters as a guest, then waits up to 20 seconds until the home view model has its element
        /// list and has stopped loading. Without the wait, the assertions could see a null list
        /// while the request is still running.
        /// </summary>
        MainPageViewModel Home()
        {
            var vm = f.AsGuest();
            Assert.True(Phone.WaitFor(() => vm.PresentedElements != null && !vm.Loading, 20000), "home did not load");
            return vm;
        }

        [Fact]
        public void HomeShowsGalleryNewsAndAdvertisementsInOrder()
        {
            var vm = Home();
            Assert.Equal("DISCOVER OUR SHOPS", vm.FirstGallery.Title);
            // Only the file name of each image URL is compared, so the check holds whatever host
            // or upload path the server uses.
            Assert.Equal(new[] { "photo-4.png", "photo-5.png", "photo-6.png" }, vm.FirstGallery.Images.Select(i => i.Split('/').Last()));
            Assert.Equal("Winter trends", Assert.Single(vm.SecondGallery).Title);
            // Assert.Single checks that there is exactly one top advert and returns it for the URL
            // check.
            Assert.Equal(f.Server + "/en/promo", Assert.Single(vm.FirstAdvertisement).ExternalUrl);
            Assert.Empty(vm.SecondAdvertisement);
            // PresentedElements mixes content objects with plain markers. Index 0 must be the
            // gallery object itself and index 1 the top advert list, both checked by reference,
            // and index 4 is the "subscription" marker string.
            var items = vm.PresentedElements.ToList();
            Assert.Same(vm.FirstGallery, items[0]);
            Assert.Same(vm.FirstAdvertisement, items[1]);
            Assert.Equal("subscription", items[4]);

            // The advert is passed as the command parameter. Its ExternalUrl must reach the
            // launcher rather than open an in-app page.
            AppFixture.Tap(vm.OpenElement, vm.FirstAdvertisement.First());
            Assert.True(Phone.WaitFor(() => Opened(f.Server + "/en/promo")));
        }

        [Fact]
        public void HomeShortcutsOpenStoresBrandsMagazineAndNewsletter()
        {
            var vm = Home();
            AppFixture.Tap(vm.NavigateToStores);
            f.PageIs<ChooseShopsPage>();
            // After each Back the main page view model is read again from the current page instead
            // of reusing vm.
            Back();
            AppFixture.Tap(Vm<MainPageViewModel>(f.PageIs<MainPage>()).NavigateToBrands);
            f.PageIs<BrandsPage>();
            Back();
            AppFixture.Tap(Vm<MainPageViewModel>(f.PageIs<MainPage>()).NavigateToMagazine);
            // The magazine shortcut opens an in-app web page titled "MAGAZINE" that points at the
            // server root.
            var web = Vm<WebViewPageViewModel>(f.PageIs<WebViewPage>());
            Assert.Equal("MAGAZINE", web.Title);
            Assert.Equal(f.Server + "/", web.WebUrl);
            Back();
            AppFixture.Tap(Vm<MainPageViewModel>(f.PageIs<MainPage>()).SubscribeNewsletter);
            var about = Vm<AboutPageViewModel>(f.PageIs<AboutPage>());
            // The English newsletter form is opened in the About page. The Italian test below
            // checks the "-it-" variant of the same form.
            Assert.Equal(f.Server + "/form-signup-mailchimp/signup-newsletter-form-en-app.html", about.Url);
        }

        /// <summary>
        /// Presses back through the application's root page on the UI thread. It returns before the
        /// press is handled, so callers must wait on the next page check.
        /// </summary>
        static void Back() => Device.BeginInvokeOnMainThread(() => Application.Current.MainPage.SendBackButtonPressed());

        [Fact]
        public void EventsShowOnlyThoseStillToComeAndOpenOne()
        {
            var home = Home();
            AppFixture.Tap(home.OpenMenuCommand);
            AppFixture.Tap(Vm<MainMenuViewModel>(f.PageIs<MainMenu>()).NavigateToEvents);
            var vm = Loaded(Vm<EventsPageViewModel>(f.PageIs<EventsPage>()));
            // Only the events still to come are listed, in this order, and the first of them is
            // also the featured event.
            Assert.Equal(new[] { "7001", "7002" }, vm.UpcomingEvents.Select(e => e.Target.Id));
            Assert.Equal("7001", vm.FeaturedEvent.Target.Id);
            // The row's command takes its event as the parameter. The link is recorded as a "uri:"
            // entry in Phone.Shown, not in Launcher.Opened, so Shown is checked here.
            AppFixture.Tap(vm.UpcomingEvents.Last().Command, vm.UpcomingEvents.Last().Target);
            Assert.True(Shown("uri: https://www.facebook.com/events/7002"));
        }

        [Fact]
        public void SocialWallShowsThePostsAndOpensOne()
        {
            var home = Home();
            AppFixture.Tap(home.OpenMenuCommand);
            AppFixture.Tap(Vm<MainMenuViewModel>(f.PageIs<MainMenu>()).NavigateToSocialWall);
            var vm = Loaded(Vm<SocialWallPageViewModel>(f.PageIs<SocialWallPage>()));
            // There are three seeded posts. The second has an empty caption, which must arrive as
            // an empty string rather than null.
            Assert.Equal(3, vm.AvailableSocialWallPosts.Count());
            var first = vm.AvailableSocialWallPosts.First();
            Assert.Equal("Vetrine di Natale #retail", first.Target.Caption);
            Assert.Equal(f.Server + "/wp-content/uploads/seed/ig-1.png", first.Target.Image);
            Assert.Equal("", vm.AvailableSocialWallPosts.ElementAt(1).Target.Caption);
            AppFixture.Tap(first.Command, first.Target);
            // Like events, a post opens through a "uri:" entry in Phone.Shown rather than through
            // the launcher.
            Assert.True(Shown("uri: https://www.instagram.com/p/seed9101/"));
        }

        [Fact]
        public void SeasonalDiscoveryCategoriesListDetailAndPdf()
        {
            var home = Home();
            AppFixture.Tap(home.OpenMenuCommand);
            AppFixture.Tap(Vm<MainMenuViewModel>(f.PageIs<MainMenu>()).NavigateToSeasonalDiscovery);
            var cats = Loaded(Vm<SeasonalDiscoveryCateogoriesPageViewModel>(f.PageIs<SeasonalDiscoveryCateogoriesPage>()));
            Assert.Equal(new[] { "Autunno", "Primavera" }, cats.Categories.Select(c => c.Target.Name));
            // Categories come sorted by name. Tapping index 1 ("Primavera") opens its list, whose
            // title is the category name.
            AppFixture.Tap(cats.Categories[1].Command, cats.Categories[1].Target);
            var list = Loaded(Vm<SeasonalDiscoveryListPageViewModel>(f.PageIs<SeasonalDiscoveryListPage>()));
            Assert.Equal("Primavera", list.Title);
            Assert.Equal(new[] { "Colori pastello", "Lino e cotone" }, list.Elements.Select(e => e.Target.Title));
            AppFixture.Tap(list.Elements[0].Command, list.Elements[0].Target);
            var detail = Loaded(Vm<SeasonalDiscoveryDetailPageViewModel>(f.PageIs<SeasonalDiscoveryDetailPage>()));
            // Element 51 is the first entry of that list. Its content is HTML, kept as it came.
            Assert.Equal(51, detail.Element.Id);
            Assert.Equal("<p>I colori della primavera.</p>", detail.Element.Content);
            AppFixture.Tap(detail.OpenPdfCommand);
            // The PDF link goes to the launcher. WaitFor polls because the entry may be recorded
            // after the tap returns.
            Assert.True(Phone.WaitFor(() => Opened(f.Server + "/it/lookbook-primavera")));
        }

        [Fact]
        public void MemberCardsShowTheUsersCardsAndElements()
        {
            // A signed-in retailer is used because a guest is refused member cards (see
            // ServerErrorsGiveTheAppsMessage).
            var home = f.SignIn("retailer", "retailer-pass-2");
            AppFixture.Tap(home.OpenMenuCommand);
            AppFixture.Tap(Vm<MainMenuViewModel>(f.PageIs<MainMenu>()).NavigateToFENNORIXCards);
            var vm = Loaded(Vm<CardsPageViewModel>(f.PageIs<CardsPage>()));
            // Cards is compared as an ordered sequence of two full image URLs.
            Assert.Equal(new[] { f.Server + "/wp-content/uploads/seed/card-502.png", f.Server + "/wp-content/uploads/seed/card-502b.png" }, vm.Cards);
            Assert.Equal("Bottega Vecchia", vm.Name);
        }

        [Fact]
        public void AuthenticatedWebPageSendsTheToken()
        {
            f.SignIn("retailer", "retailer-pass-2");
            // A navigation URI that starts with "/" resets the root to the master-detail page, so
            // its view model is read from Application.Current.MainPage.
            f.Navigate("/MasterDetail").Wait();
            var md = Vm<MasterDetailViewModel>(Application.Current.MainPage);
            AppFixture.Tap(md.NavigateToDataEditing);
            var page = f.PageIs<AuthenticatedWebViewPage>();
            // The web view is found by its XAML name. CurrentPage is a task that gives the HTTP
            // status and body of the page it loaded, and the wait only ensures the task exists.
            var web = page.FindByName<AuthenticatedWebView>("webView");
            Assert.True(Phone.WaitFor(() => web.CurrentPage != null));
            var (status, body) = web.CurrentPage.Result;
            Assert.Equal(200, status);
            // A 200 status with the signed-in user's nickname in the body is the evidence that the
            // request carried the user's token.
            Assert.Contains("RitaC", body);
        }

        [Fact]
        public void MainMenuOpensPagesAndShowsTheUserArea()
        {
            var home = f.SignIn("retailer", "retailer-pass-2");
            // OpenUserCommand on the home opens the menu with the user area expanded. The menu's
            // own OpenUserCommand then toggles it off.
            AppFixture.Tap(home.OpenUserCommand);
            var menu = Vm<MainMenuViewModel>(f.PageIs<MainMenu>());
            Assert.True(menu.ShowUserArea);
            Assert.Equal("RitaC", menu.User.Nickname);
            AppFixture.Tap(menu.OpenUserCommand);
            Assert.False(menu.ShowUserArea);
            AppFixture.Tap(menu.NavigateToPress);
            Assert.Equal("PRESS", Vm<PressPageViewModel>(f.PageIs<PressPage>()).Title);
            // Opening the menu from another page gives a fresh menu view model, and that one
            // starts with the user area closed.
            AppFixture.Tap(Vm<PressPageViewModel>(Phone.CurrentPage).OpenMenuCommand);
            menu = Vm<MainMenuViewModel>(f.PageIs<MainMenu>());
            Assert.False(menu.ShowUserArea);
            AppFixture.Tap(menu.NavigateToMentioned);
            Assert.Equal("MENTIONED", Vm<MentionedPageViewModel>(f.PageIs<MentionedPage>()).Title);
            AppFixture.Tap(Vm<MentionedPageViewModel>(Phone.CurrentPage).OpenMenuCommand);
            AppFixture.Tap(Vm<MainMenuViewModel>(f.PageIs<MainMenu>()).NavigateToAbout);
            var web = Vm<WebViewPageViewModel>(f.PageIs<WebViewPage>());
            // About is an in-app web page whose URL carries "?viewappmobile=true".
            Assert.Equal(("ABOUT", f.Server + "/en/about-us?viewappmobile=true"), (web.Title, web.WebUrl));
            AppFixture.Tap(web.OpenMenuCommand);
            AppFixture.Tap(Vm<MainMenuViewModel>(f.PageIs<MainMenu>()).NavigateToProfile);
            // Profile leaves the app: the account URL goes to the launcher and the menu stays
            // current, which the next line relies on.
            Assert.True(Phone.WaitFor(() => Opened(f.Server + "/account")));
            // NavigateToMainMenu returns to the home page.
            AppFixture.Tap(Vm<MainMenuViewModel>(f.PageIs<MainMenu>()).NavigateToMainMenu);
            f.PageIs<MainPage>();
        }

        [Fact]
        public void LoginPageLinksOpenRegisterRecoverMemberAndCollaborate()
        {
            var login = f.AtLogin();
            AppFixture.Tap(login.Register);
            var web = Vm<WebViewPageViewModel>(f.PageIs<WebViewPage>());
            // Register opens a title-only web page on the registration URL.
            Assert.Equal(("REGISTER", f.Server + "/subscribe_cbiapp?viewappmobile=true", true), (web.Title, web.WebUrl, web.TitleOnly));
            // GoBackCommand returns to the login page, so the login view model is read again from
            // that page.
            AppFixture.Tap(web.GoBackCommand);
            login = Vm<LoginPageViewModel>(f.PageIs<LoginPage>());
            AppFixture.Tap(login.RetrievePassword);
            web = Vm<WebViewPageViewModel>(f.PageIs<WebViewPage>());
            Assert.Equal(f.Server + "/password-reset?viewappmobile=true", web.WebUrl);
            AppFixture.Tap(web.GoBackCommand);
            login = Vm<LoginPageViewModel>(f.PageIs<LoginPage>());
            AppFixture.Tap(login.BecomeMember);
            // BecomeMember and Collaborate both hand their URLs to the launcher and push no page,
            // so both taps work on the same login view model and one wait checks both URIs.
            AppFixture.Tap(login.Collaborate);
            Assert.True(Phone.WaitFor(() => Opened(f.Server + "/en/do-you-want-to-become-a-fennorix-member") && Opened(f.Server + "/en/do-you-want-to-collaborate-with-us")));
        }

        [Fact]
        public void WebPageWithTrackingRefusedOpensInTheBrowserInstead()
        {
            var login = f.AtLogin();
            // TrackingGranted applies to the whole process. The finally block restores consent so
            // other tests open web pages in the app again.
            Phone.TrackingGranted = false;
            try
            {
                AppFixture.Tap(login.Register);
                Assert.True(Phone.WaitFor(() => Opened(f.Server + "/subscribe_cbiapp?viewappmobile=true")));
                // With tracking refused, the register URL opens in the browser and no web page is
                // pushed, so the login page stays current.
                Assert.IsType<LoginPage>(Phone.CurrentPage);
            }
            finally { Phone.TrackingGranted = true; }
        }

        [Fact]
        public void ImageViewerShowsAGalleryImageWithItsTitles()
        {
            f.AsGuest();
            // Goes straight to a shop's detail page with its id and title as navigation
            // parameters, skipping the lists.
            f.Navigate("ShopDetailPage", new Prism.Navigation.NavigationParameters { { "id", "202" }, { "title", "Atelier Brera" } }).Wait();
            var shop = Vm<ShopDetailPageViewModel>(f.PageIs<ShopDetailPage>());
            // The gallery is filled only after the shop loads, so the tap waits for it.
            Assert.True(Phone.WaitFor(() => shop.Gallery != null));
            AppFixture.Tap(shop.Gallery[0].Command, shop.Gallery[0].Target);
            var image = Vm<ImagePageViewModel>(f.PageIs<ImagePage>());
            Assert.Equal(f.Server + "/wp-content/uploads/seed/photo-2.png", image.Image);
            // The title path is the upper-cased shop title followed by " / ", and the title is the
            // same text without it: "Atelier Brera" gives "ATELIER BRERA / " and "ATELIER BRERA".
            Assert.Equal(("ATELIER BRERA / ", "ATELIER BRERA"), (image.TitlePath, image.Title));
        }

        [Fact]
        public void MasterDetailProfileAndContactOpenByTheirNames()
        {
            f.SignIn("brand", "brand-pass-3");
            f.Navigate("/MasterDetail").Wait();
            var md = Vm<MasterDetailViewModel>(Application.Current.MainPage);
            // The master-detail view model carries the signed-in user.
            Assert.Equal("BrunoG", md.User.Nickname);
            AppFixture.Tap(md.NavigateToProfile);
            var profile = Vm<ProfilePageViewModel>(f.PageIs<ProfilePage>());
            // The profile page has the fixed title "PROFILE". Name holds the seeded first name.
            Assert.Equal(("PROFILE", "Bruno"), (profile.Title, profile.Name));
            // The md commands are called on the same view model after other pages have been
            // pushed.
            AppFixture.Tap(md.NavigateToShops);
            f.PageIs<ChooseShopsPage>();
            AppFixture.Tap(md.NavigateToFENNORIXCards);
            var web = Vm<AuthenticatedWebViewPageViewModel>(f.PageIs<AuthenticatedWebViewPage>());
            // For a brand user, the cards entry opens the authenticated web page on the Italian
            // cards path.
            Assert.Equal(f.Server + "/it/viewcards_cbiapp?viewappmobile=true", web.WebUrl);

            // An absolute URI resets the stack to a navigation page holding ContactPage. The
            // relative "ProfilePage" is then pushed on top of it.
            f.Navigate("/NavigationPage/ContactPage").Wait();
            Assert.Equal("CONTACT", Vm<ContactPageViewModel>(f.PageIs<ContactPage>()).Title);
            f.Navigate("ProfilePage").Wait();
            // Logging out from the profile page ends on the login page.
            AppFixture.Tap(Vm<ProfilePageViewModel>(f.PageIs<ProfilePage>()).Logout);
            f.PageIs<LoginPage>();
        }

        [Fact]
        public void HomeInItalianShowsTheItalianGalleryNewsAndAdvertisements()
        {
            // CurrentCulture is process-wide, so it is saved here and put back in the finally
            // block.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("it-IT");
            try
            {
                var vm = Home();
                Assert.Equal("SCOPRI I NOSTRI NEGOZI", vm.FirstGallery.Title);
                // In Italian the second gallery has two news items, in this order, against one in
                // English.
                Assert.Equal(new[] { "Le tendenze dell'inverno", "Intervista a una stilista" }, vm.SecondGallery.Select(n => n.Title));
                // The bottom advert has no mobile image: its desktop image stands in.
                Assert.Equal(f.Server + "/wp-content/uploads/seed/adv-bottom-d.png", Assert.Single(vm.SecondAdvertisement).ImageUrl);
                // The top advert has a mobile image, and that image is the one used.
                Assert.Equal(f.Server + "/wp-content/uploads/seed/adv-top-m.png", Assert.Single(vm.FirstAdvertisement).ImageUrl);
                AppFixture.Tap(vm.SubscribeNewsletter);
                // Under the Italian culture, the newsletter uses the "-it-" form.
                Assert.EndsWith("signup-newsletter-form-it-app.html", Vm<AboutPageViewModel>(f.PageIs<AboutPage>()).Url);
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        /// <summary>
        /// This is the exact alert the app shows for both unreachable-server and refused requests.
        /// Tests compare counts before and after, because earlier tests may already have shown it.
        /// </summary>
        static readonly string NetworkError = "alert: Error: Could not reach the server. Check your connection and try again.";
        /// <summary>
        /// Counts exact matches under the list's lock.
        /// </summary>
        static int Count(string what) { lock (Phone.Shown) return Phone.Shown.Count(s => s == what); }

        /// <summary>Points the app at a loopback port where nothing listens, until disposed.</summary>
        IDisposable ServerDown()
        {
            // Port 0 makes the operating system pick a free loopback port, whose number is then
            // read from LocalEndpoint.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            Environment.SetEnvironmentVariable("FENNORIX_SERVER", "http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port);
            // The listener is stopped at once, so nothing accepts connections on that port and the
            // app's requests fail.
            listener.Stop();
            // Disposing writes the fixture's real server URL back. Used in a using block, this
            // happens even when an assertion inside fails.
            return new Restore(() => Environment.SetEnvironmentVariable("FENNORIX_SERVER", f.Server));
        }
        /// <summary>
        /// Runs its action on every Dispose call. It keeps no flag, so a second Dispose runs the
        /// action again.
        /// </summary>
        sealed class Restore : IDisposable { readonly Action restore; public Restore(Action restore) { this.restore = restore; } public void Dispose() => restore(); }

        [Fact]
        public void HomeRetriesAfterANetworkErrorUntilItLoads()
        {
            var login = f.AtLogin();
            // The alert count before the failure, so the wait below needs a new alert.
            var errors = Count(NetworkError);
            MainPageViewModel home;
            using (ServerDown())
            {
                AppFixture.Tap(login.LoginAsGuest);
                home = Vm<MainPageViewModel>(f.PageIs<MainPage>());
                Assert.True(Phone.WaitFor(() => Count(NetworkError) > errors));
                Assert.Null(home.PresentedElements);
                // While the server is unreachable the home keeps Loading true and
                // PresentedElements null.
                Assert.True(home.Loading);
            }
            // The same view model finishes loading after the using block restores the address,
            // with no new tap, so the home must retry on its own.
            Assert.True(Phone.WaitFor(() => home.PresentedElements != null && !home.Loading));
        }

        [Fact]
        public void ServerErrorsGiveTheAppsMessage()
        {
            var home = Home();
            var errors = Count(NetworkError);
            // A guest has no member cards: the server refuses (401) and the app says so.
            AppFixture.Tap(home.OpenMenuCommand);
            AppFixture.Tap(Vm<MainMenuViewModel>(f.PageIs<MainMenu>()).NavigateToFENNORIXCards);
            // Exactly one more alert: the refused cards request shows the same message as a
            // network failure.
            Assert.True(Phone.WaitFor(() => Count(NetworkError) == errors + 1));
            // With the server unreachable, seasonal discovery says so too.
            using (ServerDown())
            {
                // The current page is whatever the failed cards request left, so its view model is
                // reached through the ViewModelBase base type.
                AppFixture.Tap(((ViewModelBase)Phone.CurrentPage.BindingContext).OpenMenuCommand);
                AppFixture.Tap(Vm<MainMenuViewModel>(f.PageIs<MainMenu>()).NavigateToSeasonalDiscovery);
                // Exactly two alerts above the baseline: one from the cards request and one from
                // this failure.
                Assert.True(Phone.WaitFor(() => Count(NetworkError) == errors + 2), "no message");
                // Loading must end even though the request failed, so the page does not stay in
                // its loading state.
                Assert.True(Phone.WaitFor(() => !((ViewModelBase)Phone.CurrentPage.BindingContext).Loading));
            }
        }

        [Fact]
        public void EventAndSeasonalRecordsConvertAsTheAppReadsThem()
        {
            Home();
            // A relative name pushes EventsPage onto the home page that Home() left current.
            f.Navigate("EventsPage").Wait();
            var events = Loaded(Vm<EventsPageViewModel>(f.PageIs<EventsPage>())).UpcomingEvents.Select(e => e.Target).ToList();
            // A single event is its own one occurrence; a recurring one lists each of its days.
            var single = events[0];
            Assert.Equal((single.StartTime, single.EndTime), (Assert.Single(single.EventTimes).StartTime, single.EventTimes[0].EndTime));
            // The seeded start is 18:00 at UTC+2. StartTime must equal that instant in the
            // machine's local time, so the check holds in any time zone.
            Assert.Equal(new DateTimeOffset(2030, 6, 20, 18, 0, 0, TimeSpan.FromHours(2)).LocalDateTime, single.StartTime);
            // The recurring event has three occurrences.
            Assert.Equal(3, events[1].EventTimes.Count);
            Assert.Equal(("Corso Como, Milano", 45.4820), (single.Place.LocationString, single.Place.Location.Latitude));
            Assert.Equal("Fiera Rho", events[1].Place.LocationString);
            // A place without coordinates keeps its text and has a null Location.
            Assert.Null(events[1].Place.Location);

            // An entry without a PDF opens nothing.
            var launched = Launcher.Opened.Count;
            // The id is passed as an int here, while the shop test above passes a string.
            f.Navigate("SeasonalDiscoveryDetailPage", new Prism.Navigation.NavigationParameters { { "id", 52 }, { "title", "Primavera" } }).Wait();
            var detail = Loaded(Vm<SeasonalDiscoveryDetailPageViewModel>(f.PageIs<SeasonalDiscoveryDetailPage>()));
            // An entry without a PDF has an empty string, not null.
            Assert.Equal(("Lino e cotone", ""), (detail.Element.Title, detail.Element.Pdf));
            AppFixture.Tap(detail.OpenPdfCommand);
            // No new URI was handed to the launcher.
            Assert.Equal(launched, Launcher.Opened.Count);
        }
    }
}
