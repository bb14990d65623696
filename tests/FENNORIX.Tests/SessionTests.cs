/*
 * Checks how the app starts and restores a session, signs users in as a type or as a guest, signs
 * them out, and allows or refuses pages by user type, all against seeded accounts. Alerts are
 * checked in Phone.Shown only after a count taken just before the action. Expected texts come from
 * the app's own resource strings, so they match whatever the app shows. The token-refresh tests
 * reach ServerManager's non-public credentials by reflection and overwrite the stored token, or
 * the password too, before the next request. RunPhone starts a separate run of the phone on a
 * device directory and returns a text report, which is used to compare a stored session with an
 * empty device.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Resources;
using FENNORIX.Model;
using FENNORIX.ServerComm;
using FENNORIX.ViewModels;
using FENNORIX.Views;
using PhoneHost;
using Xamarin.Forms;
using Xunit;
using static FENNORIX.Model.User;

namespace FENNORIX.Tests
{
    /// <summary>Start and session restore, sign in, guest, sign out, refused pages, and the rules under them.</summary>
    [Collection("App")]
    public class SessionTests
    {
        readonly AppFixture f;
        public SessionTests(AppFixture f) { this.f = f; }

        /// <summary>
        /// Looks up the string in the app's resources for the current UI culture, as
        /// ResourceManager does.
        /// </summary>
        static string Text(string name) => new ResourceManager("FENNORIX.Localizations.AppResources", typeof(App).Assembly).GetString(name);

        /// <summary>Waits for the phone to show an alert with this title and message after the count it had.</summary>
        static bool AlertShown(int after, string title, string message) =>
            Phone.WaitFor(() => { lock (Phone.Shown) return Phone.Shown.Skip(after).Contains($"alert: {title}: {message}"); }, 20000);

        static int ShownCount { get { lock (Phone.Shown) return Phone.Shown.Count; } }

        /// <summary>The credentials ServerManager keeps in memory (and sends), as the device stored them.</summary>
        static UserCredentials Credentials =>
            (UserCredentials)typeof(ServerManager).GetProperty("CurrentCredentials", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        /// <summary>
        /// With user set, this opens the menu through the user button, which shows the user area
        /// and its Logout.
        /// </summary>
        MainMenuViewModel OpenMenu(ViewModelBase from, bool user = false)
        {
            AppFixture.Tap(user ? from.OpenUserCommand : from.OpenMenuCommand);
            return (MainMenuViewModel)f.PageIs<MainMenu>().BindingContext;
        }

        [Fact]
        public void StartUsesTheStoredSessionElseTheGuestOne()
        {
            f.SignIn("partner", "partner-pass-4");
            // This run reuses the device directory the fixture just signed in with, so it must
            // restore the partner session.
            var stored = f.RunPhone(Environment.GetEnvironmentVariable("FENNORIX_DEVICE_DIR"));
            Assert.Contains("Page: MainPage", stored);
            Assert.Contains("User: PaolaR (Partner)", stored);

            // A new empty temporary directory has no stored session, so the run starts as the
            // guest.
            var fresh = f.RunPhone(System.IO.Directory.CreateTempSubdirectory("fennorix-device").FullName);
            Assert.Contains("Page: MainPage", fresh);
            Assert.Contains("User: Guest (Guest)", fresh);
        }

        [Fact]
        public void SignInGivesTheUsersTypeAndBadInputGivesTheAppsMessages()
        {
            f.SignIn("retailer", "retailer-pass-2");
            Assert.Equal(UserType.Retailer, ServerManager.CurrentUser.Type);

            var vm = f.AtLogin();
            // Reaches the login button through the page layout, ContentPage, then ScrollView, then
            // StackLayout, then the first Button. The test depends on that layout.
            var button = ((StackLayout)((ScrollView)((ContentPage)Phone.CurrentPage).Content).Content).Children.OfType<Button>().First();
            vm.Username = "retailer";
            // A password of only a space counts as empty, so both the command and the bound button
            // are off.
            vm.Password = " ";
            Assert.False(((System.Windows.Input.ICommand)vm.Login).CanExecute(null));
            Assert.False(button.IsEnabled);

            vm.Password = "wrong-pass";
            Assert.True(button.IsEnabled);
            var shown = ShownCount;
            AppFixture.Tap(vm.Login);
            // A wrong password shows the app's authentication error under the "error" title.
            Assert.True(AlertShown(shown, Text("error"), Text("loginAuthErrorDescription")));
            Phone.WaitFor(() => !vm.Loading);
            Assert.IsType<LoginPage>(Phone.CurrentPage);
            // A failed login leaves no current user and keeps the login page.
            Assert.Null(ServerManager.CurrentUser);
        }

        [Fact]
        public void ContinueAsGuestOpensTheMainPageWithTheGuestUser()
        {
            f.AsGuest();
            Assert.Equal(UserType.Guest, ServerManager.CurrentUser.Type);
            Assert.Equal("Guest", ServerManager.CurrentUser.Nickname);
            // The guest user has no token.
            Assert.Null(ServerManager.CurrentToken);
        }

        [Fact]
        public void SignOutFromTheMenuAndFromTheLoginPromptOfARefusedPage()
        {
            var menu = OpenMenu(f.SignIn("brand", "brand-pass-3"), user: true);
            Assert.True(menu.ShowUserArea);
            var shown = ShownCount;
            AppFixture.Tap(menu.Logout);
            // Logout asks for confirmation first. Phone.AlertAnswer is true here, so the
            // confirmation is accepted.
            Assert.True(AlertShown(shown, Text("logout"), Text("logoutConfirmMessage")));
            f.PageIs<LoginPage>();
            Assert.Null(ServerManager.CurrentUser);

            menu = OpenMenu(f.AsGuest());
            // A guest cannot open the image wall. Accepting the sign-in prompt leaves the guest
            // session and goes to the login page.
            AppFixture.Tap(menu.NavigateToImageWall);
            f.PageIs<LoginPage>();
            Assert.Null(ServerManager.CurrentUser);
        }

        [Fact]
        public void APageRefusedToAGuestAsksToSignInAndCancelStaysPut()
        {
            var menu = OpenMenu(f.AsGuest());
            // Declines the sign-in prompt. The finally block sets the answer back to true for
            // other tests.
            Phone.AlertAnswer = false;
            try
            {
                var shown = ShownCount;
                AppFixture.Tap(menu.NavigateToReposting);
                Assert.True(AlertShown(shown, Text("popupLoginTitle"), Text("popupLoginMessage")));
                Assert.IsType<MainMenu>(Phone.CurrentPage);
                Assert.Equal(UserType.Guest, ServerManager.CurrentUser.Type);
            }
            finally { Phone.AlertAnswer = true; }
        }

        [Fact]
        public void ARejectedTokenIsRefreshedWithTheStoredCredentials()
        {
            f.SignIn("associate", "associate-pass-5");
            // The server will refuse this token. The page load must succeed anyway by logging in
            // again with the stored password and using the new token.
            Credentials.JWT = "forgotten-by-the-server";
            f.Navigate("/NavigationPage/RepostingPage");
            var vm = (RepostingPageViewModel)f.PageIs<RepostingPage>().BindingContext;
            Assert.True(Phone.WaitFor(() => vm.AvailablePosts != null));
            Assert.NotEmpty(vm.AvailablePosts);
            Assert.NotEqual("forgotten-by-the-server", ServerManager.CurrentToken);
            Assert.Equal(UserType.Associate, ServerManager.CurrentUser.Type);
        }

        [Fact]
        public void ARefreshThatFailsSignsOutToTheLoginPage()
        {
            f.SignIn("admin", "admin-pass-1");
            Credentials.JWT = "forgotten-by-the-server";
            // With both the token and the password wrong, the new login fails as well.
            Credentials.Password = "changed-on-the-site";
            f.Navigate("/NavigationPage/RepostingPage");
            f.PageIs<LoginPage>();
            Assert.Null(ServerManager.CurrentUser);
            // The stored credentials are gone from the device's secure storage file as well as
            // from memory.
            Assert.DoesNotContain("credentials", System.IO.File.ReadAllText(System.IO.Path.Combine(Environment.GetEnvironmentVariable("FENNORIX_DEVICE_DIR"), "securestorage.json")));
        }

        [Fact]
        public void ARefreshWhoseProfileIsRefusedTooSignsOutAfterOneLogin()
        {
            f.SignIn("associate", "associate-pass-5");
            var logins = 0;
            // Every app request passes through this handler. It counts logins at the token
            // endpoint, answers the profile request with 401, and sends everything else on.
            using (AppFixture.Intercept(async (request, send) =>
            {
                if (request.RequestUri.AbsolutePath.EndsWith("/jwt-auth/v1/token")) System.Threading.Interlocked.Increment(ref logins);
                return request.RequestUri.AbsolutePath.EndsWith("/users/me") ? new System.Net.Http.HttpResponseMessage(System.Net.HttpStatusCode.Unauthorized) : await send();
            }))
            {
                Credentials.JWT = "forgotten-by-the-server";
                f.Navigate("/NavigationPage/RepostingPage");
                f.PageIs<LoginPage>();
                // Only one login is made: the refused profile after the fresh token ends in
                // sign-out rather than another refresh.
                Assert.Equal(1, logins);
            }
            Assert.Null(ServerManager.CurrentUser);
        }

        [Fact]
        public void ThePermissionTableOpensEachRestrictedPageToItsUserTypes()
        {
            // Pages that any signed-in user may open but a guest may not.
            var members = new[] { "AffiliationCategoriesPage", "AffiliationsPage", "ImageWallPage", "WallImageDetailPage" };
            // Pages only for business user types.
            var business = new[] { "AuthenticatedWebViewPage", "RepostingPage", "WallImageAddPage", "PostDetailPage", "PostAddPage", "EmployeesListPage" };
            var users = new (string name, string pass, UserType type, bool business)[]
            {
                ("student", "student-pass-6", UserType.Student, false), ("other", "other-pass-7", UserType.Other, false),
                ("brand", "brand-pass-3", UserType.Brand, true), ("partner", "partner-pass-4", UserType.Partner, true),
                ("retailer", "retailer-pass-2", UserType.Retailer, true), ("associate", "associate-pass-5", UserType.Associate, true),
                ("admin", "admin-pass-1", UserType.Admin, true),
            };
            f.AsGuest();
            // A guest is refused every restricted page, each checked by its full navigation path.
            Assert.All(members.Concat(business), p => Assert.False(f.App.CanUserGoToPage("/NavigationPage/" + p), p));
            // The shops list stays open to a guest.
            Assert.True(f.App.CanUserGoToPage("/NavigationPage/ShopsListPage"));
            foreach (var u in users)
            {
                f.SignIn(u.name, u.pass);
                Assert.Equal(u.type, ServerManager.CurrentUser.Type);
                Assert.All(members, p => Assert.True(f.App.CanUserGoToPage(p), p));
                // Student and Other get only the member pages. The other five types also get every
                // business page.
                Assert.All(business, p => Assert.Equal(u.business, f.App.CanUserGoToPage(p)));
            }
        }
    }
}
