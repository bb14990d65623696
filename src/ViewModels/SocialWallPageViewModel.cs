/*
 * Shows social wall posts fetched from the server, loading them only on this view model's first
 * visit. OnNavigatedTo sets Loading, awaits the fetch, and wraps each post in a Commandable bound
 * to ItemSelectedAction. If the fetch fails, it shows an error alert and goes back. Selecting a
 * post opens its link in the device browser.
 */
using System;
using System.Collections.Generic;
using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.ServerComm;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace FENNORIX.ViewModels
{
    public class SocialWallPageViewModel : ViewModelBase
    {
        private IEnumerable<Commandable<SocialWallPost>> _availableSocialWallPosts;
        public IEnumerable<Commandable<SocialWallPost>> AvailableSocialWallPosts {
            get => _availableSocialWallPosts;
            set => SetProperty(ref _availableSocialWallPosts, value);
        }

        public SocialWallPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {
            Title = AppResources.socialWall.ToUpper();
        }

        /// <summary>
        /// Returns without action when IsValidUri rejects the link, so the Uri constructor only
        /// receives strings that passed that check.
        /// </summary>
        private void ItemSelectedAction(SocialWallPost post)
        {
            if (!post.Link.IsValidUri())
                return;

            Device.OpenUri(new Uri(post.Link));
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // A non-null list means posts were already loaded, so returning here keeps Loading off
            // when the user comes back to this page.
            if (AvailableSocialWallPosts != null)
                return;

            Loading = true;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (AvailableSocialWallPosts != null)
                return;

            Loading = true;

            var res = await ServerManager.GetSocialWallAsync();
            if (res.Status == ServerStatus.OK)
            {
                AvailableSocialWallPosts = res.Response.ConvertAll(i => new Commandable<SocialWallPost>(i, ItemSelectedAction));
            }
            else
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
            }

            // Reached after either branch, so Loading is cleared even after the failure path has
            // already navigated back.
            Loading = false;
        }
    }
}
