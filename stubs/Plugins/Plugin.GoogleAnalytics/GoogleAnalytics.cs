// Stand-in for Plugin.GoogleAnalytics (GoogleAnalytics.Current.Tracker). Written from the app's callers
// (SendView, SendEvent, SendException), not from the library's source. Nothing is sent anywhere: each hit
// is only kept in memory as a line of text, and no call ever throws.
using System;
using System.Collections.Generic;

namespace Plugin.GoogleAnalytics
{
    public sealed class GoogleAnalytics
    {
        public static GoogleAnalytics Current { get; } = new GoogleAnalytics();

        public Tracker Tracker { get; } = new Tracker();
    }

    public sealed class Tracker
    {
        /// <summary>The hits recorded so far, e.g. "view: MainPage", "event: Login/Logging in as Guest/".</summary>
        public List<string> Hits { get; } = new List<string>();

        public void SendView(string screenName) => Record("view: " + screenName);

        public void SendEvent(string category, string action, string label = null, long value = 0) =>
            Record($"event: {category}/{action}/{label}");

        public void SendException(Exception exception, bool isFatal) =>
            Record($"exception: {exception?.GetType().Name}{(isFatal ? " (fatal)" : "")}");

        void Record(string hit)
        {
            lock (Hits) Hits.Add(hit);
        }
    }
}
