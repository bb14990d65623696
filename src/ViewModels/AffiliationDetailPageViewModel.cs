/*
 * Shows one affiliation passed in by the previous page, with its image gallery, a map and buttons
 * that open its Instagram, Facebook, website, phone and e-mail. Setting Element sends an analytics
 * event and raises change notices for the five CanOpen flags; each open action re-checks its flag
 * before acting. The view supplies the map control, and the view model listens to its info-window
 * taps to start navigation to the tapped pin. OnNavigatingTo takes the affiliation only once, then
 * builds Gallery from it.
 */
using System;

using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;

using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.ServerComm;

namespace FENNORIX.ViewModels {
    public class AffiliationDetailPageViewModel : ViewModelBase {

        #region Properties

        private Affiliation _element;
        public Affiliation Element {
            get { return _element; }
            // The CanOpen flags are computed from Element and have no setters, so these notices
            // are how bindings learn of a change. The analytics event is sent before SetProperty,
            // so it fires on every non-null assignment, even one equal to the current value.
            set {
                if (value != null) {
                    Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendEvent("Partners", "View Partner Detail", value.Name);
                }
                SetProperty(ref _element, value);
                RaisePropertyChanged(nameof(CanOpenInstagram));
                RaisePropertyChanged(nameof(CanOpenFacebook));
                RaisePropertyChanged(nameof(CanOpenWeb));
                RaisePropertyChanged(nameof(CanOpenPhone));
                RaisePropertyChanged(nameof(CanOpenEmail));
            }
        }

        private List<Commandable<string>> _gallery;
        public List<Commandable<string>> Gallery {
            get { return _gallery; }
            set { SetProperty(ref _gallery, value); }
        }

        #endregion

        #region Commands and associated actions

        public DelegateCommand OpenInstagram { get; set; }
        public DelegateCommand OpenFacebook { get; set; }
        public DelegateCommand OpenWeb { get; set; }
        public DelegateCommand OpenPhone { get; set; }
        public DelegateCommand OpenEmail { get; set; }

        public DelegateCommand<string> OpenImageCommand { get; private set; }

        /// <summary>
        /// A URL counts as openable only when it is present and IsValidUri accepts it; a null
        /// Element or URL yields false.
        /// </summary>
        public bool CanOpenInstagram => Element?.InstagramUrl?.IsValidUri() ?? false;
        public bool CanOpenFacebook => Element?.FacebookUrl?.IsValidUri() ?? false;
        public bool CanOpenWeb => Element?.WebUrl?.IsValidUri() ?? false;
        public bool CanOpenPhone => Element != null && !string.IsNullOrWhiteSpace(Element.PhoneNumber);
        public bool CanOpenEmail => Element != null && !string.IsNullOrWhiteSpace(Element.Email);

        private Xamarin.Forms.GoogleMaps.Map _map;
        public Xamarin.Forms.GoogleMaps.Map MapControl {
            get { return _map; }
            // The handler is detached from the previous map before the swap, so a replaced map no
            // longer starts navigation or keeps a reference to this view model.
            set {
                if (_map != null) {
                    _map.InfoWindowClicked -= MapInfoWindowClicked;
                }
                _map = value;
                if (value != null) {
                    _map.UiSettings.MyLocationButtonEnabled = true;
                    _map.InfoWindowClicked += MapInfoWindowClicked;
                }
            }
        }
        private async void MapInfoWindowClicked(object sender, InfoWindowClickedEventArgs e) {
            // Navigation targets the tapped pin's position and uses the pin's label as the
            // destination name.
            await e.Pin.Position.NavigateToAsync(e.Pin.Label);
        }

        public void OpenInstagramAction() {
            // The guard repeats the flag check because each command is built without a can-execute
            // delegate and can run even when the flag is false.
            if (!CanOpenInstagram) return;
            Device.OpenUri(new Uri(Element.InstagramUrl));
        }
        public void OpenFacebookAction() {
            if (!CanOpenFacebook) return;
            Device.OpenUri(new Uri(Element.FacebookUrl));
        }
        public void OpenWebAction() {
            if (!CanOpenWeb) return;
            Device.OpenUri(new Uri(Element.WebUrl));
        }
        public void OpenPhoneAction() {
            if (!CanOpenPhone) return;
            PhoneDialer.Open(Element.PhoneNumber);
        }
        public async void OpenEmailAction() {
            if (!CanOpenEmail) return;
            // Only the recipient is filled in. Subject and body are left empty.
            // A phone with no e-mail account can't compose; the tap then does nothing.
            try { await Email.ComposeAsync("", "", Element.Email); }
            catch (FeatureNotSupportedException) { }
        }
        /// <summary>
        /// Serves both OpenImageCommand and every Gallery entry's Commandable; the tapped image
        /// string goes to ImagePage under "Image" with a generic title.
        /// </summary>
        public async void OpenImageAction (string image) {
            var navParams = new NavigationParameters();
            navParams.Add("Image", image);
            navParams.Add("Title", AppResources.genericPageTitle);
            await NonRepeatableNavigateAsync("ImagePage", navParams);
        }
        #endregion

        #region Constructors
        public AffiliationDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService) {
            // TitlePath holds the section prefix, while Title is set from the "title" parameter on
            // arrival.
            TitlePath = AppResources.affiliations.ToUpper() + " / ";
            OpenInstagram = new DelegateCommand(OpenInstagramAction);
            OpenFacebook = new DelegateCommand(OpenFacebookAction);
            OpenWeb = new DelegateCommand(OpenWebAction);
            OpenPhone = new DelegateCommand(OpenPhoneAction);
            OpenEmail = new DelegateCommand(OpenEmailAction);
            OpenImageCommand = new DelegateCommand<string>(OpenImageAction);
        }
        #endregion

        #region INavigationAware implementation

        public override void OnNavigatingTo(INavigationParameters parameters) {
            base.OnNavigatingTo(parameters);
            // Once an affiliation is shown, returning to the page keeps it instead of reading the
            // parameters again.
            if (Element != null) 
                return;
            if (parameters.ContainsKey("title"))
                Title = parameters.GetValue<string>("title");
            // Without an affiliation parameter the page stays in the loading state and nothing
            // else is set.
            if (!parameters.TryGetValue("affiliation", out Affiliation value)) {
                Loading = true;
                return;
            }
            Element = value;
            // Gallery is never left null; a missing or empty source gives an empty list. For
            // example, three image strings give three Commandables, each opening ImagePage with
            // its own string.
            if (Element.Gallery != null && Element.Gallery.Count > 0) 
                Gallery = Element.Gallery.ConvertAll(i => new Commandable<string>(i, OpenImageAction));
            else
                Gallery = new List<Commandable<string>>();

            // The view may not have supplied the map yet on the first arrival; in that case
            // Recenter is skipped.
            var map = MapControl;
            if (map == null)
                return;
            map.Recenter(null);
        }
        #endregion
    }
}
