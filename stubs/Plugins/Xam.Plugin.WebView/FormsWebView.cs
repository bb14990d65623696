// Stand-in for Xam.Plugin.WebView (FormsWebView and its navigation-started event). Written from the app's
// caller (Controls/AuthenticatedWebView.cs and AuthenticatedWebViewPage), not from the library's source.
// There is no browser engine here: a navigation raises OnNavigationStarted (which may cancel it), then
// fetches the page with the registered headers; the answer is kept for the host to read.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xam.Plugin.WebView.Abstractions.Delegates;
using Xamarin.Forms;

namespace Xam.Plugin.WebView.Abstractions
{
    public class FormsWebView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(FormsWebView), null,
            propertyChanged: (b, o, n) => ((FormsWebView)b).Navigate(n as string, true));

        public static readonly BindableProperty EnableGlobalHeadersProperty = BindableProperty.Create(nameof(EnableGlobalHeaders), typeof(bool), typeof(FormsWebView), true);

        readonly List<string> history = new List<string>();
        CookieContainer cookies = new CookieContainer();

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public bool EnableGlobalHeaders
        {
            get => (bool)GetValue(EnableGlobalHeadersProperty);
            set => SetValue(EnableGlobalHeadersProperty, value);
        }

        /// <summary>Headers sent by this view only.</summary>
        public Dictionary<string, string> LocalRegisteredHeaders { get; } = new Dictionary<string, string>();

        public event EventHandler<DecisionHandlerDelegate> OnNavigationStarted;

        /// <summary>The fetch of the address shown: its status code and body (status 0 when it failed).</summary>
        public Task<(int Status, string Body)> CurrentPage { get; private set; }

        public bool CanGoBack => history.Count > 1;

        public void GoBack()
        {
            if (!CanGoBack) return;
            history.RemoveAt(history.Count - 1);
            Show(history[history.Count - 1]);
        }

        /// <summary>Loads Source again.</summary>
        public void Reload() => Navigate(Source, false);

        /// <summary>Empties the view.</summary>
        public void Clear()
        {
            CurrentPage = null;
        }

        public Task ClearCookiesAsync()
        {
            cookies = new CookieContainer();
            return Task.CompletedTask;
        }

        void Navigate(string uri, bool addToHistory)
        {
            if (string.IsNullOrWhiteSpace(uri)) return;
            var decision = new DecisionHandlerDelegate { Uri = uri };
            OnNavigationStarted?.Invoke(this, decision);
            if (decision.Cancel) return;
            if (addToHistory || history.Count == 0) history.Add(uri);
            Show(uri);
        }

        void Show(string uri)
        {
            CurrentPage = Fetch(uri);
        }

        async Task<(int, string)> Fetch(string uri)
        {
            try
            {
                using (var http = new HttpClient(new HttpClientHandler { CookieContainer = cookies }))
                {
                    var request = new HttpRequestMessage(HttpMethod.Get, uri);
                    foreach (var h in LocalRegisteredHeaders) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (var response = await http.SendAsync(request).ConfigureAwait(false))
                        return ((int)response.StatusCode, await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            }
            catch (Exception e)
            {
                return (0, e.Message);
            }
        }
    }
}

namespace Xam.Plugin.WebView.Abstractions.Delegates
{
    public class DecisionHandlerDelegate : EventArgs
    {
        public string Uri { get; set; }
        /// <summary>Set by a handler to stop the navigation.</summary>
        public bool Cancel { get; set; }
    }
}
