/*
 * A view model that lets the user take or pick a photo, give it a title and post it to the image
 * wall. TakePhoto and PickImage each pass a permission check, initialise the media plugin and
 * store the result in CurrentFile, whose setter keeps HasImage and the NewImage preview in step
 * with it, while RemoveImage clears it. AddImage is enabled only while CanSend holds and rechecks
 * it whenever HasImage or ImageTitle change. After a successful upload it goes back with a
 * forceReload parameter; otherwise it shows a network error alert.
 */
using FENNORIX.Model;
using FENNORIX.ServerComm;
using Newtonsoft.Json;
using Plugin.GoogleAnalytics;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FENNORIX.ViewModels
{
    public class WallImageAddPageViewModel : ViewModelBase
    {
        #region Variables
        private ImageSource _newImage = null;
        private string _imageTitle = string.Empty;
        private MediaFile _currentFile = null;
        private bool _hasImage;
        #endregion
        #region Properties
        public ImageSource NewImage
        {
            get => _newImage;
            set => SetProperty(ref _newImage, value);
        }

        public string ImageTitle
        {
            get => _imageTitle;
            set => SetProperty(ref _imageTitle, value);
        }

        public Prism.Commands.DelegateCommand AddImage { get; set; }
        public Prism.Commands.DelegateCommand TakePhoto { get; set; }
        public Prism.Commands.DelegateCommand PickImage { get; set; }
        public Prism.Commands.DelegateCommand RemoveImage { get; set; }
        /// <summary>
        /// The single point that keeps HasImage and NewImage consistent with the chosen file;
        /// assigning the same file again does nothing, and assigning null clears the preview.
        /// </summary>
        private MediaFile CurrentFile
        {
            get
            {
                return _currentFile;
            }
            set
            {
                if (_currentFile == value)
                    return;

                _currentFile = value;

                HasImage = CurrentFile != null;

                if (_currentFile == null)
                {
                    NewImage = null;
                    return;
                }
                // The stream factory opens the file's stream whenever the image source loads,
                // rather than holding one open stream.
                NewImage = ImageSource.FromStream(() => _currentFile.GetStream());
                
            }
        }
        public bool HasImage
        {
            get => _hasImage;
            set => SetProperty(ref _hasImage, value);
        }
        /// <summary>
        /// CanSend raises no change notification of its own; for example, with an image chosen but
        /// a title of only spaces it is false.
        /// </summary>
        public bool CanSend
        { get => HasImage && !string.IsNullOrWhiteSpace(ImageTitle); }
        #endregion
        public WallImageAddPageViewModel(Prism.Navigation.INavigationService navigationService, Prism.Services.IPageDialogService dialogService) : base(navigationService, dialogService)
        { 
            Title = FENNORIX.Localizations.AppResources.imageWallAdd.ToUpper();

            AddImage = new Prism.Commands.DelegateCommand(AddImageAction, () => CanSend);
            // These two observations make the command re-query CanSend, since it would otherwise
            // not refresh when the image or title changes.
            AddImage.ObservesProperty(() => HasImage);
            AddImage.ObservesProperty(() => ImageTitle);

            TakePhoto = new Prism.Commands.DelegateCommand(TakePhotoAction);
            PickImage = new Prism.Commands.DelegateCommand(PickImageAction);
            RemoveImage = new Prism.Commands.DelegateCommand(RemoveImageAction);
        }

        private void RemoveImageAction()
        {
            CurrentFile = null;
        }

        private async void PickImageAction()
        {
            if (!await CheckPhotoPermissionsAsync())
                return;

            await CrossMedia.Current.Initialize();

            // If picking is unsupported, the method returns silently and leaves CurrentFile as it
            // was.
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                return;
            }

            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                ModalPresentationStyle = MediaPickerModalPresentationStyle.FullScreen
            });

            // A null result is assigned as well, which clears any image chosen earlier.
            CurrentFile = file;
        }

        private async void TakePhotoAction()
        {
            if (!await CheckPhotoPermissionsAsync())
                return;

            await CrossMedia.Current.Initialize();
            

            // Both the camera and photo capture must be available, or the method returns without
            // changing anything.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                return;
            }
            
            // The photo is scaled so its longer side is at most 1920 pixels and saved as JPEG at
            // quality 80.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                DefaultCamera = CameraDevice.Rear,
                Name = "newImage.jpg",
                Directory = "ImageWall",
                MaxWidthHeight = 1920,
                PhotoSize = PhotoSize.MaxWidthHeight,
                CompressionQuality = 80,
            });
            CurrentFile = file;
        }

        private async void AddImageAction()
        {
            // Rechecks CanSend so that a call without an image or title never reaches
            // CurrentFile.GetStream below.
            if (!CanSend)
                return;

            Loading = true;

            // The upload name is the local time in yyyyMMdd_HHmmss form plus .jpg, so uploads made
            // in different seconds get different names.
            var response = await ServerManager.PostImageToWallAsync(ImageTitle, "", CurrentFile.GetStream(), DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg");

            if (response.Status == ServerStatus.OK)
            {
                GoogleAnalytics.Current.Tracker.SendEvent("ImageWall", "Image Added");
                var param = new Prism.Navigation.NavigationParameters();
                // The flag is handed to the page being returned to.
                param.Add("forceReload", true);
                await NavigationService.GoBackAsync(param);
            }
            else
            {
                await DialogService.DisplayAlertAsync(Localizations.AppResources.error, Localizations.AppResources.genericNetworkError, Localizations.AppResources.popupDismiss);
            }

            // Reached after either the navigation or the alert completes.
            Loading = false;
        }

    }
}
