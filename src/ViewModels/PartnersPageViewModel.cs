/*
 * Lists partners loaded once from the server, with name-initial and region filters from the base
 * class. On the first visit, OnNavigatedTo fetches the list, sorts it by name and wraps each
 * partner in a Commandable that opens its detail page. It then derives the region and initial
 * choices and runs FilterAction to fill FilteredPartners. Both the item tap and the
 * OpenPartnerDetail command await the maps permission check, then navigate to PartnerDetailPage
 * with the partner under the "partner" key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.Misc;
using FENNORIX.Model.Support;
using FENNORIX.ServerComm;
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;
using MixERP.Net.VCards.Serializer;
using System.IO;

namespace FENNORIX.ViewModels
{
	public class PartnersPageViewModel : SearchInitialAndRegionViewModelBase
	{
	    private IEnumerable<Commandable<Partner>> _availablePartners;
		private IEnumerable<Commandable<Partner>> _filteredPartners;
		private Partner _selectedPartner;

		public IEnumerable<Commandable<Partner>> AvailablePartners {
			get => _availablePartners;
			set => SetProperty(ref _availablePartners, value);
		}
		public IEnumerable<Commandable<Partner>> FilteredPartners {
			get => _filteredPartners;
			set => SetProperty(ref _filteredPartners, value);
		}
		public Partner SelectedPartner {
			get => _selectedPartner;
			set => SetProperty(ref _selectedPartner, value);
		}
		public DelegateCommand DownloadPartnerData { get; set; }
		public DelegateCommand SharePartnerData { get; set; }
		public DelegateCommand OpenPartnerDetail { get; set; }

		protected override void FilterAction()
		{
			// A null AvailablePartners, before loading finishes, leaves FilteredPartners null.
			// Both filters are lazy Where clauses that run again on each enumeration. The name
			// filter is a prefix match after both sides pass through MakeComparable. The region
			// filter keeps a partner when any of its positions has a matching region.
			IEnumerable<Commandable<Partner>> results = AvailablePartners;
			if (results != null) {
				if (!string.IsNullOrWhiteSpace(FilterText)) {
					results = results.Where(e => e.Target.Name.MakeComparable().StartsWith(FilterText.MakeComparable()));
				}
				if (!string.IsNullOrWhiteSpace(FilterLocationText)) {
					results = results.Where(e => e.Target.Positions.Any(p => p.Region?.MakeComparable() == FilterLocationText.MakeComparable()));
				}
			}
			FilteredPartners = results;
		}

		public PartnersPageViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService, dialogService)
		{
			Title = AppResources.partners.ToUpper();
			
			DownloadPartnerData = new DelegateCommand(DownloadPartnerDataAction);
			SharePartnerData = new DelegateCommand(SharePartnerDataAction);
			OpenPartnerDetail = new DelegateCommand(OpenPartnerDetailAction);
		}

		private async void DownloadPartnerDataAction()
		{
			if (SelectedPartner == null) {
				return;
			}
			await DialogService.DisplayAlertAsync("WIP","COMING SOON","OK");
		}

		private async void SharePartnerDataAction()
		{
			if (SelectedPartner == null) {
				return;
			}
			// Same vCard export as on the detail page, but it acts on SelectedPartner; with
			// nothing selected the command does nothing.
			var fileName = SelectedPartner.Name.MakeValidFileName('_', true) + ".vcf";
			var file = Path.Combine(FileSystem.CacheDirectory, fileName);
			var textData = SelectedPartner.ToVCard().Serialize();
			File.WriteAllText(file, textData);
			await Share.RequestAsync(new ShareFileRequest
			{
				Title = SelectedPartner.Name,
				File = new ShareFile(file),
			});
		}

		private async void OpenPartnerDetailAction()
		{
			if (SelectedPartner == null) {
				return;
			}

			await CheckMapsPermissionsAsync();
			var parameters = new NavigationParameters();
			parameters.Add("partner", SelectedPartner);
			await NonRepeatableNavigateAsync("PartnerDetailPage", parameters);
		}

		private async void SelectPartnerAction(Partner partner)
		{
			if (partner == null) {
				return;
			}

			await CheckMapsPermissionsAsync();
			var parameters = new NavigationParameters();
			parameters.Add("partner", partner);
			await NonRepeatableNavigateAsync("PartnerDetailPage", parameters);
		}

		private void UpdateSelectedCommandablePartners()
		{
			// Marks only the wrapper whose partner equals SelectedPartner by == and clears every
			// other one. AvailablePartners must already be loaded.
			foreach (var partner in AvailablePartners) {
				partner.Selected = partner.Target == SelectedPartner;
			}
		}

		public override void OnNavigatingTo(INavigationParameters parameters)
		{
			base.OnNavigatingTo(parameters);
			// Loading is raised only on the first visit. Once partners are loaded, coming back
			// keeps the existing list and filters.
			if (AvailablePartners != null) {
				return;
			}

			Loading = true;
		}

		public async override void OnNavigatedTo(INavigationParameters parameters)
		{
			base.OnNavigatedTo(parameters);
			if (AvailablePartners != null) {
				return;
			}

			Loading = true;
			var response = await ServerManager.GetPartnersListAsync();
			if (response.Status == ServerStatus.OK) {
				// ToList fixes the sorted list, so the filters and the derived lists read the same
				// items. Regions drop blank values and duplicates, and initials take the first
				// character of each name. For example, the names Anna, Bob and Ada give the
				// initials A and B.
				AvailablePartners = response.Response.OrderBy(p => p.Name).Select(p => new Commandable<Partner>(p, SelectPartnerAction)).ToList();
				AvailableRegions = AvailablePartners.SelectMany(s => s.Target.Positions).Select(p => p.Region).Distinct().Where(r => !string.IsNullOrWhiteSpace(r)).OrderBy(r => r).ToList();
				AvailableInitials = AvailablePartners.Select(s => s.Target.Name.FirstOrDefault().ToString()).Distinct().Where(r => !string.IsNullOrWhiteSpace(r)).OrderBy(r => r).ToList();
				FilterAction();
			} else {
				// On failure, the user is told of a network error and the page is left. Loading is
				// cleared afterwards in both branches.
				await DialogService.DisplayAlertAsync(AppResources.error, AppResources.genericNetworkError, AppResources.popupDismiss);
				await NavigationService.GoBackAsync();
			}
			Loading = false;
		}
	}
}
