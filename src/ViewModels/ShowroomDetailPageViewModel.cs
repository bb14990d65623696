/*
 * Shows one showroom with its gallery, contact actions and a map whose info window starts
 * navigation. The showroom arrives either whole, as the "showroom" parameter read in
 * OnNavigatingTo, or by "id", which OnNavigatedTo then fetches from the server. Because each hook
 * returns early once Element is set, only one of the two paths loads the showroom. Setting Element
 * logs an analytics event and re-raises every CanOpen flag. The gallery turns each image into a
 * Commandable that opens ImagePage, and the view attaches the map through MapControl.
 */
using System;
using System.Collections.Generic;
using FFImageLoading;
using Prism.Navigation;
using Prism.Commands;
using Prism.Services;
using FENNORIX.ServerComm;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.Localizations;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FENNORIX.ViewModels
{
    public class ShowroomDetailPageViewModel : ViewModelBase
    {
        #region Properties

        Showroom _element;
        public Showroom Element
        {
            get => _element;
            set
            {
                // The analytics event is sent on every non-null assignment, before SetProperty,
                // even if the same showroom is assigned again.
                if (value != null)
                    Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendEvent("Shops", "View Shop Detail", value.Name);

                SetProperty(ref _element, value);

                // These flags are derived from Element, so they are raised after it changes to let
                // bound buttons re-query their enabled state.
                RaisePropertyChanged(nameof(CanOpenInstagram));
                RaisePropertyChanged(nameof(CanOpenFacebook));
                RaisePropertyChanged(nameof(CanOpenWeb));
                RaisePropertyChanged(nameof(CanOpenPhone));
                RaisePropertyChanged(nameof(CanOpenEmail));
            }
        }

        List<Commandable<string>> _gallery;
        public List<Commandable<string>> Gallery { get => _gallery; set => SetProperty(ref _gallery, value); }

        #endregion

        #region Button handlers

        public DelegateCommand OpenInstagram { get; set; }
        public DelegateCommand OpenFacebook { get; set; }
        public DelegateCommand OpenWeb { get; set; }
        public DelegateCommand OpenPhone { get; set; }
        public DelegateCommand OpenEmail { get; set; }

        #endregion

        #region Button action enabling

        public bool CanOpenInstagram { get => Element?.InstagramUrl?.IsValidUri() ?? false; }
        public bool CanOpenFacebook { get => Element?.FacebookUrl?.IsValidUri() ?? false; }
        public bool CanOpenWeb { get => Element?.WebUrl?.IsValidUri() ?? false; }
        /// <summary>
        /// Phone and e-mail only need to be non-blank, while the three web links must pass
        /// IsValidUri.
        /// </summary>
        public bool CanOpenPhone { get => Element != null && !string.IsNullOrWhiteSpace(Element.Phone); }
        public bool CanOpenEmail { get => Element != null && !string.IsNullOrWhiteSpace(Element.Email); }

        #endregion

        #region Commandables

        public DelegateCommand<string> OpenImageCommand { get; private set; }

        #endregion

        #region Custom actions

        public ShowroomDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
            : base(navigationService, dialogService)
        {
            // Title is fixed here and is later passed as the image page's TitlePath.
            Title = AppResources.showroom.ToUpper();
            OpenInstagram = new DelegateCommand(OpenInstagramAction);
            OpenFacebook = new DelegateCommand(OpenFacebookAction);
            OpenWeb = new DelegateCommand(OpenWebAction);
            OpenPhone = new DelegateCommand(OpenPhoneAction);
            OpenEmail = new DelegateCommand(OpenEmailAction);
            // Gallery actions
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

            // Opens the platform's dialer with the showroom's number through Xamarin.Essentials.
            PhoneDialer.Open(Element.Phone);
        }

        public async void OpenEmailAction()
        {
            if (!CanOpenEmail)
                return;

            // Subject and body are left empty; only the recipient is filled in.
            // A phone with no e-mail account can't compose; the tap then does nothing.
            try { await Email.ComposeAsync("", "", new[] { Element.Email }); }
            catch (FeatureNotSupportedException) { }
        }

        public async void OpenImageAction(string image)
        {
            // The image page receives this page's title plus " / " as its path and the showroom
            // name as its title. Gallery items exist only after Element is set, so Element is
            // available here.
            var navigationParameters = new NavigationParameters { { "Image", image }, { "TitlePath", Title + " / " }, { "Title", Element.Name } };
            await NonRepeatableNavigateAsync("ImagePage", navigationParameters);
        }

        #endregion

        Xamarin.Forms.GoogleMaps.Map _map;
        public Xamarin.Forms.GoogleMaps.Map MapControl
        {
            get => _map;
            set
            {
                // The handler is removed from the previous map first, so a replaced map no longer
                // triggers navigation and a map set again is not subscribed twice.
                if (_map != null)
                    _map.InfoWindowClicked -= MapInfoWindowClicked;

                _map = value;

                if (value != null)
                {
                    // Turns on the map's own my-location button and routes taps on pin info
                    // windows to MapInfoWindowClicked.
                    _map.UiSettings.MyLocationButtonEnabled = true;
                    _map.InfoWindowClicked += MapInfoWindowClicked;
                }
            }
        }

        private async void MapInfoWindowClicked(object sender, InfoWindowClickedEventArgs e)
        {
            // Passes the tapped pin's position and label to the shared navigation helper.
            await Extensions.NavigateToAsync(e.Pin.Position, e.Pin.Label);
        }

        #region Page life cycle events

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // If a showroom is already shown, for example when returning from ImagePage, the page
            // keeps its content.
            if (Element != null)
                return;

            // When no showroom object is passed, this only raises Loading and leaves the fetch by
            // id to OnNavigatedTo.
            if (!parameters.TryGetValue("showroom", out Showroom element))
            {
                Loading = true;
                return;
            }

            Element = element;

            // Gallery is always a list, empty when the showroom has no images, and this path does
            // not fall back to the thumbnail.
            if (Element.Gallery != null && Element.Gallery.Count > 0)
                Gallery = Element.Gallery.ConvertAll(i => new Commandable<string>(i, OpenImageAction));
            else
                Gallery = new List<Commandable<string>> { };

            // The map may not be attached yet, so recentering happens only if the view has already
            // supplied it.
            MapControl?.Recenter(null);
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Returns here whenever OnNavigatingTo already set Element from the "showroom"
            // parameter, so only the id path reaches the server.
            if (Element != null)
                return;

            Loading = true;
            var request = await ServerManager.GetShowroomDetailAsync(parameters.GetValue<string>("id"));

            if (request.Status == ServerStatus.OK)
            {
                Element = request.Response;

                // Gallery is chosen in order: the full gallery if it has items, otherwise the
                // thumbnail as a single image, otherwise an empty list.
                if (Element.Gallery != null && Element.Gallery.Count > 0)
                    Gallery = Element.Gallery.ConvertAll(i => new Commandable<string>(i, OpenImageAction));
                else if(!string.IsNullOrWhiteSpace(Element.Thumbnail))
                    Gallery = new List<Commandable<string>> { new Commandable<string>(Element.Thumbnail, OpenImageAction) };
                else
                    Gallery = new List<Commandable<string>> { };

                MapControl?.Recenter(null);
            }
            else
            {
                // On any non-OK status the user sees the generic network error and is sent back,
                // leaving Element unset.
                await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
                await NavigationService.GoBackAsync();
            }

            // Loading is cleared on both the success and the failure path.
            Loading = false;
        }

        #endregion
    }
}
