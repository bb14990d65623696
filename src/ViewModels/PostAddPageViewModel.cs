/*
 * Backs a page for composing a new post: a title, body text, an optional header photo and any
 * number of gallery photos, each taken with the camera or picked from the device. The header and
 * gallery commands first show an action sheet, then check photo permission, initialize the media
 * plugin and store the resulting MediaFile. AddPost stays disabled until both text fields hold
 * non-whitespace text. It then wraps each photo's stream as an ImageUpload and sends everything in
 * one server call. Photo files are deleted from disk when a gallery entry is removed and in
 * Destroy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using FENNORIX.Localizations;
using FENNORIX.ServerComm;
using FENNORIX.Misc;
using FENNORIX.ServerComm.Data;
using Plugin.GoogleAnalytics;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FENNORIX.ViewModels
{
    public class PostAddPageViewModel : ViewModelBase
    {
        private string _postTitle;
        public string PostTitle
        {
            get { return _postTitle; }
            set { SetProperty(ref _postTitle, value); }
        }

        private string _postContent;
        public string PostContent
        {
            get { return _postContent; }
            set { SetProperty(ref _postContent, value); }
        }

        /// <summary>
        /// True only when both title and content contain a non-whitespace character, so empty, null
        /// or all-space text keeps posting disabled.
        /// </summary>
        private bool CanAddPost { get { return !string.IsNullOrWhiteSpace(PostTitle) && !string.IsNullOrWhiteSpace(PostContent); } }
        public DelegateCommand AddPost { get; set; }

        public PostAddPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            Title = AppResources.addPost.ToUpper();

            AddPost = new DelegateCommand(AddPostAction, () => CanAddPost);
            // Prism re-queries CanExecute whenever these properties raise PropertyChanged. Without
            // these calls, changes to CanAddPost would not refresh the command's enabled state.
            AddPost.ObservesProperty(() => PostTitle);
            AddPost.ObservesProperty(() => PostContent);

            // The header command opens the camera/gallery action sheet rather than a picker
            // directly.
            PickHeader = new DelegateCommand(SelectHeaderPhotoAction);
            RemoveHeader = new DelegateCommand(RemoveHeaderImageAction);

            SelectGalleryPhoto = new DelegateCommand(SelectGalleryPhotoAction);
            // Starts empty rather than null, so the gallery add actions can call Add without a
            // check.
            Gallery = new ObservableCollection<Commandable<MediaFile>>();
        }

        /// <summary>
        /// Re-checks CanAddPost as a guard before the network call, then shows the loading state
        /// until the server answers.
        /// </summary>
        private async void AddPostAction()
        {
            if (!CanAddPost)
                return;
            Loading = true;

            // Header stays null when no photo was chosen, and gallery stays null for an empty
            // collection, so the server call receives null instead of empty uploads.
            ImageUpload header = null;
            if (CurrentHeaderFile != null)
            {
                // The upload name is built from the local time in yyyyMMdd_HHmmss form, not from
                // the file's name on disk.
                header = new ImageUpload(CurrentHeaderFile.GetStream(), "header_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".jpg");
            }
            List<ImageUpload> gallery = null;
            if (Gallery != null && Gallery.Count > 0)
            {
                // Each gallery image gets a fresh GUID name at upload time, independent of the
                // name it was saved under when taken.
                gallery = Gallery.Select(g => new ImageUpload(g.Target.GetStream(), "gallery_" + Guid.NewGuid().ToString() + ".jpg")).ToList();
            }
            var response = await ServerManager.PostPostAsync(PostTitle, PostContent, header, gallery);
            // On success the page is popped with forceReload set to true for the page it returns
            // to. On any other status only an alert is shown, and the form keeps its contents for
            // another try.
            if (response.Status == ServerStatus.OK)
            {
                GoogleAnalytics.Current.Tracker.SendEvent("Reposting", "Post Added");
                NavigationParameters p = new NavigationParameters();
                p.Add("forceReload", true);
                await NavigationService.GoBackAsync(p);
            }
            else
            {
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
            }

            Loading = false;
        }

        /// <summary>
        /// Deletes each gallery file and the header file from disk and disposes them. The catch is
        /// per item, so one failing file does not stop cleanup of the rest.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            //clean all temp files
            if (Gallery != null)
                foreach (var item in Gallery)
                {
                    try
                    {
                        if (System.IO.File.Exists(item.Target.Path))
                            System.IO.File.Delete(item.Target.Path);
                        item.Target.Dispose();
                    }
                    catch (Exception)
                    {
                        //error cleanning temp folder file
                    }
                    
                }
            if (CurrentHeaderFile != null)
                try
                {
                    if (System.IO.File.Exists(CurrentHeaderFile.Path))
                        System.IO.File.Delete(CurrentHeaderFile.Path);
                    CurrentHeaderFile.Dispose();
                }
                catch (Exception)
                {
                    //error cleanning temp folder file
                }
        }

        #region Header Photo handling

        public DelegateCommand PickHeader { get; set; }
        public DelegateCommand RemoveHeader { get; set; }

        private ImageSource _newHeaderImage;
        public ImageSource NewHeaderImage
        {
            get { return _newHeaderImage; }
            set { SetProperty(ref _newHeaderImage, value); }
        }

        private MediaFile _currentHeaderFile;
        /// <summary>
        /// Private, so the view binds to NewHeaderImage and HasHeaderImage instead, and this setter
        /// keeps both in step with the field.
        /// </summary>
        MediaFile CurrentHeaderFile
        {
            get { return _currentHeaderFile; }
            set
            {
                // Assigning the same MediaFile again is ignored, so the preview source is not
                // rebuilt.
                if (_currentHeaderFile == value)
                    return;
                _currentHeaderFile = value;
                HasHeaderImage = (CurrentHeaderFile != null);
                // The preview uses a stream factory that calls GetStream each time Forms requests
                // the image, rather than one stream read once.
                if (_currentHeaderFile == null)
                    NewHeaderImage = null;
                else
                    NewHeaderImage = ImageSource.FromStream(() => _currentHeaderFile.GetStream());
            }
        }

        private bool _hasHeaderImage;
        public bool HasHeaderImage
        {
            get { return _hasHeaderImage; }
            set { SetProperty(ref _hasHeaderImage, value); }
        }

        /// <summary>
        /// Only drops the reference; the setter then clears HasHeaderImage and NewHeaderImage.
        /// </summary>
        private void RemoveHeaderImageAction()
        {
            CurrentHeaderFile = null;
        }

        /// <summary>
        /// Returns without a message when permission is denied or picking is unsupported.
        /// Initialize is awaited before the capability flags are read.
        /// </summary>
        private async void PickHeaderImageAction()
        {
            bool permissionSuccess = await CheckPhotoPermissionsAsync();
            if (!permissionSuccess)
                return;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
                return;
            MediaFile selectedPhoto = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                ModalPresentationStyle = MediaPickerModalPresentationStyle.FullScreen
            });

            // PickPhotoAsync returns null when the picker is cancelled; the header chosen before
            // then stays.
            if (selectedPhoto != null)
                CurrentHeaderFile = selectedPhoto;
        }

        private async void TakeHeaderPhotoAction()
        {
            bool permissionSuccess = await CheckPhotoPermissionsAsync();
            if (!permissionSuccess)
                return;

            await CrossMedia.Current.Initialize();

            // Both a camera and take-photo support are required; if either is missing, the action
            // ends silently.
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                return;

            // Rear-camera shot scaled so its longer side is at most 1920 pixels, JPEG quality 80,
            // without metadata and not saved to the album. A cancelled capture yields null and
            // keeps the current header.
            MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                DefaultCamera = CameraDevice.Rear,
                Name = "header.jpg",
                Directory = "Post",
                MaxWidthHeight = 1920,
                PhotoSize = PhotoSize.MaxWidthHeight,
                CompressionQuality = 80,
                SaveMetaData = false,
                SaveToAlbum = false
            });

            if (file != null)
                CurrentHeaderFile = file;
        }

        /// <summary>
        /// The sheet offers camera, gallery and a cancel button whose action does nothing. The
        /// chosen button's handler runs the full permission and capture flow.
        /// </summary>
        private async void SelectHeaderPhotoAction()
        {
            await DialogService.DisplayActionSheetAsync(AppResources.pupupSelectMedia, ActionSheetButton.CreateButton(AppResources.pupupSelectMediaFromCamera, TakeHeaderPhotoAction), ActionSheetButton.CreateButton(AppResources.pupupSelectMediaFromGallery, PickHeaderImageAction), ActionSheetButton.CreateCancelButton(AppResources.popupCancel, () => { return; }));
        }

        #endregion

        #region Gallery Photo handling

        public DelegateCommand SelectGalleryPhoto { get; set; }

        private ObservableCollection<Commandable<MediaFile>> _gallery;
        /// <summary>
        /// Each entry pairs a MediaFile with DeletePhotoFromGallery as its callback.
        /// </summary>
        public ObservableCollection<Commandable<MediaFile>> Gallery
        {
            get { return _gallery; }
            set { SetProperty(ref _gallery, value); }
        }

        private async void SelectGalleryPhotoAction()
        {
            await DialogService.DisplayActionSheetAsync(AppResources.pupupSelectMedia, ActionSheetButton.CreateButton(AppResources.pupupSelectMediaFromCamera, TakeGalleryPhotoAction), ActionSheetButton.CreateButton(AppResources.pupupSelectMediaFromGallery, PickGalleryImageAction), ActionSheetButton.CreateCancelButton(AppResources.popupCancel, () => { return; }));
        }

        private async void PickGalleryImageAction()
        {
            bool permissionSuccess = await CheckPhotoPermissionsAsync();
            if (!permissionSuccess)
                return;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
                return;
            MediaFile selectedPhoto = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                ModalPresentationStyle = MediaPickerModalPresentationStyle.FullScreen
            });

            // A cancelled pick returns null and adds nothing.
            if (selectedPhoto != null)
            {
                Gallery.Add(new Commandable<MediaFile>(selectedPhoto, DeletePhotoFromGallery));
            }
        }

        private async void TakeGalleryPhotoAction()
        {
            bool permissionSuccess = await CheckPhotoPermissionsAsync();
            if (!permissionSuccess)
                return;

            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                return;

            // Unlike the header, each gallery capture gets a GUID file name, so successive photos
            // in the Post directory have distinct names.
            MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                DefaultCamera = CameraDevice.Rear,
                Name = "gallery_" + Guid.NewGuid().ToString() + ".jpg",
                Directory = "Post",
                MaxWidthHeight = 1920,
                PhotoSize = PhotoSize.MaxWidthHeight,
                CompressionQuality = 80,
                SaveMetaData = false,
                SaveToAlbum = false
            });

            if (file != null)
            {
                Gallery.Add(new Commandable<MediaFile>(file, DeletePhotoFromGallery));
            }
        }

        /// <summary>
        /// Finds the entry by reference to the MediaFile and does nothing if it is already gone.
        /// The entry leaves the collection before its file is deleted and disposed.
        /// </summary>
        private void DeletePhotoFromGallery(MediaFile photo)
        {
            var entry = Gallery.Where(cm => cm.Target == photo).FirstOrDefault();
            if (entry == null)
                return;
            Gallery.Remove(entry);
            if (System.IO.File.Exists(photo.Path))
                System.IO.File.Delete(photo.Path);
            photo.Dispose();
        }

        #endregion
    }
}
