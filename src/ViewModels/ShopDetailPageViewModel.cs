/*
 * Shows one shop: it holds the Shop, works out which contact links can be used, builds a list of
 * tappable gallery images and connects a map whose info windows start navigation. The shop comes
 * from one of two places. OnNavigatingTo takes a Shop passed as the "shop" parameter. Otherwise
 * OnNavigatedTo fetches it from the server by "id". Both return early once Element is set, so
 * whichever source fills it first is kept.
 */
using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.ServerComm;
using FFImageLoading.Forms;
using Plugin.GoogleAnalytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace FENNORIX.ViewModels
{
	public class ShopDetailPageViewModel : ViewModelBase
	{
        private Shop _element;
        public Shop Element
        {
            get { return _element; }
            // The analytics event is sent on every non-null assignment, even if the same shop is
            // set again. The CanOpen notifications are raised on every assignment, so bound views
            // refresh with the new shop.
            set
            {
                if (value != null)
                {
                    GoogleAnalytics.Current.Tracker.SendEvent("Shops", "View Shop Detail", value.Name);
                }
                SetProperty(ref _element, value);
                RaisePropertyChanged(nameof(CanOpenInstagram));
                RaisePropertyChanged(nameof(CanOpenFacebook));
                RaisePropertyChanged(nameof(CanOpenWeb));
                RaisePropertyChanged(nameof(CanOpenPhone));
                RaisePropertyChanged(nameof(CanOpenEmail));
            }
        }

        /// <summary>
        /// Built from the shop's image strings, each paired with OpenImageAction. It is an empty
        /// list, not null, when there are no images.
        /// </summary>
        private List<Commandable<string>> _gallery;
        public List<Commandable<string>> Gallery
        {
            get { return _gallery; }
            set { SetProperty(ref _gallery, value); }
        }


        private Xamarin.Forms.GoogleMaps.Map _map;

        public DelegateCommand OpenInstagram { get; set; }
        public DelegateCommand OpenFacebook { get; set; }
        public DelegateCommand OpenWeb { get; set; }
        public DelegateCommand OpenPhone { get; set; }
        public DelegateCommand OpenEmail { get; set; }
        public DelegateCommand<string> OpenUrl { get; set; }

        public DelegateCommand<string> OpenImageCommand { get; private set; }

        /// <summary>
        /// URLs must pass IsValidUri, while phone and e-mail only need to be non-blank. Each flag
        /// is false while Element is null.
        /// </summary>
        public bool CanOpenInstagram => Element?.InstagramUrl?.IsValidUri() == true;
        public bool CanOpenFacebook => Element?.FacebookUrl?.IsValidUri() == true;
        public bool CanOpenWeb => Element?.WebUrl?.IsValidUri() == true;
        public bool CanOpenPhone => Element?.Phone != null && !string.IsNullOrWhiteSpace(Element.Phone);
        public bool CanOpenEmail => Element?.Email != null && !string.IsNullOrWhiteSpace(Element.Email);
        public Xamarin.Forms.GoogleMaps.Map MapControl { 
            get { return _map; }
            // The old map is unsubscribed before it is replaced, so it no longer calls into this
            // view model and the handler is never attached twice to the same map.
            set
            {
                if (_map != null)
                {
                    _map.InfoWindowClicked -= MapInfoWindowClicked;
                }

                _map = value;
                if (value != null)
                {
                    _map.UiSettings.MyLocationButtonEnabled = true;
                    _map.InfoWindowClicked += MapInfoWindowClicked;
                }
            }
        }

        /// <summary>
        /// This is an async void event handler, so the event does not wait for it. It navigates to
        /// the clicked pin's position and passes the pin's label.
        /// </summary>
        private async void MapInfoWindowClicked(object sender, InfoWindowClickedEventArgs e)
        {
            // Go to place
            await e.Pin.Position.NavigateToAsync(e.Pin.Label);
        }

        public ShopDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
        {
            // These commands have no can-execute check and are always enabled, so each action
            // method repeats its CanOpen test and returns without doing anything when the test
            // fails.
            OpenInstagram = new DelegateCommand(OpenInstagramAction);
            OpenFacebook = new DelegateCommand(OpenFacebookAction);
            OpenWeb = new DelegateCommand(OpenWebAction);
            OpenPhone = new DelegateCommand(OpenPhoneAction);
            OpenEmail = new DelegateCommand(OpenEmailAction);
            // Unlike the other link commands, the string is passed to the launcher without any
            // validity check.
            OpenUrl = new DelegateCommand<string>(async (s) => await Launcher.OpenAsync(s));
            OpenImageCommand = new DelegateCommand<string>(OpenImageAction);
        }

        public void OpenInstagramAction()
        {
            if (!CanOpenInstagram)
                return;

            Device.OpenUri(new Uri(Element.InstagramUrl));
        }

        public void OpenFacebookAction()
        {
            if (!CanOpenFacebook)
                return;
            Device.OpenUri(new Uri(Element.FacebookUrl));
        }

        public void OpenWebAction()
        {
            if (!CanOpenWeb)
                return;
            Device.OpenUri(new Uri(Element.WebUrl));
        }

        public void OpenPhoneAction()
        {
            if (!CanOpenPhone)
                return;
            PhoneDialer.Open(Element.Phone);
        }

        public async void OpenEmailAction()
        {
            if (!CanOpenEmail)
                return;
            // Opens a message with empty subject and body, addressed to the shop.
            // A phone with no e-mail account can't compose; the tap then does nothing.
            try { await Email.ComposeAsync("", "", Element.Email); }
            catch (FeatureNotSupportedException) { }
        }

        /// <summary>
        /// Reads Element.Name, so Element must be set; gallery entries only exist after that. The
        /// breadcrumb is the current title plus a separator: a Title of "Bakery" gives "Bakery / ".
        /// </summary>
        public async void OpenImageAction(string image)
        {
            NavigationParameters parameters = new NavigationParameters();
            parameters.Add("Image", image);
            parameters.Add("TitlePath", $"{Title} / ");
            parameters.Add("Title", Element.Name);
            await NonRepeatableNavigateAsync("ImagePage", parameters);
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // Keeps the loaded shop when this page is shown again, for example after returning
            // from the image page.
            if (Element != null)
                return; // Already loaded

            Shop shop = null;
            // With no "shop" parameter the page shows as loading, and OnNavigatedTo then fetches
            // the shop by id.
            if (!parameters.TryGetValue<Shop>("shop", out shop))
                Loading = true;
            else
            {
                Element = shop;
                // Update gallery
                if (Element.Gallery != null && Element.Gallery.Count > 0)
                {
                    // Each image string in the shop's gallery becomes one entry. This path has no
                    // thumbnail fallback, unlike the server path below.
                    Gallery = Element.Gallery.ConvertAll((i) => new Commandable<string>(i, OpenImageAction));
                }
                else
                {
                    // No gallery found
                    Gallery = new List<Commandable<string>>();
                }

                // The map is only touched if one is already attached; otherwise nothing is done
                // here.
                if (MapControl != null)
                {
                    MapControl.Recenter(null);
                }
            }
        }

        public async override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Skips the fetch when OnNavigatingTo already set Element from a passed shop.
            if (Element != null)
                return;

            string title;
            // The header is set from the passed title before the fetch, so it shows while the page
            // is loading.
            if (parameters.TryGetValue("title", out title))
            {
                TitlePath = AppResources.shop.ToUpper() + " / ";
                Title = title;
            }

            Loading = true;
            ServerResponse<Shop> response = await ServerManager.GetShopDetailAsync(parameters.GetValue<string>("id"));
            if (response.Status == ServerStatus.OK)
            {
                Element = response.Response;
                // Update gallery
                if (Element.Gallery != null && Element.Gallery.Count > 0)
                {
                    Gallery = Element.Gallery.ConvertAll((i) => new Commandable<string>(i, OpenImageAction));
                }
                else if (!string.IsNullOrWhiteSpace(Element.Thumbnail))
                {
                    Gallery = new List<Commandable<string>>(new Commandable<string>[1]{
                        new Commandable<string>(Element.Thumbnail, OpenImageAction)
                    });
                }
                else
                {
                    // Neither gallery nor thumbnail
                    Gallery = new List<Commandable<string>>();
                }

                if (MapControl != null)
                {
                    MapControl.Recenter(null);
                }
            }
            else
            {
                // On any status other than OK the user sees a network error and is sent back.
                // Loading is cleared below on both the success and the error path.
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
            }
            Loading = false;
        } 
    }
}
