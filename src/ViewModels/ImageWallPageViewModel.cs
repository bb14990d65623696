/*
 * Shows the image wall fetched from the server, and lets a permitted user add an image or open one
 * in a detail page. The list is cached on the instance and fetched again only when the navigation
 * parameters carry forceReload set to true. OnNavigatingTo clears the list and sets Loading before
 * the page appears, and OnNavigatedTo then fetches; a failed fetch shows an alert and goes back.
 */
using System;
using System.Collections.Generic;
using FENNORIX.Helpers;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.ServerComm;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using static System.String;
using FENNORIX.Localizations;

namespace FENNORIX.ViewModels
{
    public class ImageWallPageViewModel : ViewModelBase
    {
        private IEnumerable<Commandable<WallImage>> _availableWallImages;

        public IEnumerable<Commandable<WallImage>> AvailableWallImages
        {
            get => _availableWallImages;
            set => SetProperty(ref _availableWallImages, value);
        }
        
        public DelegateCommand AddImage { get; set; }

        /// <summary>
        /// Asked again on every read, so the answer follows the app's current permission state.
        /// </summary>
        public bool CanAddImage => App.Current.CanUserGoToPage("WallImageAddPage");

        public ImageWallPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            Title = AppResources.imageWall.ToUpper();
            // The add command is disabled while loading, and ObservesProperty re-queries that
            // condition each time Loading changes.
            AddImage = new DelegateCommand(AddImageAction, () => !Loading);
            AddImage.ObservesProperty(() => Loading);
        }

        private async void AddImageAction()
        {
            // Checks the permission again, since the command's own condition only looks at
            // Loading.
            if (!CanAddImage) return;
            await NonRepeatableNavigateAsync("WallImageAddPage");
        }

        private async void ItemSelectedAction(WallImage image)
        {
            // The detail page receives the whole WallImage under the key "image".
            var navigationParams = new NavigationParameters
            {
                { "image", image }
            };
            await NonRepeatableNavigateAsync("WallImageDetailPage", navigationParams);
        }
        
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // A null parameter set counts as no reload.
            bool forceReload = parameters?.GetValue<bool>("forceReload") ?? false;
            if (AvailableWallImages != null && !forceReload) return;
            Loading = true;
            // Clearing the list hides stale images during a reload and lets the null check in
            // OnNavigatedTo pass.
            AvailableWallImages = null;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            bool forceReload = parameters?.GetValue<bool>("forceReload") ?? false;
            if (AvailableWallImages != null && !forceReload) return;
            Loading = true;
            var serverResponse = await ServerManager.GetImageWallAsync();
            if (serverResponse.Status == ServerStatus.OK)
            {
                // Every returned image is kept in server order, with no filtering.
                AvailableWallImages = serverResponse.Response
                    .ConvertAll(i => new Commandable<WallImage>(i, ItemSelectedAction));
            }
            else
            {
                await DialogService.DisplayAlertAsync
                (
                    AppResources.error,
                    AppResources.genericNetworkError,
                    AppResources.popupDismiss
                );
                await NavigationService.GoBackAsync();
            }
            Loading = false;
        }
    }
}
