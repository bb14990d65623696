// Stand-in for the phone that hosts the app. Xamarin.Forms has no platform on this machine, so this
// plays the part of the phone's platform: it sets Device.PlatformServices and Device.Info, registers
// in DependencyService what a platform registers, answers the app's alerts and action sheets, and its
// Main is the app's start: it creates `new App()` as the phone does and prints the page that opens.
// The device's answers (an alert's button, an action sheet's choice, the tracking permission) are
// settings with plain defaults, so a test can set them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FENNORIX;
using FENNORIX.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public static class Phone
    {
        /// <summary>The button an alert with two buttons answers: true is its accept button.</summary>
        public static bool AlertAnswer = Environment.GetEnvironmentVariable("FENNORIX_ALERT_ANSWER") != "cancel";
        /// <summary>The choice an action sheet answers; null answers its cancel button.</summary>
        public static string ActionSheetAnswer = Environment.GetEnvironmentVariable("FENNORIX_ACTION_SHEET_ANSWER");
        /// <summary>Whether the user grants tracking (asked before a web page opens).</summary>
        public static bool TrackingGranted = Environment.GetEnvironmentVariable("FENNORIX_TRACKING") != "denied";
        /// <summary>What the phone has shown, in order: "alert: title: message", "sheet: title", "uri: ...".</summary>
        public static readonly List<string> Shown = new List<string>();

        static bool ready;
        /// <summary>The phone's screen, in the units pages are laid out in.</summary>
        static readonly Rectangle Screen = new Rectangle(0, 0, 360, 640);

        /// <summary>What a platform does before the app is created.</summary>
        public static void Setup()
        {
            if (ready) return;
            ready = true;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<ITrackingRequest, TrackingRequest>();
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName, (page, a) =>
            {
                lock (Shown) Shown.Add($"alert: {a.Title}: {a.Message}");
                a.SetResult(a.Cancel == null || AlertAnswer);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Phone), Page.ActionSheetSignalName, (page, a) =>
            {
                lock (Shown) Shown.Add($"sheet: {a.Title}");
                a.SetResult(ActionSheetAnswer != null && (a.Buttons.Contains(ActionSheetAnswer) || ActionSheetAnswer == a.Destruction) ? ActionSheetAnswer : a.Cancel);
            });
        }

        /// <summary>Starts the app as the phone's launcher does and waits for its first page.</summary>
        public static App Start(int timeoutMs = 30000)
        {
            Setup();
            var app = new App();
            app.DescendantAdded += (s, e) =>
            {
                if (e.Element is VisualElement v) v.IsPlatformEnabled = true;
                if (e.Element is Page page) page.Layout(Screen);
            };
            if (app.MainPage != null) Enable(app.MainPage);
            app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage) && app.MainPage != null) Enable(app.MainPage); };
            WaitFor(() => app.MainPage != null, timeoutMs);
            return app;
        }

        /// <summary>A page shown as the main page comes with the pages and views built into it before.</summary>
        static void Enable(Element element)
        {
            if (element is VisualElement v) v.IsPlatformEnabled = true;
            if (element is Page page) page.Layout(Screen);
            foreach (var child in ((IElementController)element).LogicalChildren) Enable(child);
        }

        /// <summary>The page the user sees: the top of the navigation stack of the main page.</summary>
        public static Page CurrentPage
        {
            get
            {
                var page = Application.Current?.MainPage;
                // The modal stack is the app's one stack, shared by every page: followed once, from the main page.
                if (page?.Navigation.ModalStack.Count > 0) page = page.Navigation.ModalStack.Last();
                while (true)
                {
                    if (page is MasterDetailPage md) page = md.Detail;
                    else if (page is NavigationPage nav && nav.CurrentPage != null) page = nav.CurrentPage;
                    else return page;
                }
            }
        }

        public static bool WaitFor(Func<bool> condition, int timeoutMs = 30000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > end) return false;
                Thread.Sleep(20);
            }
            return true;
        }

        static int Main(string[] args)
        {
            Start();
            if (!WaitFor(() => CurrentPage != null && !(CurrentPage is NavigationPage)))
            {
                Console.WriteLine("No page opened.");
                return 1;
            }
            var page = CurrentPage;
            Console.WriteLine($"Page: {page.GetType().Name}");
            Console.WriteLine($"Title: {page.Title ?? (page.BindingContext as FENNORIX.ViewModels.ViewModelBase)?.Title}");
            Console.WriteLine($"View model: {page.BindingContext?.GetType().Name}");
            var user = FENNORIX.ServerComm.ServerManager.CurrentUser;
            Console.WriteLine($"User: {user?.Nickname} ({user?.Type})");
            return 0;
        }

        class TrackingRequest : ITrackingRequest
        {
            public Task<bool> RequestTrackingPermissionAsync() => Task.FromResult(TrackingGranted);
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>The app's own file store (Xamarin.Forms keeps its image cache there), a folder of the device.</summary>
        class AppStore : IIsolatedStorageFile
        {
            static readonly string root = Path.Combine(Xamarin.Essentials.FileSystem.DeviceDirectory, "appstore");
            static string At(string path) => Path.Combine(root, path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(At(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(At(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(At(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(At(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(At(path)));
                return Task.FromResult<Stream>(new FileStream(At(path), mode, access, share));
            }
        }

        class PhoneDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => Screen.Size;
            public override double ScalingFactor => 3;
        }

        class PhoneTicker : Ticker
        {
            Timer timer;
            protected override void EnableTimer() => timer = new Timer(_ => SendSignals(), null, 0, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }

        class PlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();
            public bool IsInvokeRequired => false;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            // Main-thread work runs one piece at a time, in the order it was asked for.
            static readonly object mainThread = new object();
            public void BeginInvokeOnMainThread(Action action) { lock (mainThread) action(); }
            public Ticker CreateTicker() => new PhoneTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 12;
                    case NamedSize.Large: return 22;
                    case NamedSize.Header: return 24;
                    case NamedSize.Title: return 20;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Caption: return 12;
                    default: return 14;
                }
            }
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri);
            public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();
            public void OpenUriAction(Uri uri) { lock (Shown) Shown.Add($"uri: {uri}"); }
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    bool again;
                    lock (mainThread) again = callback();
                    if (!again) timer.Dispose();
                }, null, interval, interval);
            }
            public void QuitApplication() { }
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 40));
        }
    }
}
