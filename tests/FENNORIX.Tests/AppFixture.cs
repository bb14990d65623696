using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using FENNORIX;
using FENNORIX.ServerComm;
using FENNORIX.ViewModels;
using FENNORIX.Views;
using PhoneHost;
using Xamarin.Forms;
using Xunit;

namespace FENNORIX.Tests
{
    /// <summary>
    /// Starts stubs/Server on a free loopback port, points the app at it (FENNORIX_SERVER), gives the
    /// device a fresh folder, and starts the app once through the phone stand-in, as its Main does.
    /// </summary>
    public class AppFixture : IDisposable
    {
        public static readonly string Root = FindRoot();
        public readonly string Server;
        readonly Process server;
        public App App { get; }
        /// <summary>The page the app opened at its start.</summary>
        public Page FirstPage { get; }

        public AppFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = $"http://127.0.0.1:{port}";
            server = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(Root, "stubs/Server/bin/Debug/net10.0/Server.dll")}\" --urls {Server}")
            { RedirectStandardOutput = true, UseShellExecute = false });
            server.OutputDataReceived += (s, e) => { };
            server.BeginOutputReadLine();
            Assert.True(Phone.WaitFor(() => { try { return new TcpClient("127.0.0.1", port).Connected; } catch { return false; } }, 30000), "server did not start");
            Environment.SetEnvironmentVariable("FENNORIX_SERVER", Server);
            Environment.SetEnvironmentVariable("FENNORIX_DEVICE_DIR", Directory.CreateTempSubdirectory("fennorix-device").FullName);
            App = Phone.Start();
            Phone.WaitFor(() => Phone.CurrentPage?.BindingContext != null);
            FirstPage = Phone.CurrentPage;
        }

        public void Dispose()
        {
            try { server.Kill(true); } catch { }
        }

        static string FindRoot()
        {
            var dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "test.sh"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>Runs the phone's start (stubs/Phone's Main) in a process of its own, on a device folder.</summary>
        public string RunPhone(string deviceDir)
        {
            var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Phone.dll")}\"")
            { RedirectStandardOutput = true, UseShellExecute = false };
            psi.Environment["FENNORIX_SERVER"] = Server;
            psi.Environment["FENNORIX_DEVICE_DIR"] = deviceDir;
            using (var p = Process.Start(psi))
            {
                var output = p.StandardOutput.ReadToEnd();
                p.WaitForExit(60000);
                return output;
            }
        }

        /// <summary>Waits until the page the user sees is a T, and returns it.</summary>
        public T PageIs<T>(int timeoutMs = 20000) where T : Page
        {
            Phone.WaitFor(() => Phone.CurrentPage is T page && page.BindingContext != null, timeoutMs);
            return Assert.IsAssignableFrom<T>(Phone.CurrentPage);
        }

        /// <summary>The view model a page is bound to.</summary>
        public static T Vm<T>(Page page) => (T)page.BindingContext;

        /// <summary>Waits until a view model has finished loading.</summary>
        public static T Loaded<T>(T vm) where T : ViewModelBase
        {
            Assert.True(Phone.WaitFor(() => !vm.Loading, 20000), "still loading");
            return vm;
        }

        /// <summary>Runs a command as a button does: only when it can execute.</summary>
        public static void Tap(System.Windows.Input.ICommand command, object parameter = null)
        {
            Assert.True(command.CanExecute(parameter), "the command can't execute");
            Device.BeginInvokeOnMainThread(() => command.Execute(parameter));
        }

        /// <summary>Signs out as the app does (ServerManager.Logout) and waits for the login page.</summary>
        public LoginPageViewModel AtLogin()
        {
            Device.BeginInvokeOnMainThread(ServerManager.Logout);
            return (LoginPageViewModel)PageIs<LoginPage>().BindingContext;
        }

        /// <summary>Signs in from the login page as a user does, and waits for the main page.</summary>
        public MainPageViewModel SignIn(string username, string password)
        {
            var vm = AtLogin();
            vm.Username = username;
            vm.Password = password;
            Tap(vm.Login);
            return (MainPageViewModel)PageIs<MainPage>().BindingContext;
        }

        /// <summary>Continues as guest from the login page, and waits for the main page.</summary>
        public MainPageViewModel AsGuest()
        {
            Tap(AtLogin().LoginAsGuest);
            return (MainPageViewModel)PageIs<MainPage>().BindingContext;
        }

        /// <summary>Puts a client into ServerManager whose every request goes through <paramref name="answer"/>,
        /// which may send it on to the server; disposing puts the app's own client back.</summary>
        public static IDisposable Intercept(Func<HttpRequestMessage, Func<Task<HttpResponseMessage>>, Task<HttpResponseMessage>> answer)
        {
            var field = typeof(ServerManager).GetField("_client", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var own = field.GetValue(null);
            field.SetValue(null, new HttpClient(new InterceptingHandler(answer)));
            return new Restore(() => field.SetValue(null, own));
        }

        class InterceptingHandler : DelegatingHandler
        {
            readonly Func<HttpRequestMessage, Func<Task<HttpResponseMessage>>, Task<HttpResponseMessage>> answer;
            public InterceptingHandler(Func<HttpRequestMessage, Func<Task<HttpResponseMessage>>, Task<HttpResponseMessage>> answer) : base(new HttpClientHandler()) { this.answer = answer; }
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken token) =>
                answer(request, () => base.SendAsync(request, token));
        }

        class Restore : IDisposable
        {
            readonly Action restore;
            public Restore(Action restore) { this.restore = restore; }
            public void Dispose() => restore();
        }

        /// <summary>Opens a page by its registered name through the app's own App.NavigateRoot.</summary>
        public Task Navigate(string uri, Prism.Navigation.INavigationParameters parameters = null) => App.NavigateRoot(uri, parameters);
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}
