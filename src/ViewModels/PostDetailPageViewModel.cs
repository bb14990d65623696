/*
 * Shows one post with its images and comments, and lets the user add a comment, open an image, or
 * open the shop or showroom returned for a user id. OnNavigatingTo takes a post passed in the
 * navigation parameters and builds the image list. OnNavigatedTo then loads the post by id if none
 * came in, and in either case fetches the comments. Loading is raised in OnNavigatingTo and
 * cleared at the end of OnNavigatedTo. After a successful comment post, the whole comment list is
 * fetched again rather than appended locally.
 */
using System;
using System.Collections.Generic;
using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.ServerComm;
using Plugin.GoogleAnalytics;
using Plugin.Media;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace FENNORIX.ViewModels
{
    public class PostDetailPageViewModel : ViewModelBase
    {
        private Post _post;
        public Post Post
        {
            get { return _post; }
            set { SetProperty(ref _post, value); }
        }

        private IEnumerable<Comment> _comments;
        public IEnumerable<Comment> Comments
        {
            get { return _comments; }
            set { SetProperty(ref _comments, value); }
        }

        private string _newCommentText;
        public string NewCommentText
        {
            get { return _newCommentText; }
            set { SetProperty(ref _newCommentText, value); }
        }
        public DelegateCommand AddComment { get; set; }


        private string _commentsTitle;
        public string CommentsTitle
        {
            get { return _commentsTitle; }
            set { SetProperty(ref _commentsTitle, value); }
        }

        /// <summary>
        /// Raises no notification of its own; AddComment re-reads it through ObservesProperty on
        /// NewCommentText.
        /// </summary>
        public bool CanAddComment
        {
            get { return !string.IsNullOrWhiteSpace(NewCommentText); }
        }

        public DelegateCommand<string> OpenUserElement { get; set; }
        public PostDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            AddComment = new DelegateCommand(AddCommentAction, () => CanAddComment);
            AddComment.ObservesProperty(() => NewCommentText);
            Title = AppResources.reposting.ToUpper();
            CommentsTitle = AppResources.comments;
            OpenUserElement = new DelegateCommand<string>(OpenUserElementAction);
            OpenImageCommand = new DelegateCommand<string>(OpenImageAction);
        }

        /// <summary>
        /// The runtime type of the returned element picks the page: a Shop or a Showroom, each
        /// preceded by a maps permission check whose result is not used. Any other type only clears
        /// Loading.
        /// </summary>
        private async void OpenUserElementAction(string userId)
        {
            Loading = true;
            var response = await ServerManager.GetElementOfUser(userId);
            // Loading is cleared inside this branch because the method returns before the shared
            // reset at the end.
            if (response.Status != ServerStatus.OK)
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                Loading = false;
                return;
            }
            var result = response.Response;
            if (result is Shop)
            {
                await CheckMapsPermissionsAsync();
                Shop shop = result as Shop;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("shop", shop);
                await NonRepeatableNavigateAsync("ShopDetailPage", parameters);
            } else if (result is Showroom)
            {
                await CheckMapsPermissionsAsync();
                Showroom showroom = result as Showroom;
                NavigationParameters parameters = new NavigationParameters();
                parameters.Add("showroom", showroom);
                await NonRepeatableNavigateAsync("ShowroomDetailPage", parameters);
            }
            Loading = false;
        }

        private async void AddCommentAction()
        {
            if (!CanAddComment)
                return;

            Loading = true;

            var response = await ServerManager.PostCommentAsync(NewCommentText, Post.Id);
            if (response.Status == ServerStatus.OK)
            {
                // Clearing the text also disables AddComment through the observed property until
                // new text is typed.
                NewCommentText = "";
                GoogleAnalytics.Current.Tracker.SendEvent("Reposting", "Reply Added");
                // The refreshed list is written to both Comments and Post.Comments, so the Post
                // object carries it too. If the refresh fails, the page alerts and goes back.
                var getResponse = await ServerManager.GetCommentsForPostAsync(Post.Id);
                if (getResponse.Status == ServerStatus.OK)
                {
                    Comments = Post.Comments = getResponse.Response;
                }
                else
                {
                    await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                    await NavigationService.GoBackAsync();
                }
            }
            else
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
            }

            Loading = false;
        }

        private List<Commandable<string>> _gallery;
        public List<Commandable<string>> Gallery
        {
            get { return _gallery; }
            set { SetProperty(ref _gallery, value); }
        }

        public DelegateCommand<string> OpenImageCommand { get; private set; }
        /// <summary>
        /// Opens ImagePage with the tapped gallery string under Image and a generic page title.
        /// </summary>
        public async void OpenImageAction(string image)
        {
            NavigationParameters p = new NavigationParameters();
            p.Add("Image", image);
            p.Add("Title", AppResources.genericPageTitle);
            await NonRepeatableNavigateAsync("ImagePage", p);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            Loading = true;
            // Without a post parameter, Post stays null and OnNavigatedTo falls back to loading by
            // id.
            if (!parameters.ContainsKey("post"))
                return;
            Post = parameters.GetValue<Post>("post");
            if (Post.Gallery != null && Post.Gallery.Count > 0)
            {
                // Each gallery string is wrapped with OpenImageAction as its callback. An empty or
                // missing gallery becomes an empty list, never null.
                Gallery = Post.Gallery.ConvertAll<Commandable<string>>(i => new Commandable<string>(i, OpenImageAction));
            } else
            {
                Gallery = new List<Commandable<string>>();
            }
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // Runs only when no post was passed in. A missing id, a null result or any exception
            // during the fetch ends in App.Current.Quit.
            if (Post == null)
            {
                try
                {
                    if (parameters.ContainsKey("id"))
                    {
                        Post = await ServerManager.GetPostsDetailAsync(parameters.GetValue<int>("id"));
                        Gallery = Post?.Gallery?.ConvertAll<Commandable<string>>(i => new Commandable<string>(i, OpenImageAction)) ?? new List<Commandable<string>>();
                    }
                    if (Post == null)
                        throw new Exception();
                }
                catch (Exception)
                {
                    App.Current.Quit();
                }
                // Keeps the comment fetch from running with a null Post after Quit has been
                // called.
                if (Post == null)
                    return;
            }
            var commentsResponse = await ServerManager.GetCommentsForPostAsync(Post.Id);
            if (commentsResponse.Status == ServerStatus.OK)
            {
                Comments = Post.Comments = commentsResponse.Response;
            }
            else
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
            }

            Loading = false;
        }
    }
}
