/*
 * Base for page view models. It holds the Prism navigation and dialog services, exposes Title,
 * TitlePath and Loading for binding, and builds shared commands for the menu, the user area and
 * GPS navigation. NonRepeatableNavigateAsync blocks repeated navigation with alreadyNavigating,
 * which OnNavigatedTo clears when this page is shown again. The permission helpers ask for
 * location, camera, storage and media access through the Permissions plugin and navigate back if a
 * call throws.
 */
using System;
using System.Threading.Tasks;
using FENNORIX.Interfaces;
using FENNORIX.Localizations;
using FENNORIX.Model;
using FENNORIX.ServerComm;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace FENNORIX.ViewModels
{
    public abstract class ViewModelBase : BindableBase, INavigationAware, INavigatedAware, IDestructible, IInitialize
    {
        private string _title, _titlePath;
        public DelegateCommand OpenMenuCommand { get; set; }
        public DelegateCommand OpenUserCommand { get; set; }
        public DelegateCommand<GPSPosition> NavigateToPositionCommand { get; set; }
        protected INavigationService NavigationService { get; private set; }
        protected IPageDialogService DialogService { get; private set; }

        /// <summary>
        /// Raised just before an allowed navigation in NonRepeatableNavigateAsync, not when the
        /// login prompt is shown instead.
        /// </summary>
        public event Action OnNavigationRequested;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        public string TitlePath
        {
            get => _titlePath;
            set => SetProperty(ref _titlePath, value);
        }

        private bool _loading;
        public bool Loading
        {
            get => _loading;
            set => SetProperty(ref _loading, value);
        }

        public ViewModelBase(INavigationService navigationService, IPageDialogService dialogService)
        {
            NavigationService = navigationService;
            DialogService = dialogService;

            OpenMenuCommand = new DelegateCommand(OnOpenMenu);
            OpenUserCommand = new DelegateCommand(OnOpenUser);
            // Each execution awaits the given position's NavigateToAsync; no CanExecute is
            // supplied, so the command is always enabled.
            NavigateToPositionCommand = new DelegateCommand<GPSPosition>(async p => await p.NavigateToAsync());
        }
        /// <summary>
        /// Per-instance guard against double taps starting two navigations; it stays set while this
        /// page is covered by the page it opened.
        /// </summary>
        protected bool alreadyNavigating = false;
        protected virtual async void OnOpenMenu()
        {
            await NonRepeatableNavigateAsync("MainMenu");
        }

        /// <summary>
        /// A missing user or a guest is logged out instead of opening the user menu; signed-in
        /// users open MainMenu with type set to user.
        /// </summary>
        protected virtual async void OnOpenUser()
        {
            if (ServerManager.CurrentUser == null || ServerManager.CurrentUser.IsGuest)
                ServerManager.Logout();
            else
                await NonRepeatableNavigateAsync("MainMenu", new NavigationParameters { { "type", "user" } });
        }

        /// <summary>
        /// Overrides must call base so the navigation guard is released when this page reappears.
        /// </summary>
        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            alreadyNavigating = false;
        }

        public virtual void OnNavigatingTo(INavigationParameters parameters)
        {
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void Destroy()
        {
        }

        /// <summary>
        /// Static backing field, so the value is shared by every view model, but SetProperty
        /// notifies only the instance whose setter ran.
        /// </summary>
        static bool _mapPermissionGranted;
        public bool MapPermissionGranted
        {
            get => _mapPermissionGranted;
            set => SetProperty(ref _mapPermissionGranted, value);
        }

        /// <summary>
        /// Requests location-when-in-use only if the check is not Granted, showing the rationale
        /// alert when the plugin asks for it. The request result replaces the status only if the
        /// returned dictionary has that key. The final status is stored in MapPermissionGranted and
        /// returned.
        /// </summary>
        protected virtual async Task<bool> CheckMapsPermissionsAsync()
        {
            try
            {
                var mapStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationWhenInUse);
                if (mapStatus != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.LocationWhenInUse))
                        await DialogService.DisplayAlertAsync(AppResources.locationRationaleTitle, AppResources.locationRationaleBody, AppResources.popupConfirm);

                    var permissions = await CrossPermissions.Current.RequestPermissionsAsync(Permission.LocationWhenInUse);

                    if (permissions.ContainsKey(Permission.LocationWhenInUse))
                        mapStatus = permissions[Permission.LocationWhenInUse];
                }

                MapPermissionGranted = mapStatus == PermissionStatus.Granted;
                return MapPermissionGranted;
            }
            catch (Exception ex)
            {
                // Any exception from the plugin or dialog leaves the page and reports the
                // permission as missing.
                await NavigationService.GoBackAsync();
                return false;
            }
        }
        /// <summary>
        /// Camera, storage and a platform-specific media permission are each checked and, if not
        /// granted, requested in turn. Returns true only when all three end Granted; for example,
        /// camera Granted with storage Denied gives false.
        /// </summary>
        protected virtual async Task<bool> CheckPhotoPermissionsAsync()
        {
            try
            {
                var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                if (cameraStatus != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Camera))
                        await DialogService.DisplayAlertAsync(AppResources.cameraRationaleTitle, AppResources.cameraRationaleBody, AppResources.popupConfirm);

                    var permissions = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);

                    if (permissions.ContainsKey(Permission.Camera))
                        cameraStatus = permissions[Permission.Camera];
                }
                if (storageStatus != PermissionStatus.Granted)
                {
                    if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Storage))
                        await DialogService.DisplayAlertAsync(AppResources.storageRationaleTitle, AppResources.storageRationaleBody, AppResources.popupConfirm);

                    var permissions = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);

                    if (permissions.ContainsKey(Permission.Storage))
                        storageStatus = permissions[Permission.Storage];
                }

                PermissionStatus mediaStatus;
                // iOS asks for Photos; every other platform asks for MediaLibrary.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    mediaStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Photos);
                    if (mediaStatus != PermissionStatus.Granted)
                    {
                        if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Photos))
                            await DialogService.DisplayAlertAsync(AppResources.mediaRationaleTitle, AppResources.mediaRationaleBody, AppResources.popupConfirm);

                        var permissions = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Photos);

                        if (permissions.ContainsKey(Permission.Photos))
                            mediaStatus = permissions[Permission.Photos];
                    }
                }
                else
                {
                    mediaStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.MediaLibrary);
                    if (mediaStatus != PermissionStatus.Granted)
                    {
                        if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.MediaLibrary))
                            await DialogService.DisplayAlertAsync(AppResources.mediaRationaleTitle, AppResources.mediaRationaleBody, AppResources.popupConfirm);

                        var permissions = await CrossPermissions.Current.RequestPermissionsAsync(Permission.MediaLibrary);

                        if (permissions.ContainsKey(Permission.MediaLibrary))
                            mediaStatus = permissions[Permission.MediaLibrary];
                    }
                }

                return cameraStatus == PermissionStatus.Granted && storageStatus == PermissionStatus.Granted && mediaStatus == PermissionStatus.Granted;
            }
            catch (Exception ex)
            {
                // A thrown exception navigates back and returns false; unlike the maps check,
                // nothing is stored.
                await NavigationService.GoBackAsync();
                return false;
            }
        }

        /// <summary>
        /// Destinations containing WebView first call the platform ITrackingRequest service. If
        /// tracking is refused, the guard is released and any url parameter is opened externally
        /// instead. If the user may not open the page, the login prompt is shown and the guard is
        /// released. Allowed pages raise OnNavigationRequested and navigate, and the guard stays
        /// set until OnNavigatedTo.
        /// </summary>
        protected async Task NonRepeatableNavigateAsync(string destination, INavigationParameters parameters = null)
        {
            if (alreadyNavigating)
                return;

            // Set before any await, so a second tap during the tracking prompt or the navigation
            // returns at the check above.
            alreadyNavigating = true;

            if (destination.Contains("WebView"))
            {
                var trackingGranted = await Xamarin.Forms.DependencyService.Get<ITrackingRequest>().RequestTrackingPermissionAsync();
                if (!trackingGranted)
                {
                    alreadyNavigating = false;

                    if (parameters != null && parameters.ContainsKey("url"))
                        await Xamarin.Essentials.Launcher.TryOpenAsync(parameters.GetValue<string>("url"));
                    return;
                }
            }

            if (App.Current.CanUserGoToPage(destination))
            {
                OnNavigationRequested?.Invoke();

                if (parameters == null)
                    await NavigationService.NavigateAsync(destination);
                else
                    await NavigationService.NavigateAsync(destination, parameters);
            }
            else
            {
                await RequestLogin();
                alreadyNavigating = false;
            }
        }
        /// <summary>
        /// The leading slash makes Prism reset the stack, so Home becomes /NavigationPage/Home as
        /// the new root; the same guard and checks apply.
        /// </summary>
        protected async Task NonRepeatableRootNavigateAsync(string destination, INavigationParameters parameters = null)
        {
            await NonRepeatableNavigateAsync("/NavigationPage/" + destination, parameters);
        }
        /// <summary>
        /// Logout runs only when the user picks the login button, which DisplayAlertAsync reports
        /// as true.
        /// </summary>
        protected async Task RequestLogin()
        {
            if (await DialogService.DisplayAlertAsync(AppResources.popupLoginTitle, AppResources.popupLoginMessage, AppResources.login, AppResources.popupCancel))
                ServerManager.Logout();
        }

        /// <summary>
        /// Forwards IInitialize to OnNavigatingTo, so overrides of OnNavigatingTo also run on this
        /// call.
        /// </summary>
        public void Initialize(INavigationParameters parameters)
        {
            OnNavigatingTo(parameters);
        }
    }
}
