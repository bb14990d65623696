/*
 * Covers the pages that write to the backend: reposting posts and comments, the image wall, and
 * employees. Each test signs in as a seeded user and opens a main-menu entry through FromMenu. The
 * phone host stands in for the device: CrossMedia.PhotoPath is the photo a picker returns,
 * Phone.ActionSheetAnswer is the button chosen on the next action sheet, and Share, PhoneDialer
 * and Email keep the requests made. Titles, comments and surnames get a random six- or
 * four-character suffix, so data written by one run cannot match that of an earlier run against
 * the same server. Where a result matters beyond the screen, the test asks ServerManager directly
 * or downloads the uploaded file and compares bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using FENNORIX.ServerComm;
using FENNORIX.ViewModels;
using FENNORIX.Views;
using Plugin.FirebasePushNotification;
using Plugin.Media;
using PhoneHost;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace FENNORIX.Tests
{
    /// <summary>Reposting, the image wall and employees: the pages that write to the backend.</summary>
    [Collection("App")]
    public class WriteTests
    {
        /// <summary>
        /// The shared fixture for the "App" collection, so these tests drive the same app as the
        /// other test classes.
        /// </summary>
        readonly AppFixture f;
        public WriteTests(AppFixture f) { this.f = f; }

        /// <summary>Signs in, opens the main menu from the main page and runs one of its entries.</summary>
        TViewModel FromMenu<TPage, TViewModel>(string user, string pass, Func<MainMenuViewModel, ICommand> entry) where TPage : Page
        {
            AppFixture.Tap(f.SignIn(user, pass).OpenMenuCommand);
            AppFixture.Tap(entry((MainMenuViewModel)f.PageIs<MainMenu>().BindingContext));
            return (TViewModel)f.PageIs<TPage>().BindingContext;
        }

        /// <summary>
        /// The alert the app shows when a request fails, including a failed photo upload.
        /// </summary>
        const string NetworkError = "alert: Error: Could not reach the server. Check your connection and try again.";

        /// <summary>
        /// Polls for up to 20 seconds and fails with the given text.
        /// </summary>
        static void Until(Func<bool> condition, string what) => Assert.True(Phone.WaitFor(condition, 20000), what);

        /// <summary>
        /// Takes the count first, runs the action, waits for a new entry, and returns the first
        /// entry added after the count. That is the action's own entry as long as nothing else was
        /// shown in between.
        /// </summary>
        static string Shown(Action action)
        {
            int before;
            lock (Phone.Shown) before = Phone.Shown.Count;
            action();
            Until(() => { lock (Phone.Shown) return Phone.Shown.Count > before; }, "nothing was shown");
            lock (Phone.Shown) return Phone.Shown[before];
        }

        /// <summary>
        /// The list is ready when FilteredPosts exists and Loading has ended.
        /// </summary>
        static RepostingPageViewModel Loaded(RepostingPageViewModel vm)
        {
            Until(() => vm.FilteredPosts != null && !vm.Loading, "the posts did not load");
            return vm;
        }

        /// <summary>
        /// Reads whether a command is enabled, using a null parameter.
        /// </summary>
        static bool On(ICommand command) => command.CanExecute(null);

        /// <summary>The button the user picks on the next action sheet.</summary>
        static void Pick(string answer) => Phone.ActionSheetAnswer = answer;

        /// <summary>The phone's back button.</summary>
        static void Back() => Device.BeginInvokeOnMainThread(async () => await Phone.CurrentPage.Navigation.PopAsync(false));

        [Fact]
        public void Reposting_ListSearchDetailCommentAuthorsShopAndGallery()
        {
            var list = Loaded(FromMenu<RepostingPage, RepostingPageViewModel>("retailer", "retailer-pass-2", m => m.NavigateToReposting));
            Assert.Contains(list.FilteredPosts, p => p.Target.Title == "Nuovi arrivi");
            AppFixture.Tap(list.OpenSearchCommand);
            // The filter ignores case: "saldi" leaves exactly the post titled "Saldi di fine
            // stagione".
            list.FilterText = "saldi";
            var post = Assert.Single(list.FilteredPosts);
            Assert.Equal("Saldi di fine stagione", post.Target.Title);

            AppFixture.Tap(post.Command, post.Target);
            var detail = (PostDetailPageViewModel)f.PageIs<PostDetailPage>().BindingContext;
            Until(() => detail.Comments != null && !detail.Loading, "the comments did not load");
            Assert.Equal(new[] { "Partecipiamo anche noi.", "Ottimo!" }, detail.Comments.Select(c => c.Content.Trim()));
            // The random suffix makes this comment unique on the shared post.
            detail.NewCommentText = "Ci saremo " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var text = detail.NewCommentText;
            AppFixture.Tap(detail.AddComment);
            // Three comments: the two seeded ones plus the new one. The new comment's author is
            // the signed-in user's nickname, and the input box is emptied after sending.
            Until(() => detail.Comments.Count() == 3 && !detail.Loading, "the comment did not appear");
            Assert.Contains(detail.Comments, c => c.Content.Trim() == text && c.Author == "RitaC");
            Assert.Equal("", detail.NewCommentText);

            Assert.Equal(2, detail.Gallery.Count);
            AppFixture.Tap(detail.Gallery[0].Command, detail.Gallery[0].Target);
            var image = (ImagePageViewModel)f.PageIs<ImagePage>().BindingContext;
            // The image page shows the URL of the gallery item that was tapped.
            Assert.Equal(detail.Gallery[0].Target, image.Image);
            Back();
            f.PageIs<PostDetailPage>();

            // The author (AdaF) has shops: the first in the app's language opens.
            AppFixture.Tap(detail.OpenUserElement, detail.Post.AuthorId);
            var shop = (ShopDetailPageViewModel)f.PageIs<ShopDetailPage>().BindingContext;
            Until(() => shop.Element != null, "the author's shop did not open");
            Assert.Equal("202", shop.Element.Id);
        }

        /// <summary>A photo of the device with bytes of its own, which the user picks.</summary>
        static byte[] DevicePhoto(int size = 64)
        {
            // Byte i is (i × 7 + size) cut to a byte: for size 64 the first bytes are 64, 71 and
            // 78. Size 0 gives an empty file.
            var bytes = Enumerable.Range(0, size).Select(i => (byte)(i * 7 + size)).ToArray();
            // A random file name in the device directory. The picker returns this path until it is
            // reset to null.
            CrossMedia.PhotoPath = Path.Combine(Environment.GetEnvironmentVariable("FENNORIX_DEVICE_DIR"), Guid.NewGuid().ToString("N") + ".jpg");
            File.WriteAllBytes(CrossMedia.PhotoPath, bytes);
            return bytes;
        }

        PostAddPageViewModel AddPostPage(string title, string content)
        {
            // Brand users may add posts, so the add page opens from their reposting list.
            var list = Loaded(FromMenu<RepostingPage, RepostingPageViewModel>("brand", "brand-pass-3", m => m.NavigateToReposting));
            AppFixture.Tap(list.AddPost);
            var add = (PostAddPageViewModel)f.PageIs<PostAddPage>().BindingContext;
            add.PostTitle = title;
            add.PostContent = content;
            return add;
        }

        [Fact]
        public void AddPost_WithHeaderAndGalleryPhotos_IsUploadedAndShownOnTheList()
        {
            var photo = DevicePhoto();
            try
            {
                var title = "Vetrine " + Guid.NewGuid().ToString("N").Substring(0, 6);
                var add = AddPostPage(title, "Tre foto della vetrina.");
                // The picker asks with an action sheet where to take the photo from, and "Gallery"
                // chooses the library.
                Pick("Gallery");
                AppFixture.Tap(add.PickHeader);
                Until(() => add.HasHeaderImage, "no header photo");
                AppFixture.Tap(add.SelectGalleryPhoto);
                // Tapped twice, so the same device photo is added to the gallery twice.
                AppFixture.Tap(add.SelectGalleryPhoto);
                Until(() => add.Gallery.Count == 2, "no gallery photos");
                AppFixture.Tap(add.AddPost);

                var list = Loaded((RepostingPageViewModel)f.PageIs<RepostingPage>().BindingContext);
                Until(() => list.FilteredPosts.Any(p => p.Target.Title == title), "the new post is not on the list");
                var post = list.FilteredPosts.Single(p => p.Target.Title == title).Target;
                Assert.Equal("BrunoG", post.Author);
                Assert.Equal("Tre foto della vetrina.", post.Content.Trim());
                // Downloads the header and each gallery image and compares them byte for byte with
                // the device photo, so each upload must have kept the file unchanged.
                using (var http = new HttpClient())
                    foreach (var url in post.Gallery.Prepend(post.HeaderImage))
                        Assert.Equal(photo, http.GetByteArrayAsync(url).Result);
                Assert.Equal(2, post.Gallery.Count);
            }
            finally { CrossMedia.PhotoPath = null; Pick(null); }
        }

        /// <summary>The photos go up first; a failed upload posts nothing and gives the app's network message.</summary>
        [Fact]
        public void AddPost_APhotoThatFailsToUpload_PostsNothing()
        {
            // An empty photo, whose upload fails.
            DevicePhoto(0);
            try
            {
                var title = "Vuota " + Guid.NewGuid().ToString("N").Substring(0, 6);
                var add = AddPostPage(title, "Con una foto vuota.");
                Pick("Gallery");
                AppFixture.Tap(add.SelectGalleryPhoto);
                Until(() => add.Gallery.Count == 1, "no gallery photo");
                // The first entry shown after tapping send is the network alert.
                Assert.Equal(NetworkError, Shown(() => AppFixture.Tap(add.AddPost)));
                Until(() => !add.Loading, "the post did not end");
                // The add page stays current, with the user's input still on it.
                Assert.IsType<PostAddPage>(Phone.CurrentPage);
                // Asks the server directly that no post with this title was created.
                Assert.DoesNotContain(ServerManager.GetPostsListAsync().Result.Response, p => p.Title == title);
            }
            finally { CrossMedia.PhotoPath = null; Pick(null); }
        }

        [Fact]
        public void Reposting_AFilterSetWhileThePostsLoadAppliesWhenTheyArrive()
        {
            AppFixture.Tap(f.SignIn("brand", "brand-pass-3").OpenMenuCommand);
            var menu = (MainMenuViewModel)f.PageIs<MainMenu>().BindingContext;
            var arrived = new System.Threading.Tasks.TaskCompletionSource<bool>();
            using (AppFixture.Intercept(async (request, send) =>
            {
                // Holds back the reposting response until the filter is set, so FilterMine is
                // switched on before any posts exist.
                if (request.RequestUri.AbsolutePath.EndsWith("/reposting")) await arrived.Task;
                return await send();
            }))
            {
                AppFixture.Tap(menu.NavigateToReposting);
                var list = (RepostingPageViewModel)f.PageIs<RepostingPage>().BindingContext;
                list.FilterMine = true;
                // Releases the response, and the filter set earlier must now apply to the posts.
                arrived.SetResult(true);
                var mine = Loaded(list).FilteredPosts.ToList();
                Assert.Contains(mine, p => p.Target.Title == "Evento in showroom");
                // Each remaining post is by the signed-in brand user.
                Assert.All(mine, p => Assert.Equal("BrunoG", p.Target.Author));
            }
        }

        /// <summary>After the start a tap opens the post at once; an id that isn't a number is ignored.
        /// (Before the start App only keeps the id, and OnInitialized opens it in place of the main page.)</summary>
        [Fact]
        public void PushNotificationTap_OpensThePostItNames()
        {
            f.SignIn("retailer", "retailer-pass-2");
            // The id "x803" is not a number, so no post page opens within half a second.
            CrossFirebasePushNotification.Current.RaiseNotificationOpened(new Dictionary<string, object> { { "post_id", "x803" } });
            Assert.False(Phone.WaitFor(() => Phone.CurrentPage is PostDetailPage, 500));
            CrossFirebasePushNotification.Current.RaiseNotificationOpened(new Dictionary<string, object> { { "post_id", "803" } });
            // Here the id "803" is a number, so the post opens at once on top of the current page.
            var detail = (PostDetailPageViewModel)f.PageIs<PostDetailPage>().BindingContext;
            Until(() => detail.Comments != null && !detail.Loading, "the post did not load");
            Assert.Equal(("Evento in showroom", "BrunoG"), (detail.Post.Title, detail.Post.Author));
            Assert.Equal(new[] { "photo-4.png" }, detail.Gallery.Select(g => g.Target.Split('/').Last()));
            // Nothing is kept that a later start of the app in this process would open again.
            Assert.Equal(-1, typeof(FENNORIX.App).GetField("notificationPostId", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));

            // Its author (BrunoG) has showrooms and no shop.
            AppFixture.Tap(detail.OpenUserElement, detail.Post.AuthorId);
            var showroom = (ShowroomDetailPageViewModel)f.PageIs<ShowroomDetailPage>().BindingContext;
            Until(() => showroom.Element != null, "the author's showroom did not open");
            Assert.Equal("304", showroom.Element.Id);
        }

        [Fact]
        public void ImageWall_ListDetailOverlayAndShare()
        {
            // A student is a member, which is enough for the image wall.
            var wall = FromMenu<ImageWallPage, ImageWallPageViewModel>("student", "student-pass-6", m => m.NavigateToImageWall);
            Until(() => wall.AvailableWallImages != null && !wall.Loading, "the wall did not load");
            var item = wall.AvailableWallImages.Single(i => i.Target.Title == "Vetrina d'autunno");
            Assert.Equal("RitaC", item.Target.Author);
            AppFixture.Tap(item.Command, item.Target);

            var page = f.PageIs<WallImageDetailPage>();
            var detail = (WallImageDetailPageViewModel)page.BindingContext;
            var image = page.FindByName<View>("image");
            var overlay = page.FindByName<View>("overlay");
            // The single-tap recognizer is chosen, so a double-tap recognizer on the same view is
            // not triggered.
            var tap = (TapGestureRecognizer)image.GestureRecognizers.First(g => g is TapGestureRecognizer t && t.NumberOfTapsRequired == 1);
            Device.BeginInvokeOnMainThread(() => tap.SendTapped(image));
            // Each single tap toggles the overlay: the first hides it (opacity 0), the second
            // shows it again (opacity 1).
            Until(() => overlay.Opacity == 0, "the overlay did not hide");
            Device.BeginInvokeOnMainThread(() => tap.SendTapped(image));
            Until(() => overlay.Opacity == 1, "the overlay did not show");

            int before;
            // The count is taken under the list's lock, so only requests made by this tap are
            // read.
            lock (Share.Requests) before = Share.Requests.Count;
            AppFixture.Tap(detail.Share);
            Until(() => { lock (Share.Requests) return Share.Requests.Count > before; }, "nothing was shared");
            var shared = Assert.IsType<ShareTextRequest>(Share.Requests[before]);
            // The shared text carries the image URL as its Uri and the image title as its subject.
            Assert.Equal((item.Target.Image, item.Target.Title), (shared.Uri, shared.Subject));
        }

        [Fact]
        public void ImageWall_AddAPictureWithATitle_TheWallShowsIt()
        {
            var photo = DevicePhoto();
            try
            {
                var wall = FromMenu<ImageWallPage, ImageWallPageViewModel>("partner", "partner-pass-4", m => m.NavigateToImageWall);
                Until(() => wall.AvailableWallImages != null && !wall.Loading, "the wall did not load");
                AppFixture.Tap(wall.AddImage);
                var add = (WallImageAddPageViewModel)f.PageIs<WallImageAddPage>().BindingContext;
                AppFixture.Tap(add.PickImage);
                Until(() => add.HasImage, "no photo");
                var title = "Insegna " + Guid.NewGuid().ToString("N").Substring(0, 6);
                add.ImageTitle = title;
                AppFixture.Tap(add.AddImage);

                f.PageIs<ImageWallPage>();
                // The ?. with == true treats a list that is still null as not ready yet.
                Until(() => wall.AvailableWallImages?.Any(i => i.Target.Title == title) == true && !wall.Loading, "the wall does not show the picture");
                var image = wall.AvailableWallImages.Single(i => i.Target.Title == title).Target;
                Assert.Equal("PaolaR", image.Author);
                using (var http = new HttpClient())
                    Assert.Equal(photo, http.GetByteArrayAsync(image.Image).Result);
            }
            finally { CrossMedia.PhotoPath = null; }
        }

        EmployeesListPageViewModel Employees(string user, string pass)
        {
            // Waits until the employee rows exist and loading has ended.
            var list = FromMenu<EmployeesListPage, EmployeesListPageViewModel>(user, pass, m => m.NavigateToEmployeesList);
            Until(() => list.AvailableEmployees != null && !list.Loading, "the employees did not load");
            return list;
        }

        [Fact]
        public void Employees_FilterExpandCallMailAndShareVCard()
        {
            var list = Employees("retailer", "retailer-pass-2");
            // The rows come sorted by composite name.
            Assert.Equal(new[] { "Anna Fontana", "Luca Moretti" }, list.AvailableEmployees.Select(e => e.Target.CompositeName));
            AppFixture.Tap(list.OpenSearchCommand);
            list.FilterText = "moret";
            // Filtering removes no rows. Each row gets a Filtered flag: false for the first row
            // and true for the one that matches "moret".
            Assert.Equal(new[] { false, true }, list.AvailableEmployees.Select(e => e.Filtered));
            var luca = list.AvailableEmployees.Last();

            // The same select command both expands the row and folds it back.
            AppFixture.Tap(luca.SelectCommand, luca.Target);
            Until(() => luca.Selected, "the row did not expand");
            AppFixture.Tap(luca.SelectCommand, luca.Target);
            Until(() => !luca.Selected, "the row did not fold");

            AppFixture.Tap(luca.CallCommand, luca.Target);
            // The dialler receives a tel: URI with the number exactly as stored, spaces included.
            Until(() => { lock (PhoneDialer.Dialed) return PhoneDialer.Dialed.LastOrDefault() == "tel:+39 055 1000001"; }, "not dialled");
            AppFixture.Tap(luca.EmailCommand, luca.Target);
            // The mail is composed through a mailto: URI with a query part.
            Until(() => { lock (Email.Composed) return Email.Composed.LastOrDefault()?.StartsWith("mailto:luca@bottega.example?") == true; }, "no mail");
            int before;
            lock (Share.Requests) before = Share.Requests.Count;
            AppFixture.Tap(luca.ShareCommand, luca.Target);
            Until(() => { lock (Share.Requests) return Share.Requests.Count > before; }, "nothing was shared");
            // The contact card is shared as a file. It is read back from disk and must contain the
            // surname and phone number.
            var card = File.ReadAllText(Assert.IsType<ShareFileRequest>(Share.Requests[before]).File.FullPath);
            Assert.Contains("Moretti", card);
            Assert.Contains("+39 055 1000001", card);
        }

        [Fact]
        public void Employees_AddEditAndDelete_EachSeenOnTheList()
        {
            // The associate's list is separate from the retailer's, so the added row cannot change
            // the retailer test's fixed two rows.
            var list = Employees("associate", "associate-pass-5");
            AppFixture.Tap(list.AddEmployee);
            var edit = (EditEmployeePageViewModel)f.PageIs<EditEmployeePage>().BindingContext;
            var surname = "Neri" + Guid.NewGuid().ToString("N").Substring(0, 4);
            (edit.FirstName, edit.LastName, edit.Role, edit.Phone) = ("Sara", surname, "Cassa", "+39 011 2000000");
            // The shop is chosen from an action sheet by its name. The answer is cleared again
            // before saving.
            Pick("Piccoli Passi");
            AppFixture.Tap(edit.PickEntity);
            Until(() => edit.EntityName == "Piccoli Passi", "no shop was picked");
            Pick(null);
            AppFixture.Tap(edit.Save);

            f.PageIs<EmployeesListPage>();
            Until(() => list.AvailableEmployees.Any(e => e.Target.Surname == surname) && !list.Loading, "the new employee is not on the list");
            var sara = list.AvailableEmployees.Single(e => e.Target.Surname == surname);
            // The role is shown as the employee's Description, compared after trimming.
            Assert.Equal(("Cassa", "Piccoli Passi"), (sara.Target.Description.Trim(), sara.Target.EntityName));

            AppFixture.Tap(sara.DetailCommand, sara.Target);
            edit = (EditEmployeePageViewModel)f.PageIs<EditEmployeePage>().BindingContext;
            // Opening an existing row gives the same edit page in editing mode.
            Assert.True(edit.IsEditing);
            edit.Role = "Responsabile cassa";
            AppFixture.Tap(edit.Save);
            f.PageIs<EmployeesListPage>();
            Until(() => list.AvailableEmployees.Any(e => e.Target.Surname == surname && e.Target.Description.Trim() == "Responsabile cassa") && !list.Loading, "the edit is not on the list");

            sara = list.AvailableEmployees.Single(e => e.Target.Surname == surname);
            Phone.AlertAnswer = true;
            // Delete asks for confirmation first. AlertAnswer is true, so the deletion goes ahead,
            // and the first new entry must be that confirmation.
            Assert.Equal("alert: Delete: Do you want to delete this employee?", Shown(() => AppFixture.Tap(sara.DeleteCommand, sara.Target)));
            Until(() => !list.AvailableEmployees.Any(e => e.Target.Surname == surname) && !list.Loading, "the employee is still on the list");
            // Asks the server directly that the employee no longer exists.
            Assert.DoesNotContain(ServerManager.GetEmployeesAsync().Result.Response, e => e.Surname == surname);
        }

        /// <summary>The phone's back button from an add page leaves the list as it was; only a save reloads it.</summary>
        [Fact]
        public void Lists_AreNotReloadedWhenTheAddPageIsLeftWithoutSaving()
        {
            var posts = Loaded(FromMenu<RepostingPage, RepostingPageViewModel>("admin", "admin-pass-1", m => m.NavigateToReposting));
            // Keeps a reference to the list on screen. A reload would replace it, so a reference
            // comparison detects one.
            var shown = posts.AvailablePosts;
            AppFixture.Tap(posts.AddPost);
            f.PageIs<PostAddPage>();
            Back();
            f.PageIs<RepostingPage>();
            // Half a second with no loading and the same list counts as no reload.
            Assert.False(Phone.WaitFor(() => posts.Loading || posts.AvailablePosts != shown, 500));

            var employees = Employees("admin", "admin-pass-1");
            var rows = employees.AvailableEmployees;
            AppFixture.Tap(employees.AddEmployee);
            f.PageIs<EditEmployeePage>();
            Back();
            f.PageIs<EmployeesListPage>();
            Assert.False(Phone.WaitFor(() => employees.Loading || employees.AvailableEmployees != rows, 500));
        }

        /// <summary>A post or picture without a title, or an employee without a name, can't be sent: the
        /// button stays off (the app shows no message of its own for these), and nothing reaches the server.</summary>
        [Fact]
        public void EmptyTitleOrName_CannotBeSent()
        {
            // A title of only a space counts as empty.
            var post = AddPostPage(" ", "Testo senza titolo.");
            Assert.False(On(post.AddPost));
            ((ICommand)post.AddPost).Execute(null);
            Assert.False(Phone.WaitFor(() => !(Phone.CurrentPage is PostAddPage), 500));
            // Asks the server directly that no post with this content exists.
            Assert.DoesNotContain(ServerManager.GetPostsListAsync().Result.Response, p => p.Content.Contains("Testo senza titolo."));
            post.PostTitle = "Titolo";
            Assert.True(On(post.AddPost));

            var wall = FromMenu<ImageWallPage, ImageWallPageViewModel>("retailer", "retailer-pass-2", m => m.NavigateToImageWall);
            Until(() => wall.AvailableWallImages != null && !wall.Loading, "the wall did not load");
            var count = wall.AvailableWallImages.Count();
            AppFixture.Tap(wall.AddImage);
            var picture = (WallImageAddPageViewModel)f.PageIs<WallImageAddPage>().BindingContext;
            AppFixture.Tap(picture.PickImage);
            Until(() => picture.HasImage, "no photo");
            picture.ImageTitle = "  ";
            Assert.False(On(picture.AddImage));
            ((ICommand)picture.AddImage).Execute(null);
            Assert.False(Phone.WaitFor(() => !(Phone.CurrentPage is WallImageAddPage), 500));
            // The wall on the server still has the same number of pictures.
            Assert.Equal(count, ServerManager.GetImageWallAsync().Result.Response.Count);

            var employees = Employees("retailer", "retailer-pass-2");
            AppFixture.Tap(employees.AddEmployee);
            var edit = (EditEmployeePageViewModel)f.PageIs<EditEmployeePage>().BindingContext;
            (edit.LastName, edit.Role, edit.Email, edit.EntityId) = ("Bianchi", "Vendite", "b@bottega.example", "203");
            Assert.False(On(edit.Save));
            edit.FirstName = "Gino";
            // A first name alone is enough to turn Save on.
            Assert.True(On(edit.Save));
        }
    }
}
