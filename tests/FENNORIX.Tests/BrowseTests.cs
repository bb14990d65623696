using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FENNORIX.Misc;
using FENNORIX.Model;
using FENNORIX.ServerComm;
using FENNORIX.ViewModels;
using FENNORIX.Views;
using PhoneHost;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static FENNORIX.Tests.AppFixture;
using GoogleMap = Xamarin.Forms.GoogleMaps.Map;

namespace FENNORIX.Tests
{
    /// <summary>Shops, showrooms, brands, partners and affiliations, with their searches and details.</summary>
    [Collection("App")]
    public class BrowseTests
    {
        readonly AppFixture f;
        public BrowseTests(AppFixture f) { this.f = f; }

        static bool Has(List<string> seen, string what) { lock (seen) return seen.Contains(what); }

        /// <summary>
        /// Maps each row's Target to a name and keeps the list's order, so an Assert.Equal on the
        /// result checks the order as well as the names.
        /// </summary>
        static string[] Names<T>(IEnumerable<Commandable<T>> list, Func<T, string> name) =>
            list.Select(c => name(c.Target)).ToArray();

        /// <summary>Taps a list row: its command runs with the row's item, as the views bind it.</summary>
        static void Open<T>(Commandable<T> row) => AppFixture.Tap(row.Command, row.Target);

        /// <summary>
        /// Resolves a translation key the way the XAML markup extension does, with no service
        /// provider, so expected texts follow the app's current language.
        /// </summary>
        static string Text(string key) => (string)new TranslateExtension { Text = key }.ProvideValue(null);

        /// <summary>
        /// Gives the element and then, depth first, each of its logical children, so a test can
        /// find a button or label on a page by its command or text.
        /// </summary>
        static IEnumerable<Element> Tree(Element e) =>
            new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Tree));

        /// <summary>
        /// Counts every alert shown so far whose text is "alert: " plus the translated "error", ":
        /// " and the translated key; Phone.Shown keeps the alerts of earlier tests too, so callers
        /// compare against a count taken before their action.
        /// </summary>
        static int Alerts(string key) { lock (Phone.Shown) return Phone.Shown.Count(s => s == $"alert: {Text("error")}: {Text(key)}"); }

        /// <summary>Opens the main menu from the home page, as a guest or as the user signed in.</summary>
        MainMenuViewModel Menu(string user = null, string password = null)
        {
            // With no user the home page is reached as guest; otherwise the fixture signs in
            // first.
            var home = user == null ? f.AsGuest() : f.SignIn(user, password);
            AppFixture.Tap(home.OpenMenuCommand);
            return Vm<MainMenuViewModel>(f.PageIs<MainMenu>());
        }

        ShopsListPageViewModel Shops(string category)
        {
            // The category reaches the choose page as its command parameter, a query string such
            // as "id_categoria=3798", and the list is returned only once it has loaded.
            AppFixture.Tap(f.AsGuest().NavigateToStores);
            AppFixture.Tap(Vm<ChooseShopsPageViewModel>(f.PageIs<ChooseShopsPage>()).ChooseShopCommand, category);
            return Loaded(Vm<ShopsListPageViewModel>(f.PageIs<ShopsListPage>()));
        }

        /// <summary>Runs a command that asks with an action sheet, answering it as the user does.</summary>
        static void Pick(System.Windows.Input.ICommand command, string answer, Func<bool> done)
        {
            Phone.ActionSheetAnswer = answer;
            AppFixture.Tap(command);
            Assert.True(Phone.WaitFor(done, 10000), "the choice was not applied");
            Phone.ActionSheetAnswer = null;
        }

        [Fact]
        public void ShopsOfACategoryBySearchAndPositionThenTheShopDetail()
        {
            var vm = Shops("id_categoria=3798");
            Assert.Equal("Italy", vm.Title);
            Assert.Equal(new[] { "Atelier Brera", "Bottega Vecchia" }, Names(vm.FilteredShops, s => s.Name));
            Assert.Equal(new[] { "Lombardia", "Toscana" }, vm.AvailableRegions);
            // The initial keeps only names that start with it: "B" keeps Bottega Vecchia and drops
            // Atelier Brera, even though "Brera" contains a B.
            Pick(vm.SelectInitialCommand, "B", () => vm.FilterText == "B");
            Assert.Equal(new[] { "Bottega Vecchia" }, Names(vm.FilteredShops, s => s.Name));
            // The initial is reset first so that the position search filters the whole category,
            // and the phone's fix resolves to Lombardia, which keeps only Atelier Brera.
            AppFixture.Tap(vm.ResetInitialCommand);
            AppFixture.Tap(vm.SearchUserPositionCommand);
            Assert.True(Phone.WaitFor(() => vm.FilterLocationText == "Lombardia"));
            Assert.Equal(new[] { "Atelier Brera" }, Names(vm.FilteredShops, s => s.Name));

            Open(vm.FilteredShops.Single());
            var shop = Loaded(Vm<ShopDetailPageViewModel>(f.PageIs<ShopDetailPage>()));
            Assert.Equal("Atelier Brera", shop.Element.Name);
            Assert.Equal("SHOP / ", shop.TitlePath);
            Assert.Contains("Clothing and accessories in the heart of Brera.", shop.Element.Description);
            // Only the last URL segment of each gallery image is compared.
            Assert.Equal(new[] { "photo-2.png", "photo-3.png" }, shop.Gallery.Select(g => g.Target.Split('/').Last()));
            Assert.Equal("Via Brera 10", shop.Element.Positions.Single().Address);
            Assert.Equal(new[] { "Alba Knit", "Borealis" }, shop.Element.Brands);
            Assert.Equal("Shop online", shop.Element.ShopLinks.Single().Name);
            // A phone with no e-mail account composes nothing, and the app goes on.
            Email.Supported = false;
            try { AppFixture.Tap(shop.OpenEmail); }
            finally { Email.Supported = true; }
            AppFixture.Tap(shop.OpenPhone);
            AppFixture.Tap(shop.OpenEmail);
            AppFixture.Tap(shop.OpenWeb);
            AppFixture.Tap(shop.OpenInstagram);
            AppFixture.Tap(shop.OpenUrl, shop.Element.ShopLinks[0].Url);
            Assert.True(Phone.WaitFor(() => Has(PhoneDialer.Dialed, "tel:+39 02 0000101") && Has(Email.Composed, "mailto:brera@shop.example?subject=&body=")
                && Has(Phone.Shown, "uri: https://atelier-brera.example/") && Has(Phone.Shown, "uri: https://instagram.example/atelierbrera")
                && Has(Launcher.Opened, "https://atelier-brera.example/shop")));
            // The position opens the maps app with a geo URI built from the coordinates and the
            // URL-encoded shop name.
            AppFixture.Tap(shop.NavigateToPositionCommand, shop.Element.Positions[0]);
            Assert.True(Phone.WaitFor(() => Has(Xamarin.Essentials.Map.Opened, "geo:45.4719,9.1876?q=Atelier%20Brera")));
            Open(shop.Gallery[1]);
            var image = Vm<ImagePageViewModel>(f.PageIs<ImagePage>());
            // The image page's title is the shop name in capitals.
            Assert.Equal("ATELIER BRERA", image.Title);
        }

        [Fact]
        public void ShowroomsByNameByPlaceAndByPositionThenTheShowroomDetail()
        {
            AppFixture.Tap(Menu().NavigateToShowrooms);
            var vm = Loaded(Vm<ShowroomsListPageViewModel>(f.PageIs<ShowroomsListPage>()));
            // Rows stay in the list with a Filtered flag, so only the flagged rows count, and they
            // are sorted because their order is not what is checked.
            Assert.Equal(new[] { "Loft Porta Nuova", "Showroom Navigli", "Spazio Tessile" }, Names(vm.FilteredShowrooms.Where(s => s.Filtered), s => s.Name).OrderBy(n => n));
            // The text filter ignores case: "tessile" matches "Spazio Tessile".
            vm.FilterText = "tessile";
            Assert.Equal(new[] { "Spazio Tessile" }, Names(vm.FilteredShowrooms.Where(s => s.Filtered), s => s.Name));
            // The text filter is cleared first so that only the place filters; the wait covers
            // both the geocoded locality and the end of loading.
            vm.FilterText = null;
            vm.FilterLocationText = "Bologna";
            AppFixture.Tap(vm.SearchPositionCommand);
            Assert.True(Phone.WaitFor(() => vm.CurrentPosition?.Locality == "Bologna" && !vm.Loading));
            // After a position search the list itself holds only the matching showrooms, so no
            // Filtered check is needed.
            Assert.Equal(new[] { "Spazio Tessile" }, Names(vm.FilteredShowrooms, s => s.Name));
            // Resetting the place and searching from the phone's own fix gives Milano, which
            // leaves only Showroom Navigli.
            AppFixture.Tap(vm.ResetPositionCommand);
            AppFixture.Tap(vm.SearchUserPositionCommand);
            Assert.True(Phone.WaitFor(() => vm.CurrentPosition?.Locality == "Milano" && !vm.Loading));
            Assert.Equal(new[] { "Showroom Navigli" }, Names(vm.FilteredShowrooms, s => s.Name));

            Open(vm.FilteredShowrooms.Single());
            var room = Loaded(Vm<ShowroomDetailPageViewModel>(f.PageIs<ShowroomDetailPage>()));
            Assert.Equal("Showroom Navigli", room.Element.Name);
            Assert.Equal("Milano", room.Element.Positions.Single().City);
            Assert.Equal(new[] { "photo-3.png", "photo-4.png" }, room.Gallery.Select(g => g.Target.Split('/').Last()));
            // The phone button of the page is enabled, and dials.
            var phone = Tree(f.PageIs<ShowroomDetailPage>()).OfType<ImageButton>().Single(b => b.Command == room.OpenPhone);
            Assert.True(phone.IsEnabled, "the phone button is disabled");
            AppFixture.Tap(phone.Command);
            Assert.True(Phone.WaitFor(() => Has(PhoneDialer.Dialed, "tel:+39 02 0000301")));
        }

        [Fact]
        public void BrandsFilteredThenABrandsShopsAndShowroomsOnTheMapOpenOne()
        {
            // The brands come from the server once a run; a filter typed before they arrive applies when they do.
            typeof(ServerManager).GetField("brandsCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // Holds back the brand request until the test has typed its filter, so the filter is
            // applied before the brands arrive.
            var arrived = new System.Threading.Tasks.TaskCompletionSource<bool>();
            BrandsPage page;
            BrandsPageViewModel vm;
            using (AppFixture.Intercept(async (request, send) =>
            {
                // Only the brand list request waits; every other request goes straight on to the
                // server.
                if (request.RequestUri.AbsolutePath.EndsWith("/brand_taxcbi")) await arrived.Task;
                return await send();
            }))
            {
                AppFixture.Tap(f.AsGuest().NavigateToBrands);
                page = f.PageIs<BrandsPage>();
                vm = Vm<BrandsPageViewModel>(page);
                // The filter is typed only once the list reports rows, while the brand request is
                // still held.
                Assert.True(Phone.WaitFor(() => vm.SublistRows > 0), "the list has no rows");
                vm.FilterText = "alba";
                // Releasing the request lets the brands arrive, Loaded waits for them, and leaving
                // the using block puts the app's own client back.
                arrived.SetResult(true);
                Loaded(vm);
            }
            // "alba" leaves a single row out of the seven brands that arrived, which shows the
            // early filter was applied on arrival.
            var alba = Assert.Single(vm.FilteredBrands);
            Assert.Equal(7, vm.AvailableBrands.Count());
            Open(alba);
            Assert.True(Phone.WaitFor(() => vm.SelectedBrand?.Name == "Alba Knit" && !vm.Loading));
            // The brand's elements mix shops and showrooms, so each name comes from whichever type
            // the target is.
            Assert.Equal(new[] { "Atelier Brera", "Maison Ouest", "Showroom Navigli", "Spazio Tessile" },
                vm.SelectedBrandElements.Select(e => (e.Target as Shop)?.Name ?? ((Showroom)e.Target).Name).OrderBy(n => n));
            // The map is found by its name in the page; through ItemsSource and ItemTemplate it
            // holds one pin per element, here four.
            var map = page.FindByName<GoogleMap>("map");
            Assert.Equal(4, map.Pins.Count);
            var pin = map.Pins.Single(p => p.Label == "Spazio Tessile");
            // Runs on the main thread, as a tap on the pin's info window would, and leads to that
            // showroom's detail page.
            Device.BeginInvokeOnMainThread(() => map.SendInfoWindowClicked(pin));
            var room = Loaded(Vm<ShowroomDetailPageViewModel>(f.PageIs<ShowroomDetailPage>()));
            Assert.Equal("Spazio Tessile", room.Element.Name);
        }

        [Fact]
        public void PartnersByInitialAndRegionThenThePartnerDetailAndItsVCard()
        {
            AppFixture.Tap(Menu().NavigateToPartners);
            var vm = Loaded(Vm<PartnersPageViewModel>(f.PageIs<PartnersPage>()));
            Assert.Equal(new[] { "Banca Esempio", "Logistica Rapida", "Studio Legale Riva" }, Names(vm.FilteredPartners, p => p.Name));
            // "L" keeps Logistica Rapida; after the reset, the region "Liguria" keeps only Studio
            // Legale Riva.
            Pick(vm.SelectInitialCommand, "L", () => vm.FilterText == "L");
            Assert.Equal(new[] { "Logistica Rapida" }, Names(vm.FilteredPartners, p => p.Name));
            AppFixture.Tap(vm.ResetInitialCommand);
            Pick(vm.SelectRegionCommand, "Liguria", () => vm.FilterLocationText == "Liguria");
            Assert.Equal(new[] { "Studio Legale Riva" }, Names(vm.FilteredPartners, p => p.Name));

            Open(vm.FilteredPartners.Single());
            var partner = Loaded(Vm<PartnerDetailPageViewModel>(f.PageIs<PartnerDetailPage>()));
            Assert.Equal("Studio Legale Riva", partner.Element.Name);
            int before;
            // The count is taken first because Share.Requests keeps the requests of every test, so
            // the newest request is the one this tap made.
            lock (Share.Requests) before = Share.Requests.Count;
            AppFixture.Tap(partner.ShareData);
            Assert.True(Phone.WaitFor(() => { lock (Share.Requests) return Share.Requests.Count > before; }));
            ShareFileRequest share;
            lock (Share.Requests) share = (ShareFileRequest)Share.Requests.Last();
            // The shared vCard is read back from the file the request points to.
            var card = File.ReadAllText(share.File.FullPath);
            Assert.Contains("BEGIN:VCARD", card);
            Assert.Contains("Studio Legale Riva", card);
            Assert.Contains("studio@riva.example", card);
        }

        [Fact]
        public void AffiliationsAreRefusedToGuestsThenCategoryByPositionItsAffiliationsAndDetail()
        {
            // A guest asking for affiliations is sent to the login page instead.
            AppFixture.Tap(Menu().NavigateToAffiliations);
            f.PageIs<LoginPage>();

            // Signed in, the same menu entry opens the affiliation categories.
            AppFixture.Tap(Menu("student", "student-pass-6").NavigateToAffiliations);
            var vm = Loaded(Vm<AffiliationCategoriesPageViewModel>(f.PageIs<AffiliationCategoriesPage>()));
            Assert.Equal(new[] { "Travel", "Wellness" }, Names(vm.FilteredCategories, c => c.Name));
            // The phone's fix resolves to Lombardia, which leaves only the Travel category.
            AppFixture.Tap(vm.SearchUserPositionCommand);
            Assert.True(Phone.WaitFor(() => vm.FilterLocationText == "Lombardia"));
            Assert.Equal(new[] { "Travel" }, Names(vm.FilteredCategories, c => c.Name));

            Open(vm.FilteredCategories.Single());
            var list = Loaded(Vm<AffiliationsPageViewModel>(f.PageIs<AffiliationsPage>()));
            Assert.Equal("Travel", list.Title);
            // The region chosen on the categories page carries over to the affiliations of the
            // chosen category.
            Assert.Equal("Lombardia", list.FilterLocationText);
            Assert.Equal(new[] { "Hotel Lago" }, Names(list.FilteredAffiliations, a => a.Name));
            Open(list.FilteredAffiliations.Single());
            var detail = Loaded(Vm<AffiliationDetailPageViewModel>(f.PageIs<AffiliationDetailPage>()));
            Assert.Equal("Hotel Lago", detail.Element.Name);
            Assert.Contains("-15% rooms", detail.Element.Excerpt);
        }

        [Fact]
        public void WorldwideHidesTheRegionSearchAndAnEmptySearchShowsNoResults()
        {
            var world = Shops("id_categoria=3800");
            // Category 3800 lists shops worldwide and hides the region search, while category 3799
            // shows it.
            Assert.False(world.ShowRegionSearch);
            Assert.Equal(new[] { "Harbour Lane", "Maison Ouest" }, Names(world.FilteredShops, s => s.Name));

            var kids = Shops("id_categoria=3799");
            Assert.True(kids.ShowRegionSearch);
            kids.FilterText = "piccoli";
            Assert.Equal(new[] { "Piccoli Passi" }, Names(kids.FilteredShops, s => s.Name));
            // "Z" matches no name, so the list is empty and the page's no-results label, found by
            // its translated text, becomes visible.
            kids.FilterText = "Z";
            Assert.Empty(kids.FilteredShops);
            var noResults = Tree(f.PageIs<ShopsListPage>()).OfType<Label>().Single(l => l.Text == Text("noResults"));
            Assert.True(noResults.IsVisible);
            kids.FilterText = null;
            // A region alone, with no text filter, keeps Piccoli Passi, and the no-results label
            // hides again.
            kids.FilterLocationText = "Lazio";
            Assert.Equal(new[] { "Piccoli Passi" }, Names(kids.FilteredShops, s => s.Name));
            Assert.False(noResults.IsVisible);
        }

        [Fact]
        public void PositionsWithoutAFixOrAPlaceGiveTheAppsMessage()
        {
            var shops = Shops("id_categoria=3798");
            var before = Alerts("geocodeErrorDescription");
            // The phone's fix is saved and put back in finally, so later tests still resolve to
            // Lombardia.
            var fix = Geolocation.Position;
            try
            {
                // With no fix the search shows the geocode message once and ends its loading.
                Geolocation.Position = null;
                AppFixture.Tap(shops.SearchUserPositionCommand);
                Assert.True(Phone.WaitFor(() => Alerts("geocodeErrorDescription") == before + 1 && !shops.Loading));
                // A fix that yields no region gives the same message, leaves the region empty and
                // keeps both shops listed.
                Geolocation.Position = new Xamarin.Essentials.Location(0, 0);
                AppFixture.Tap(shops.SearchUserPositionCommand);
                Assert.True(Phone.WaitFor(() => Alerts("geocodeErrorDescription") == before + 2 && !shops.Loading));
                Assert.Null(shops.FilterLocationText);
                Assert.Equal(2, shops.FilteredShops.Count());
            }
            finally { Geolocation.Position = fix; }

            AppFixture.Tap(Menu().NavigateToShowrooms);
            var rooms = Loaded(Vm<ShowroomsListPageViewModel>(f.PageIs<ShowroomsListPage>()));
            // A place the geocoder cannot find gives the message and leaves CurrentPosition null.
            rooms.FilterLocationText = "Atlantis";
            AppFixture.Tap(rooms.SearchPositionCommand);
            Assert.True(Phone.WaitFor(() => Alerts("geocodeErrorDescription") == before + 3 && !rooms.Loading));
            Assert.Null(rooms.CurrentPosition);
            // A geocoder that fails (here its look-ups throw, as with no network) gives the same message.
            var places = Geocoding.Places;
            try
            {
                Geocoding.Places = null;
                rooms.FilterLocationText = "Bologna";
                AppFixture.Tap(rooms.SearchPositionCommand);
                Assert.True(Phone.WaitFor(() => Alerts("geocodeErrorDescription") == before + 4 && !rooms.Loading));
            }
            finally { Geocoding.Places = places; }
        }

        [Fact]
        public void AShopTheServerNoLongerHasGivesTheAppsMessageAndGoesBack()
        {
            var vm = Shops("id_categoria=3798");
            var before = Alerts("genericNetworkError");
            var row = vm.FilteredShops.First();
            // The row's shop is given an id the server does not have, so loading its detail fails.
            row.Target.Id = "99999";
            Open(row);
            Assert.True(Phone.WaitFor(() => Alerts("genericNetworkError") == before + 1), "no error shown");
            // After the error the user is on the shop list again, with the same view model as
            // before.
            Assert.Same(vm, f.PageIs<ShopsListPage>().BindingContext);
        }

        /// <summary>
        /// Async so it can await ServerManager itself; it still uses the pages to reach Corte dei
        /// Bimbi's detail.
        /// </summary>
        [Fact]
        public async System.Threading.Tasks.Task ServerRecordsBecomeShopsAndListsInTheUsersLanguageFromEveryPage()
        {
            var kids = Shops("id_categoria=3799");
            Open(kids.FilteredShops.First(s => s.Target.Name == "Corte dei Bimbi"));
            var corte = Loaded(Vm<ShopDetailPageViewModel>(f.PageIs<ShopDetailPage>()));
            // No gallery: the featured image stands in for it.
            Assert.Equal("photo-5.png", corte.Gallery.Single().Target.Split('/').Last());
            Assert.Contains("Kidswear, ages 0 to 12.", corte.Element.Description);

            // Fetched straight from ServerManager, without a page, by the id of the Piccoli Passi
            // row.
            var passi = (await ServerManager.GetShopDetailAsync(kids.FilteredShops.First(s => s.Target.Name == "Piccoli Passi").Target.Id)).Response;
            // The first name and link that aren't blank; brands by name from the brand list.
            Assert.Equal(("Negozio online", "https://piccoli-passi.example/shop"), (passi.ShopLinks.Single().Name, passi.ShopLinks[0].Url));
            Assert.Equal(new[] { "Duna Kids", "Eclisse" }, passi.Brands);
            // The thumbnail is checked by the end of its URL only.
            Assert.EndsWith("logo-207.png", passi.Thumbnail);

            // Seven brands come in two pages of five; entities are decoded.
            var brands = (await ServerManager.GetBrandsListAsync()).Response;
            // All seven brands arrive, and names with entities come back decoded, as "Faro & Co".
            Assert.Equal(7, brands.Count);
            Assert.Contains(brands, b => b.Name == "Faro & Co");
            // Six partner records, three per language, over two pages: only the English ones (even ids).
            var partners = (await ServerManager.GetPartnersListAsync()).Response;
            Assert.Equal(new[] { "Banca Esempio", "Logistica Rapida", "Studio Legale Riva" }, partners.Select(p => p.Name).OrderBy(n => n));
            Assert.All(partners, p => Assert.Equal(0, int.Parse(p.Id) % 2));
        }
    }
}
