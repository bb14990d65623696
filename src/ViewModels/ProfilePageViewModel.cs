/*
 * Shows the signed-in user's name and avatar URL and offers a logout that asks for confirmation
 * first. Both values are read from ServerManager.CurrentUser only in the constructor, so they are
 * not refreshed later within this class.
 */
using System;
using FENNORIX.Localizations;
using FENNORIX.ServerComm;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace FENNORIX.ViewModels
{
    public class ProfilePageViewModel : ViewModelBase
    {
        private string _name;
        private string _thumbnail;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public DelegateCommand Logout { get; set; }

        public string Thumbnail
        {
            get => _thumbnail;
            set => SetProperty(ref _thumbnail, value);
        }

        public ProfilePageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            Title = AppResources.profile.ToUpper();
            Logout = new DelegateCommand(LogoutAction);
            // Assumes a user is already signed in when this view model is built.
            Name = ServerManager.CurrentUser.Name;
            Thumbnail = ServerManager.CurrentUser.AvatarImageUrl;
        }

        /// <summary>
        /// This method is async void so it fits the Action signature that DelegateCommand expects.
        /// </summary>
        private async void LogoutAction()
        {
            var confirm = await DialogService.DisplayAlertAsync(AppResources.logout, AppResources.logoutConfirmMessage, AppResources.popupConfirm, AppResources.popupDismiss);
            // Choosing the dismiss button returns false, which leaves the session untouched.
            if (confirm)
            {
                ServerManager.Logout();
            }
        }
    }
}
