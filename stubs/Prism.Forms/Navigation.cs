// Stand-in for Prism (Prism.Common, Prism.Navigation: parameters, navigation service, page-aware interfaces), written from the app's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Common
{
    /// <summary>Ordered key/value list; keys compare ordinally, values convert to the type asked for.</summary>
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        protected ParametersBase() { }

        /// <summary>Reads a query such as "?id=3&amp;title=x".</summary>
        protected ParametersBase(string query)
        {
            foreach (var pair in (query ?? "").TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split(new[] { '=' }, 2);
                Add(Uri.UnescapeDataString(kv[0]), kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : null);
            }
        }

        public object this[string key] => entries.FirstOrDefault(e => e.Key == key).Value;

        public void Add(string key, object value) => entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => entries.Any(e => e.Key == key);

        /// <summary>The value converted to T, or default(T) when the key is missing.</summary>
        public T GetValue<T>(string key) => TryGetValue(key, out T value) ? value : default;

        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var e in entries.Where(e => e.Key == key))
                if (TryConvert(e.Value, out value))
                    return true;
            value = default;
            return false;
        }

        static bool TryConvert<T>(object source, out T value)
        {
            value = default;
            if (source is T t) { value = t; return true; }
            if (source == null) return !typeof(T).IsValueType || Nullable.GetUnderlyingType(typeof(T)) != null;
            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                value = (T)(target.IsEnum
                    ? (source is string s ? Enum.Parse(target, s, true) : Enum.ToObject(target, source))
                    : Convert.ChangeType(source, target, CultureInfo.InvariantCulture));
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Prism.Navigation
{
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        object this[string key] { get; }

        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    public class NavigationParameters : ParametersBase, INavigationParameters
    {
        public NavigationParameters() { }

        public NavigationParameters(string query) : base(query) { }
    }

    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    public class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }

        public Exception Exception { get; set; }
    }

    /// <summary>Called on a page's view model after the page is shown (To) or left (From).</summary>
    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }

    /// <summary>Called once on a new page's view model, before the page is shown.</summary>
    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    /// <summary>Called when a page is removed for good.</summary>
    public interface IDestructible
    {
        void Destroy();
    }

    public interface INavigationService
    {
        /// <summary>
        /// "/A/B" replaces the whole app (MainPage); "A/B" goes on from the current page. After a
        /// NavigationPage the next page is pushed into it, after a FlyoutPage it becomes the Detail,
        /// otherwise it is pushed modally. "A?key=value" adds parameters for that page.
        /// </summary>
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null);

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null);

        Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null);
    }

    /// <summary>Navigation from one page (or, with no page, from the application).</summary>
    public class PageNavigationService : INavigationService
    {
        readonly IContainerProvider container;
        readonly Page page;
        /// <summary>Set while this service pops pages itself, so the Popped hook does not repeat the calls.</summary>
        static int popping;
        static readonly ConditionalWeakTable<NavigationPage, object> hooked = new ConditionalWeakTable<NavigationPage, object>();

        public PageNavigationService(IContainerProvider container, Page page)
        {
            this.container = container;
            this.page = page;
        }

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null)
            => Run(name, () => Navigate(name, parameters));

        /// <summary>
        /// The parameters here carry no navigation mode, while Prism adds an internal entry so that
        /// GetNavigationMode can tell a back navigation from a new one; the same holds for
        /// NavigateAsync and GoBackToRootAsync.
        /// </summary>
        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null)
            => Run("back", () => GoBack(parameters ?? new NavigationParameters()));

        public Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null)
            => Run("root", () => GoBackToRoot(parameters ?? new NavigationParameters()));

        static async Task<INavigationResult> Run(string what, Func<Task<bool>> navigation)
        {
            try
            {
                return new NavigationResult { Success = await navigation() };
            }
            catch (Exception e)
            {
                // As in Prism the failure is handed back in the result; it is also logged, as a device would.
                Console.Error.WriteLine($"Navigation '{what}' failed: {e}");
                return new NavigationResult { Exception = e };
            }
        }

        /// <summary>
        /// The page being left is never asked whether it may go, unlike Prism, which first checks
        /// IConfirmNavigation and IConfirmNavigationAsync on the page and its view model and
        /// cancels the navigation when they refuse.
        /// </summary>
        async Task<bool> Navigate(string name, INavigationParameters parameters)
        {
            var path = name.Trim();
            var scheme = path.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
            {
                var slash = path.IndexOf('/', scheme + 3);
                path = slash < 0 ? "/" : path.Substring(slash);
            }
            var app = Application.Current;
            var absolute = path.StartsWith("/") || app.MainPage == null;
            var segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length == 0)
                return false;

            var from = CurrentPage();
            var replaced = new List<Page>();
            var created = new List<(Page Page, INavigationParameters Parameters)>();
            // For absolute navigation the new root becomes MainPage once built, or before a modal push needs it.
            Page newRoot = null;
            async Task ShowRoot()
            {
                if (app.MainPage != null)
                {
                    replaced.Add(app.MainPage);
                    replaced.AddRange(app.MainPage.Navigation.ModalStack);
                    for (var i = app.MainPage.Navigation.ModalStack.Count; i > 0; i--)
                        await app.MainPage.Navigation.PopModalAsync(false);
                }
                app.MainPage = newRoot;
                newRoot = null;
            }
            foreach (var segment in segments)
            {
                var query = segment.IndexOf('?');
                var segmentParameters = new NavigationParameters(query < 0 ? null : segment.Substring(query));
                if (parameters != null)
                    foreach (var p in parameters)
                        segmentParameters.Add(p.Key, p.Value);
                var newPage = (Page)container.Resolve(typeof(object), query < 0 ? segment : segment.Substring(0, query));
                if (ViewModelLocator.GetAutowireViewModel(newPage) == null)
                    ViewModelLocator.SetAutowireViewModel(newPage, true);
                // Only IInitialize is called here; Prism also awaits IInitializeAsync on the new
                // page and its view model before showing it.
                Call<IInitialize>(newPage, a => a.Initialize(segmentParameters));

                if (created.Count == 0 && absolute)
                {
                    newRoot = newPage;
                }
                else
                {
                    var parent = created.Count > 0 ? created[created.Count - 1].Page : page ?? from;
                    if (parent.Parent is FlyoutPage flyoutOwner && flyoutOwner.Flyout == parent)
                        parent = flyoutOwner;
                    var nav = parent as NavigationPage ?? parent.Parent as NavigationPage;
                    if (parent is FlyoutPage flyout)
                    {
                        if (flyout.Detail != null)
                            replaced.Add(flyout.Detail);
                        flyout.Detail = newPage;
                        // The flyout is always closed here, whereas Prism lets the FlyoutPage or
                        // its view model choose through IFlyoutPageOptions.
                        flyout.IsPresented = false;
                    }
                    else if (nav != null && !(newPage is NavigationPage))
                    {
                        Hook(nav);
                        // Every push and pop in this stub passes false for animation, so page
                        // changes never animate, whereas Prism animates them unless told
                        // otherwise.
                        await nav.PushAsync(newPage, false);
                    }
                    else
                    {
                        if (newRoot != null)
                            await ShowRoot();
                        await app.MainPage.Navigation.PushModalAsync(newPage, false);
                    }
                }
                created.Add((newPage, segmentParameters));
            }
            if (newRoot != null)
                await ShowRoot();

            if (from != null)
                Call<INavigatedAware>(from, a => a.OnNavigatedFrom(created[0].Parameters));
            foreach (var c in created)
                Call<INavigatedAware>(c.Page, a => a.OnNavigatedTo(c.Parameters));
            foreach (var old in replaced)
                Destroy(old);
            return true;
        }

        async Task<bool> GoBack(INavigationParameters parameters)
        {
            var app = Application.Current;
            var current = page ?? CurrentPage();
            var nav = current as NavigationPage ?? current?.Parent as NavigationPage;
            var root = (Page)nav ?? current;
            Page popped;
            popping++;
            try
            {
                if (nav != null && nav.Navigation.NavigationStack.Count > 1)
                    popped = await nav.PopAsync(false);
                else if (app.MainPage != null && app.MainPage.Navigation.ModalStack.Contains(root))
                    popped = await app.MainPage.Navigation.PopModalAsync(false);
                else
                    return false;
            }
            finally
            {
                popping--;
            }
            Call<INavigatedAware>(Top(popped), a => a.OnNavigatedFrom(parameters));
            Call<INavigatedAware>(CurrentPage(), a => a.OnNavigatedTo(parameters));
            Destroy(popped);
            return true;
        }

        async Task<bool> GoBackToRoot(INavigationParameters parameters)
        {
            var current = page ?? CurrentPage();
            var nav = current as NavigationPage ?? current?.Parent as NavigationPage;
            if (nav == null || nav.Navigation.NavigationStack.Count < 2)
                return false;
            var removed = nav.Navigation.NavigationStack.Skip(1).Reverse().ToList();
            popping++;
            try
            {
                await nav.PopToRootAsync(false);
            }
            finally
            {
                popping--;
            }
            Call<INavigatedAware>(Top(removed[0]), a => a.OnNavigatedFrom(parameters));
            Call<INavigatedAware>(nav.RootPage, a => a.OnNavigatedTo(parameters));
            foreach (var p in removed)
                Destroy(p);
            return true;
        }

        /// <summary>A page popped by the system back button gets the same calls as GoBackAsync.</summary>
        static void Hook(NavigationPage nav)
        {
            if (hooked.TryGetValue(nav, out _))
                return;
            hooked.Add(nav, null);
            nav.Popped += (s, e) =>
            {
                if (popping > 0)
                    return;
                var parameters = new NavigationParameters();
                Call<INavigatedAware>(Top(e.Page), a => a.OnNavigatedFrom(parameters));
                Call<INavigatedAware>(Top(nav), a => a.OnNavigatedTo(parameters));
                Destroy(e.Page);
            };
        }

        /// <summary>The page on screen: the top modal page, else MainPage, followed down NavigationPage and FlyoutPage detail.</summary>
        public static Page CurrentPage()
        {
            var main = Application.Current?.MainPage;
            return main == null ? null : Top(main.Navigation.ModalStack.LastOrDefault() ?? main);
        }

        static Page Top(Page p)
        {
            while (true)
            {
                if (p is NavigationPage nav && nav.CurrentPage != null)
                    p = nav.CurrentPage;
                else if (p is FlyoutPage flyout && flyout.Detail != null)
                    p = flyout.Detail;
                else
                    return p;
            }
        }

        /// <summary>Destroys a page and every page it holds, innermost first.</summary>
        static void Destroy(Page p)
        {
            if (p is NavigationPage nav)
                foreach (var child in nav.Navigation.NavigationStack.Reverse().ToList())
                    Destroy(child);
            else if (p is FlyoutPage flyout)
            {
                if (flyout.Detail != null) Destroy(flyout.Detail);
                if (flyout.Flyout != null) Destroy(flyout.Flyout);
            }
            // Only IDestructible is called here; Prism's page teardown then also clears the page's
            // Behaviors and sets its BindingContext to null, so view models here stay attached to
            // destroyed pages.
            Call<IDestructible>(p, d => d.Destroy());
        }

        /// <summary>Calls the interface on the page and on its view model.</summary>
        static void Call<T>(Page p, Action<T> action) where T : class
        {
            if (p is T onPage)
                action(onPage);
            if (p?.BindingContext is T onViewModel && !ReferenceEquals(p.BindingContext, p))
                action(onViewModel);
        }
    }
}
