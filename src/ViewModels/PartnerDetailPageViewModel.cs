/*
 * Shows one partner received through navigation. OnNavigatingTo takes the Partner under the
 * "partner" key, stores it in Element and builds the tappable gallery. The Can* flags derived from
 * Element guard the commands that open social links, web, phone dialer and e-mail. A map control
 * attached by the view has its info-window taps hooked so that a tapped pin starts navigation to
 * its position. Sharing writes the partner as a vCard file in the cache directory and hands it to
 * the share sheet.
 */
using System;
using System.Collections.Generic;
using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.Model.Support;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using MixERP.Net.VCards.Serializer;
using System.IO;
using Plugin.GoogleAnalytics;

namespace FENNORIX.ViewModels
{
	public class PartnerDetailPageViewModel : ViewModelBase
	{
		private Xamarin.Forms.GoogleMaps.Map _map;
		private Partner _element;
		private List<Commandable<string>> _gallery;

		public Partner Element {
			get => _element;
			// A non-null partner sends a detail-view analytics event. The five Can* properties are
			// computed from Element, so each is re-raised here for bindings to refresh.
			set {
				if (value != null) {
					GoogleAnalytics.Current.Tracker.SendEvent("Partners", "View Partner Detail", value.Name);
				}
				SetProperty(ref _element, value);
				RaisePropertyChanged(nameof(CanOpenInstagram));
				RaisePropertyChanged(nameof(CanOpenFacebook));
				RaisePropertyChanged(nameof(CanOpenWeb));
				RaisePropertyChanged(nameof(CanOpenPhone));
				RaisePropertyChanged(nameof(CanOpenEmail));
			}
		}
		public List<Commandable<string>> Gallery {
			get => _gallery;
			set => SetProperty(ref _gallery, value);
		}
		public DelegateCommand OpenInstagram { get; set; }
		public DelegateCommand OpenFacebook { get; set; }
		public DelegateCommand OpenWeb { get; set; }
		public DelegateCommand OpenPhone { get; set; }
		public DelegateCommand OpenEmail { get; set; }
		public DelegateCommand ShareData { get; set; }
		public DelegateCommand<string> OpenImageCommand { get; private set; }
		public bool CanOpenInstagram => Element?.InstagramUrl?.IsValidUri() == true;
		public bool CanOpenFacebook => Element?.FacebookUrl?.IsValidUri() == true;
		public bool CanOpenWeb => Element?.WebUrl?.IsValidUri() == true;
		public bool CanOpenPhone => Element != null && !string.IsNullOrWhiteSpace(Element.PhoneNumber);
		public bool CanOpenEmail => Element != null && !string.IsNullOrWhiteSpace(Element.Email);

		public Xamarin.Forms.GoogleMaps.Map MapControl {
			get => _map;
			// The handler is removed from the previous map before the new one is stored. A
			// replaced control therefore stops calling into this view model, and reassigning the
			// same map does not add the handler twice.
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

		private async void MapInfoWindowClicked(object sender, InfoWindowClickedEventArgs e)
		{
			await e.Pin.Position.NavigateToAsync(e.Pin.Label);
		}

		public PartnerDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
		{
			Title = AppResources.partners.ToUpper();
		
			OpenInstagram = new DelegateCommand(OpenInstagramAction);
			OpenFacebook = new DelegateCommand(OpenFacebookAction);
			OpenWeb = new DelegateCommand(OpenWebAction);
			OpenPhone = new DelegateCommand(OpenPhoneAction);
			OpenEmail = new DelegateCommand(OpenEmailAction);
			ShareData = new DelegateCommand(SharePartnerDataAction);
			OpenImageCommand = new DelegateCommand<string>(OpenImageAction);
		}

		private async void SharePartnerDataAction()
		{
			// The file name is the partner name passed through MakeValidFileName with '_' as
			// replacement, plus .vcf. Sharing the same partner again overwrites the earlier file.
			var fileName = Element.Name.MakeValidFileName('_', true) + ".vcf";
			var file = Path.Combine(FileSystem.CacheDirectory, fileName);
			var textData = Element.ToVCard().Serialize();
			File.WriteAllText(file, textData);
			await Share.RequestAsync(new ShareFileRequest
			{
				Title = Element.Name,
				File = new ShareFile(file),
			});
		}

		public void OpenInstagramAction()
		{
			// Each open action returns silently when its Can* flag is false, so the Uri
			// constructor only receives values that IsValidUri accepted.
			if (!CanOpenInstagram) {
				return;
			}
			Device.OpenUri(new Uri(Element.InstagramUrl));
		}

		public void OpenFacebookAction()
		{
			if (!CanOpenFacebook) {
				return;
			}
			Device.OpenUri(new Uri(Element.FacebookUrl));
		}

		public void OpenWebAction()
		{
			if (!CanOpenWeb) {
				return;
			}
			Device.OpenUri(new Uri(Element.WebUrl));
		}

		public void OpenPhoneAction()
		{
			if (!CanOpenPhone) {
				return;
			}
			PhoneDialer.Open(Element.PhoneNumber);
		}

		public async void OpenEmailAction()
		{
			if (!CanOpenEmail) {
				return;
			}
			// Subject and body are left empty; only the recipient is filled.
			// A phone with no e-mail account can't compose; the tap then does nothing.
			try { await Email.ComposeAsync("", "", Element.Email); }
			catch (FeatureNotSupportedException) { }
		}

        /// <summary>
        /// Passes the tapped image under "Image" and a generic title under "Title". This is also
        /// the tap callback for every gallery item.
        /// </summary>
        public async void OpenImageAction(string image) {
            var parameters = new NavigationParameters();
            parameters.Add("Image", image);
            parameters.Add("Title", AppResources.genericPageTitle);
            await NonRepeatableNavigateAsync("ImagePage",parameters);
		}

		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);
			// A set Element means an earlier call already filled this instance. Coming back to it,
			// for example from ImagePage, therefore keeps the earlier state.
			if (Element != null) {
				return;
			}

			Partner input;
			// Without a "partner" parameter, only Loading is raised and nothing is shown.
			// PartnersPageViewModel supplies this key when it opens the detail page.
			if (!parameters.TryGetValue("partner", out input)) {
				Loading = true;
				return;
			}

			Element = input;
			// A null or empty partner gallery still yields an empty list, so bindings never see
			// null once a partner is loaded.
			if (Element.Gallery != null && Element.Gallery.Count > 0) {
				Gallery = Element.Gallery.ConvertAll(i => new Commandable<string>(i, OpenImageAction));
			} else {
				Gallery = new List<Commandable<string>>();
			}
			MapControl?.Recenter(null);
		}
	}
}
