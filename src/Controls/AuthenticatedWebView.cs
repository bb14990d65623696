/*
 * A web view that sends a bearer token header built from its JWT property and holds back
 * navigation until it has cleared the plugin's cookies once. The first navigation is cancelled and
 * its target is remembered. The first size allocation clears cookies and, when a target was
 * remembered, reloads.
 */
using System;
using Xam.Plugin.WebView.Abstractions;
using Xamarin.Forms;

namespace FENNORIX.Controls
{
    public class AuthenticatedWebView : FormsWebView
    {
        /// <summary>
        /// Every change rebuilds the local headers, even a change to empty, so an empty or
        /// whitespace token removes the Authorization header.
        /// </summary>
        public static readonly BindableProperty JWTProperty = BindableProperty.Create("JWT", typeof(string), typeof(AuthenticatedWebView), "", BindingMode.Default, null,  null, JWTChanged);
        string navigateToAfterClearing;
        /// <summary>
        /// Set before the cookie clear is awaited, so repeated size allocations start the clear
        /// only once; until it is set, every navigation is cancelled.
        /// </summary>
        bool cleared = false;

        public string JWT
        {
            get { return (string)GetValue(JWTProperty); }
            set { SetValue(JWTProperty, value); }
        }

        private static void JWTChanged(BindableObject bindable, object oldValue, object newValue)
        {
            AuthenticatedWebView webView = bindable as AuthenticatedWebView;
            if (webView == null)
                return;

            webView.LocalRegisteredHeaders.Clear();

            var jwt = (newValue as string);
            if (jwt != null && !string.IsNullOrWhiteSpace(jwt))
            {
                webView.LocalRegisteredHeaders.Add("Authorization", $"Bearer {jwt}");
            }
        }

        public AuthenticatedWebView() : base()
        {
            // Global headers are off, so requests carry only this control's local headers.
            EnableGlobalHeaders = false;
            OnNavigationStarted += AuthenticatedWebView_OnNavigationStarted;
        }

        private void AuthenticatedWebView_OnNavigationStarted(object sender, Xam.Plugin.WebView.Abstractions.Delegates.DecisionHandlerDelegate e)
        {
            if (!cleared)
            {
                e.Cancel = true;
                navigateToAfterClearing = e.Uri;
                Device.BeginInvokeOnMainThread(()=>Clear());
            }
        }

        public async void ClearCookies()
        {
            if (cleared) return;

            cleared = true;

            await ClearCookiesAsync();

            if (!string.IsNullOrWhiteSpace(navigateToAfterClearing))
            {
                Device.BeginInvokeOnMainThread(() => Reload());
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            ClearCookies();
        }
    }
}
