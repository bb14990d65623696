/*
 * Receives an image and optional title strings as navigation parameters and exposes them for
 * display; it loads nothing itself.
 */
using Prism.Navigation;
using Prism.Services;

namespace FENNORIX.ViewModels
{
    public class ImagePageViewModel : ViewModelBase
    {
        private string _image;

        public string Image
        {
            get => _image;
            set => SetProperty(ref _image, value);
        }

        public ImagePageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
            // Each key is optional and an absent key leaves the current value untouched.
            if (parameters.ContainsKey("Image"))
            {
                Image = parameters["Image"] as string;
            }
            if (parameters.ContainsKey("Title"))
            {
                // Title and TitlePath are shown upper-cased, while Image is stored as it was
                // passed.
                Title = (parameters["Title"] as string).ToUpper();
            }
            if (parameters.ContainsKey("TitlePath"))
            {
                TitlePath = (parameters["TitlePath"] as string).ToUpper();
            }
        }
    }
}
