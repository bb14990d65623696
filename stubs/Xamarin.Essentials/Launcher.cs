// Stand-in for Xamarin.Essentials' Launcher, PhoneDialer, Email, Share and Map, as the phone app calls
// them. Written from the app's callers, not from the library's source. Nothing outside is opened here: each
// records what the phone would open (a URI, "tel:…", "mailto:…", "geo:…", or the share request) and returns.
// Email.Supported false plays a phone with no e-mail account: composing throws FeatureNotSupportedException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Launcher
    {
        /// <summary>The addresses opened, in order.</summary>
        public static readonly List<string> Opened = new List<string>();

        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            lock (Opened) Opened.Add(uri.ToString());
            return Task.CompletedTask;
        }

        /// <summary>Opens the address if it is one the phone can open (an absolute URI).</summary>
        public static async Task<bool> TryOpenAsync(string uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            if (!Uri.TryCreate(uri, UriKind.Absolute, out var parsed)) return false;
            await OpenAsync(parsed);
            return true;
        }
    }

    public static class PhoneDialer
    {
        /// <summary>The numbers dialled, in order, as "tel:…".</summary>
        public static readonly List<string> Dialed = new List<string>();

        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number)) throw new ArgumentNullException(nameof(number));
            lock (Dialed) Dialed.Add("tel:" + number);
        }
    }

    public static class Email
    {
        /// <summary>The messages composed, in order, as "mailto:to1,to2?subject=…&amp;body=…".</summary>
        public static readonly List<string> Composed = new List<string>();

        /// <summary>Whether the phone has an e-mail account to compose with.</summary>
        public static bool Supported = true;

        public static Task ComposeAsync(string subject, string body, params string[] to)
        {
            if (!Supported) throw new FeatureNotSupportedException();
            var mailto = "mailto:" + string.Join(",", (to ?? new string[0]).Where(a => !string.IsNullOrWhiteSpace(a)))
                + "?subject=" + Uri.EscapeDataString(subject ?? "") + "&body=" + Uri.EscapeDataString(body ?? "");
            lock (Composed) Composed.Add(mailto);
            return Task.CompletedTask;
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public static class Share
    {
        /// <summary>The share requests made, in order.</summary>
        public static readonly List<ShareRequestBase> Requests = new List<ShareRequestBase>();

        public static Task RequestAsync(ShareTextRequest request) => Record(request);

        public static Task RequestAsync(ShareFileRequest request) => Record(request);

        static Task Record(ShareRequestBase request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            lock (Requests) Requests.Add(request);
            return Task.CompletedTask;
        }
    }

    public static class Map
    {
        /// <summary>The places shown in the maps app, in order, as "geo:lat,lon?q=name".</summary>
        public static readonly List<string> Opened = new List<string>();

        public static Task OpenAsync(double latitude, double longitude, MapLaunchOptions options)
        {
            var geo = string.Format(CultureInfo.InvariantCulture, "geo:{0},{1}", latitude, longitude);
            if (!string.IsNullOrEmpty(options?.Name)) geo += "?q=" + Uri.EscapeDataString(options.Name);
            lock (Opened) Opened.Add(geo);
            return Task.CompletedTask;
        }
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
    }

    public abstract class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }
        public string Uri { get; set; }
        public string Subject { get; set; }
    }

    public class ShareFileRequest : ShareRequestBase
    {
        public ShareFile File { get; set; }
    }

    public class ShareFile
    {
        public ShareFile(string fullPath) { FullPath = fullPath; }

        public string FullPath { get; }
    }
}
