/*
 * Loads the post list from the server on the first visit or when a "forceReload" parameter is
 * true. Each post is wrapped so that selecting it opens its detail page. FilteredPosts is rebuilt
 * from AvailablePosts whenever the search text, the "mine only" toggle or the loaded list changes.
 * Adding a post is blocked while loading and needs the app's page permission.
 */
using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.ServerComm;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using FENNORIX.Views;

namespace FENNORIX.ViewModels
{
    public class RepostingPageViewModel : ViewModelBase
    {
        private IEnumerable<Commandable<Post>> _availablePosts;
        private IEnumerable<Commandable<Post>> _filteredPosts;
        private bool _showFilter;
        private string _filterText;
        private bool _filterMine;

        public IEnumerable<Commandable<Post>> AvailablePosts
        {
            get => _availablePosts;
            set => SetProperty(ref _availablePosts, value);
        }

        public IEnumerable<Commandable<Post>> FilteredPosts
        {
            get => _filteredPosts;
            set => SetProperty(ref _filteredPosts, value);
        }

        public bool ShowFilter
        {
            get => _showFilter;
            // Clearing the text after each toggle reruns the filter, so hiding the search box
            // brings back the unfiltered list unless FilterMine is set.
            set { SetProperty(ref _showFilter, value); FilterText = ""; }
        }

        public string FilterText
        {
            get => _filterText;
            set { SetProperty(ref _filterText, value); FilterAction();}
        }

        public bool FilterMine
        {
            get => _filterMine;
            set { SetProperty(ref _filterMine, value); FilterAction(); }
        }

        private void FilterAction()
        {
            // Always start from the full list so each run does not narrow an earlier result. Before
            // the posts load there is no list, and FilteredPosts stays null.
            IEnumerable<Commandable<Post>> posts = AvailablePosts;
            if (!string.IsNullOrWhiteSpace(FilterText))
            {
                // Both sides pass through MakeComparable, and the search keeps posts whose author
                // or title contains the text. Text that is empty or only whitespace skips this
                // step.
                posts = posts?.Where(e => e.Target.Author.MakeComparable().Contains(FilterText.MakeComparable())
                                             || e.Target.Title.MakeComparable().Contains(FilterText.MakeComparable()));
            }
            // This narrows whatever the text step left, so both conditions must hold.
            if (FilterMine)
            {
                posts = posts?.Where(e => e.Target.Author.MakeComparable() == ServerManager.CurrentUser.Nickname.MakeComparable());
            }
            // Where is deferred, so the query runs each time the view enumerates it and reads
            // CurrentUser at that point.
            FilteredPosts = posts;
        }

        public DelegateCommand AddPost { get; set; }
        public DelegateCommand OpenSearchCommand { get; set; }

        public bool CanAddPost => App.Current.CanUserGoToPage(nameof(PostAddPage));

        public RepostingPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(
            navigationService, dialogService)
        {
            Title = AppResources.reposting.ToUpper();
            // ObservesProperty raises CanExecuteChanged when Loading changes, which disables the
            // button while the list loads.
            AddPost = new DelegateCommand(AddPostAction, () => !Loading).ObservesProperty(() => Loading);
            OpenSearchCommand = new DelegateCommand(() => ShowFilter = !ShowFilter);
        }

        private async void AddPostAction()
        {
            // Permission is checked only when the command runs, so the button stays enabled and a
            // tap simply does nothing.
            if(!CanAddPost) return;
            await NonRepeatableNavigateAsync(nameof(PostAddPage));
        }

        private async void ItemSelectedAction(Post post)
        {
            NavigationParameters navParameters = new NavigationParameters();
            navParameters.Add("post", post);
            await NonRepeatableNavigateAsync(nameof(PostDetailPage), navParameters);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // Sets the busy state before the page appears, using the same skip rule as
            // OnNavigatedTo.
            var forceReload = (parameters != null && parameters.GetValue<bool>("forceReload"));

            if(AvailablePosts != null && !forceReload) return;
            Loading = true;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            // If the key is missing, forceReload is false, and a list that is already loaded is
            // reused.
            var forceReload = parameters?.GetValue<bool>("forceReload") ?? false;

            if(AvailablePosts != null && !forceReload) return;
            Loading = true;

            var serverResponse = await ServerManager.GetPostsListAsync();
            if (serverResponse.Status == ServerStatus.OK)
            {
                // Each wrapper passes ItemSelectedAction, so selecting an item opens the detail
                // page for that post.
                AvailablePosts = serverResponse.Response.ConvertAll(p => new Commandable<Post>(p, ItemSelectedAction));
                FilterAction();
            }
            else
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError,
                    AppResources.popupDismiss);
                // AvailablePosts is left unchanged on failure, so after a failed first load it
                // stays null and the next visit tries again.
                await NavigationService.GoBackAsync();
            }

            // This runs on both branches, so the busy state is cleared even after the error dialog
            // and the back navigation.
            Loading = false;
        }
    }
}
