/*
 * Shows one wall image received through navigation and lets the user share it. OnNavigatingTo
 * stores the "image" parameter in Image, and Share reads that Image, so sharing depends on the
 * navigation having set it first.
 */
using FENNORIX.Model;
using Prism.Commands;
using System;
using Xamarin.Essentials;

namespace FENNORIX.ViewModels
{
    public class WallImageDetailPageViewModel : ViewModelBase
    {
        #region Variables
        private WallImage _image;
        #endregion
        #region Properties
        public WallImage Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }
        public DelegateCommand Share { get; set; }
        #endregion
        public WallImageDetailPageViewModel(Prism.Navigation.INavigationService navigationService, Prism.Services.IPageDialogService dialogService) : base(navigationService, dialogService)
        { 
            Title = FENNORIX.Localizations.AppResources.imageWall.ToUpper();
        
            Share = new DelegateCommand(ShareAction);
        }
        private async void ShareAction()
        {
            // The image's Image value is passed as a link string with the title as subject, so a
            // link is shared, not the picture's data.
            await Xamarin.Essentials.Share.RequestAsync(new ShareTextRequest
            {
                Uri = Image.Image,
                Subject = Image.Title
            });
        }
        public override void OnNavigatingTo(Prism.Navigation.INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            Image = parameters.GetValue<WallImage>("image");
        }
    }
}
