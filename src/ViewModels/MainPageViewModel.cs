/*
 * Loads and shows the start page: two galleries and two advertisements fetched from ServerManager,
 * plus commands for stores, brands, the magazine and the newsletter entry. Loading starts on the
 * first visit only, and FirstGallery being non-null serves as the sign that it is done. The four
 * requests run one after another and are all-or-nothing: fields are filled only when every one
 * reports OK. Any failure shows a retry alert and starts the whole sequence again.
 */
using FENNORIX.Localizations;
using FENNORIX.Model;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Timers;
using FENNORIX.ServerComm;
using FENNORIX.Activities;
using Xamarin.Essentials;

namespace FENNORIX.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        public DelegateCommand NavigateToStores { get; set; }
        public DelegateCommand NavigateToBrands { get; set; }
        public DelegateCommand NavigateToMagazine { get; set; }
        public DelegateCommand SubscribeNewsletter { get; set; }

        public DelegateCommand<Object> OpenElement { get; set; }

        private IEnumerable<object> _presentedElements;
        public IEnumerable<object> PresentedElements
        {
            get { return this._presentedElements; }
            set
            {
                SetProperty(ref this._presentedElements, value);
            }
        }

        private MainPageGallery _firstGallery;
        public MainPageGallery FirstGallery
        {
            get { return this._firstGallery; }
            set
            {
                SetProperty(ref this._firstGallery, value);
            }
        }

        private IEnumerable<MainPageElement> _secondGallery;
        public IEnumerable<MainPageElement> SecondGallery
        {
            get { return this._secondGallery; }
            set
            {
                SetProperty(ref this._secondGallery, value);
            }
        }

        private IEnumerable<MainPageAdvertisement> _firstAdvertisement;
        public IEnumerable<MainPageAdvertisement> FirstAdvertisement
        {
            get { return this._firstAdvertisement; }
            set
            {
                SetProperty(ref this._firstAdvertisement, value);
            }
        }

        private IEnumerable<MainPageAdvertisement> _secondAdvertisement;
        public IEnumerable<MainPageAdvertisement> SecondAdvertisement
        {
            get { return this._secondAdvertisement; }
            set
            {
                SetProperty(ref this._secondAdvertisement, value);
            }
        }

        public MainPageViewModel(INavigationService navigationService, IPageDialogService dialogService) 
            : base (navigationService, dialogService)
        {
            // These names carry no leading "/", so Prism pushes the pages onto the current
            // navigation stack rather than replacing it.
            NavigateToStores = new DelegateCommand(async () =>
                    await this.NonRepeatableNavigateAsync("ChooseShopsPage"));
            NavigateToBrands = new DelegateCommand(async () =>
                await this.NonRepeatableNavigateAsync("BrandsPage"));
            NavigateToMagazine = new DelegateCommand(async () =>
                {
                    NavigationParameters navParams = new NavigationParameters();
                    navParams.Add("title", AppResources.magazine);
                    navParams.Add("url", ServerStrings.MagazinePage);
                    await this.NonRepeatableNavigateAsync("WebViewPage", navParams);
                });
            SubscribeNewsletter = new DelegateCommand(async () =>
                await this.NonRepeatableNavigateAsync("AboutPage"));

            // Taps come in as plain objects: advertisements are checked first, then gallery
            // elements. Any other type, or a blank ExternalUrl, does nothing; the TryOpenAsync
            // result is not used.
            OpenElement = new DelegateCommand<Object>( async (Object obj) =>
            {
                MainPageAdvertisement ad = obj as MainPageAdvertisement;
                if (ad != null)
                {
                    if (string.IsNullOrWhiteSpace(ad.ExternalUrl))
                        return;
                    await Launcher.TryOpenAsync(ad.ExternalUrl);
                    return;
                }

                MainPageElement el = obj as MainPageElement;
                if (el != null)
                {
                    if (string.IsNullOrWhiteSpace(el.ExternalUrl))
                        return;
                    await Launcher.TryOpenAsync(el.ExternalUrl);
                }
            });
        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);

            // FirstGallery is assigned only after all four requests succeed, so a non-null value
            // means content is already loaded. A null first-gallery response still leaves it null,
            // and the next visit loads again.
            if (FirstGallery != null)
                return;

            Loading = true;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            if (FirstGallery != null)
                return;

            // Loading stays true through failures and retries and is cleared only after a full
            // success.
            Loading = true;

            try
            {
                // Each await must report ServerStatus.OK before the next request is sent; on the
                // first failure the later requests are not sent.
                var firstGalleryResult = await ServerManager.GetMainPageFirstGalleryAsync();

                if (firstGalleryResult.Status != ServerStatus.OK)
                {
                    throw new Exception("First Gallery Failed");
                }

                var secondGalleryResult = await ServerManager.GetMainPageSecondGalleryAsync();

                if (secondGalleryResult.Status != ServerStatus.OK)
                {
                    throw new Exception("Second Gallery Failed");
                }

                var firstAdvertisementResult = await ServerManager.GetMainPageFirstAdvertisementAsync();

                if (firstAdvertisementResult.Status != ServerStatus.OK)
                {
                    throw new Exception("First Advertisement Failed");
                }

                var secondAdvertisementResult = await ServerManager.GetMainPageSecondAdvertisementAsync();

                if (secondAdvertisementResult.Status != ServerStatus.OK)
                {
                    throw new Exception("Second Advertisement Failed");
                }

                // Results are held in locals until all four pass, so the view never shows half of
                // the new content.
                FirstGallery = firstGalleryResult.Response;
                SecondGallery = secondGalleryResult.Response;
                FirstAdvertisement = firstAdvertisementResult.Response;
                SecondAdvertisement = secondAdvertisementResult.Response;

                // The list fixes display order: gallery, advertisement, gallery, advertisement,
                // then the plain string "subscription" as the last entry.
                PresentedElements = new List<object>()
                {
                    FirstGallery,
                    FirstAdvertisement,
                    SecondGallery,
                    SecondAdvertisement,
                    "subscription"
                };

                Loading = false;
            }
            catch (Exception e)
            {
                // The catch also takes exceptions thrown by the requests themselves. The alert
                // offers a single retry button, and after it closes the whole load is restarted
                // from the first request.
                await DialogService.DisplayAlertAsync(
                    AppResources.error,
                    AppResources.genericNetworkError,
                    AppResources.popupRetry);
                // The restart re-enters this method, which returns at once if FirstGallery is set;
                // otherwise retries go on for as long as the requests keep failing and the user
                // keeps pressing retry.
                OnNavigatedTo(parameters);
            }
        }
    }
}
