/*
 * Wraps every call the app makes to its WordPress-based backend and to the Facebook and Instagram
 * feeds, turning server DTOs into model objects inside a ServerResponse that carries a status
 * instead of throwing. InitAsync must finish first: it restores credentials and user from
 * SecureStorage, sets the flag that Client, CurrentUser and NeedsLogin check, and falls back to a
 * guest session. Most calls go through AuthenticatedRequest, which adds the JWT bearer header for
 * non-guests, re-logs in once on 401/403 and reads paging headers; AuthenticatedMultipageList uses
 * those headers to walk every page. Credentials, user, HttpClient and the brand cache are static
 * state shared by all callers.
 */
using FENNORIX.Model;
using FENNORIX.ServerComm.Data;
using FENNORIX.ServerComm.Data.Instagram;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using WordPressPCL;
using Xamarin.Essentials;
using Extensions = FENNORIX.Model.Extensions;

namespace FENNORIX.ServerComm
{
    /// <summary>
    /// Every field here is static, so one session, one HttpClient and one brand cache serve the
    /// whole process. Client, CurrentUser and NeedsLogin throw until InitAsync has set the
    /// initialized flag.
    /// </summary>
    public static class ServerManager
    {
        const bool DUMMY_LOGIN = false;
        const bool DEBUG = true;
        /// <summary>
        /// Set once by InitAsync after stored data is loaded and never cleared, so Logout does not
        /// require running InitAsync again.
        /// </summary>
        private static bool inited = false;
        private const string CREDENTIALS_STORAGE_KEY = "credentials";
        private const string USER_STORAGE_KEY = "user";
        private const string UNINITIALIZED_ERROR_MESSAGE = "ServerManager Not Initialized";
        private static HttpClient _client = null;
        private static User _currentUser = null;
        /// <summary>
        /// Raised by Logout. InitAsync subscribes a handler that unregisters push notifications, so
        /// every logout, including the automatic ones in AuthenticatedRequest, also unregisters.
        /// </summary>
        public static event Action OnUnauthorized;
        /// <summary>
        /// Compared against each item's Postlang to drop posts in the other language. It follows
        /// TwoLetterLang: an Italian culture gives "ITALIANO", any other culture gives "ENGLISH".
        /// </summary>
        private static string LangFilter => TwoLetterLang == "it" ? "ITALIANO" : "ENGLISH";
        public static string TwoLetterLang
        {
            get
            {
                // Any culture other than Italian collapses to "en"; for example "de-DE" yields
                // "de" and then "en". This keeps the lang query parameters and LangFilter limited
                // to two values.
                var s = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLower();

                if (s == "it")
                {
                    return "it";
                }
                else
                {
                    return "en";
                }
            }
        }
        /// <summary>
        /// The in-flight brand fetch that concurrent GetBrandsListAsync callers await together;
        /// null when no fetch is running.
        /// </summary>
        private static Task<ServerResponse<List<Brand>>> brandsTask = null;
        /// <summary>
        /// Once filled with at least one brand it is returned for the rest of the process lifetime;
        /// nothing here clears it.
        /// </summary>
        private static List<Brand> brandsCache = null;
        #region Initialization
        private static HttpClient Client
        {
            get
            {
                if (!inited)
                {
                    throw new Exception(UNINITIALIZED_ERROR_MESSAGE);
                }

                if(_client == null)
                {
                    // Created lazily on first use after initialization and then reused for every
                    // request made through Client. The one-minute timeout applies to all of them,
                    // and a timeout surfaces as an exception that the request helpers turn into an
                    // Error status.
                    _client = new HttpClient() { Timeout = TimeSpan.FromMinutes(1) };
                }

                return _client;
            }
        }
        /// <summary>
        /// Null means no session, which is what NeedsLogin reports. A guest session holds an empty
        /// UserCredentials with no JWT.
        /// </summary>
        private static UserCredentials CurrentCredentials { get; set; }
        public static User CurrentUser
        {
            get
            {
                if (!inited)
                {
                    throw new Exception(UNINITIALIZED_ERROR_MESSAGE);
                }

                return _currentUser;
            }
            private set
            {
                _currentUser = value;
            }
        }
        /// <summary>
        /// Null when there is no session; for a guest it is whatever the empty credentials hold.
        /// </summary>
        public static string CurrentToken => CurrentCredentials?.JWT;
        public static async Task InitAsync()
        {
            // A second call returns at once, so the OnUnauthorized handler below is subscribed
            // only once per process.
            if (inited)
                return;

            // Stored data is read before the flag is set. The flag must be set before the
            // CurrentUser check below, because that getter throws while uninitialized.
            await LoadStoredData();

            inited = true;
            OnUnauthorized += async () => await App.UnregisterForNotificationsAsync();

            // A fresh install, a Logout or unreadable storage leaves one of the two values null
            // and starts a new guest session. A stored guest session has both values and takes the
            // register branch like a real user.
            if (CurrentCredentials == null || CurrentUser == null)
            {
                await App.UnregisterForNotificationsAsync();
                await LoginAsGuestAsync();
            }
            else
            {
                await App.RegisterForNotificationsAsync();
            }
        }

        private static async Task LoadStoredData()
        {
            try
            {
                // Any exception here, from reading storage or from deserializing a missing or
                // malformed entry, goes to the catch, which clears both values so a half-restored
                // session is never kept.
                CurrentCredentials = JsonConvert.DeserializeObject<UserCredentials>(await SecureStorage.GetAsync(CREDENTIALS_STORAGE_KEY));
                CurrentUser = JsonConvert.DeserializeObject<User>(await SecureStorage.GetAsync(USER_STORAGE_KEY));
            }
            catch (Exception ex)
            {
                // Reported to analytics as non-fatal; startup then continues as if nothing had
                // been stored.
                Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendException(ex, false);
                CurrentCredentials = null;
                CurrentUser = null;
            }
        }

        #endregion

        #region User Managment
        public static bool NeedsLogin
        {
            get
            {
                if (!inited)
                {
                    throw new Exception(UNINITIALIZED_ERROR_MESSAGE);
                }

                // Guests have a non-null empty credentials object, so this is false for them; only
                // a session that is missing or logged out needs a login.
                return CurrentCredentials == null;
            }
        }

        /// <summary>
        /// Exchanges username and password for a JWT and then loads the profile.
        /// AuthenticatedRequest also uses this as its token refresh, passing the stored credentials
        /// back in. The passed credentials object is changed in place and becomes
        /// CurrentCredentials.
        /// </summary>
        public static async Task<ServerResponse<User>> LoginAsync(UserCredentials credentials)
        {
            try
            {
                var content = new StringContent(
                    JsonConvert.SerializeObject(
                        new UserAndPass()
                        {
                            username = credentials.Username,
                            password = credentials.Password
                        }
                    ),
                    Encoding.UTF8,
                    "application/json"
                );

                // A 403 from the token endpoint is reported as Unauthorized and any other failure
                // code as Error. Both clear secure storage but leave the in-memory credentials and
                // user as they were.
                var res = await Client.PostAsync(ServerStrings.Host("https://www.storeportal.example/wp-json/jwt-auth/v1/token"), content);

                if (!res.IsSuccessStatusCode)
                {
                    RemoveStoredData();

                    return new ServerResponse<User>(res.StatusCode == System.Net.HttpStatusCode.Forbidden ? ServerStatus.Unauthorized : ServerStatus.Error);
                }

                var json = await res.Content.ReadAsStringAsync();

                var token = JsonConvert.DeserializeObject<TokenResponse>(json);

                // The JWT is stored on the credentials before the profile fetch because
                // AuthenticatedRequest reads the token from CurrentCredentials.
                credentials.JWT = token.token;
                CurrentCredentials = credentials;

                // The token is only kept if the user profile can also be fetched, without another
                // refresh. UpdateCurrentUserAsync is what writes both values to secure storage.
                if (!await UpdateCurrentUserAsync(false))
                {
                    // The throw lands in the catch below, so a valid token without a readable
                    // profile yields Error and clears storage.
                    throw new Exception("Unable to get user data");
                }

                // Registration happens only after the profile has been fetched and saved.
                await App.RegisterForNotificationsAsync();

                return new ServerResponse<User>(CurrentUser, ServerStatus.OK);
            }
            catch (Exception ex)
            {
                // Covers network errors, timeouts, a token body that fails to deserialize and the
                // missing-profile case above; all of them return Error after clearing storage.
                RemoveStoredData();

                return new ServerResponse<User>(ServerStatus.Error);
            }
        }

        /// <summary>
        /// Loads the logged-in user's profile and replaces CurrentUser with it. LoginAsync passes
        /// false so that a 401/403 here cannot call LoginAsync again through AuthenticatedRequest
        /// and loop. The default true lets other callers refresh the token once.
        /// </summary>
        private static async Task<bool> UpdateCurrentUserAsync(bool refreshable = true)
        {
            var res = await AuthenticatedRequest<ServerUser>(HttpMethod.Get, ServerStrings.UserData, null, refreshable);

            if (res.Status != ServerStatus.OK)
            {
                return false;
            }

            // The response is cast to its payload through ServerResponse's own conversion
            // operator.
            var su = (ServerUser)res;
            // A null or empty avatar collection gives ""; otherwise the last entry in enumeration
            // order is used. Every other field comes straight from the server profile.
            CurrentUser = new User()
            {
                Id = su.Id,
                Email = su.Email,
                Name = su.FirstName,
                Surname = su.LastName,
                Nickname = su.Nickname,
                AvatarImageUrl = su.AvatarUrls?.LastOrDefault().Value?.ToString() ?? "",
                Type = su.UserType,
            };

            // Persists both the credentials holding the new token and the new profile, so the next
            // launch restores this session.
            await SaveStoredDataAsync();

            return true;
        }

        public static async Task<User> LoginAsGuestAsync()
        {
            // Empty credentials have no JWT, so AuthenticatedRequest sends guest requests without
            // an Authorization header and never tries to refresh them.
            CurrentCredentials = new UserCredentials();

            // The guest user has no Id; GetUserCards therefore tries a profile refresh before it
            // can continue.
            CurrentUser = new User()
            {
                Email = "",
                AvatarImageUrl = "guest_portrait",
                Name = "",
                Surname = "",
                Nickname = "Guest",
                Type = User.UserType.Guest
            };

            await SaveStoredDataAsync();

            return CurrentUser;
        }

        /// <summary>
        /// Clears the session in memory and in storage without starting a guest session. While
        /// CurrentUser is null, each later AuthenticatedRequest fails its guard, calls Logout again
        /// and returns Unauthorized, until LoginAsync or LoginAsGuestAsync runs.
        /// </summary>
        public static void Logout()
        {
            CurrentCredentials = null;
            CurrentUser = null;
            RemoveStoredData();
            OnUnauthorized?.Invoke();
        }
        #endregion

        #region Associations
        /// <summary>
        /// Makes two sequential requests. If the first fails, its status is returned and the second
        /// is never sent. In the combined list, shops come before showrooms.
        /// </summary>
        public static async Task<ServerResponse<List<GenericReducedElement>>> GetUserElementsAsync()
        {
            var myShops = await AuthenticatedRequest<List<GenericReducedElement>>(HttpMethod.Get, ServerStrings.MyShopsList + "?lang=" + TwoLetterLang);
            if (myShops.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<GenericReducedElement>>(myShops.Status);
            }
            var myShowrooms = await AuthenticatedRequest<List<GenericReducedElement>>(HttpMethod.Get, ServerStrings.MyShowroomsList + "?lang=" + TwoLetterLang);
            if (myShowrooms.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<GenericReducedElement>>(myShowrooms.Status);
            }
            var result = new List<GenericReducedElement>();
            result.AddRange(myShops.Response);
            result.AddRange(myShowrooms.Response);
            return new ServerResponse<List<GenericReducedElement>>(result, ServerStatus.OK);
        }
        /// <summary>
        /// Returns the first shop, or failing that the first showroom, whose language matches
        /// LangFilter. The payload is typed as object, so callers must test whether it is a Shop or
        /// a Showroom. No match returns OK with a null payload.
        /// </summary>
        public static async Task<ServerResponse<object>> GetElementOfUser(string UserId)
        {
            var elementsResponse = await AuthenticatedRequest<UserElements>(HttpMethod.Get, ServerStrings.GetUserElements(UserId));
            if (elementsResponse.Status != ServerStatus.OK)
            {
                return new ServerResponse<object>(elementsResponse.Status);
            }
            // Details are fetched one id at a time and the loop stops at the first language match,
            // so the cost grows with the number of ids checked. Any failed fetch aborts the whole
            // lookup.
            foreach (var id in elementsResponse.Response.ShopIds)
            {
                var shop = await AuthenticatedRequest<ServerShop>(HttpMethod.Get, $"{ServerStrings.GetShopDetail($"{id}")}?_embed");
                if (shop.Status != ServerStatus.OK)
                {
                    return new ServerResponse<object>(shop.Status);
                }
                // The ids cover every language version, so the language check decides which one is
                // returned.
                if (shop.Response.Postlang == LangFilter)
                {
                    return new ServerResponse<object>(shop.Response.ToShop(), ServerStatus.OK);
                }
            }
            foreach (var id in elementsResponse.Response.ShowroomIds)
            {
                var showroom = await AuthenticatedRequest<ServerShowroom>(HttpMethod.Get, $"{ServerStrings.GetShowroomDetail($"{id}")}?_embed");
                if (showroom.Status != ServerStatus.OK)
                {
                    return new ServerResponse<object>(showroom.Status);
                }
                if (showroom.Response.Postlang == LangFilter)
                {
                    return new ServerResponse<object>(showroom.Response.ToShowroom(), ServerStatus.OK);
                }
            }
            return new ServerResponse<object>(null, ServerStatus.OK);
        }
        /// <summary>
        /// Returns the image URLs of the cards for the current user's association. CurrentUser must
        /// be non-null because its Id is read directly.
        /// </summary>
        public static async Task<ServerResponse<List<string>>> GetUserCards()
        {
            if (!CurrentUser.Id.HasValue)
            {
                // The refresh runs only when the Id is missing. Error is returned if the refresh
                // fails or if the refreshed profile still has no Id.
                if (!await UpdateCurrentUserAsync() || !CurrentUser.Id.HasValue)
                {
                    return new ServerResponse<List<string>>(ServerStatus.Error);
                }
            }

            var uid = CurrentUser.Id.Value;
            var elementsResponse = await AuthenticatedRequest<UserElements>(HttpMethod.Get, ServerStrings.GetUserElements(uid.ToString()));
            if (elementsResponse.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<string>>(elementsResponse.Status);
            }

            // The cards are looked up by IdAssociato from the elements response, not by the user's
            // own Id.
            var cardsResponse = await AuthenticatedRequest<List<UserCard>>(HttpMethod.Get, ServerStrings.GetUserCards(elementsResponse.Response.IdAssociato.ToString()));
            if (cardsResponse.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<string>>(cardsResponse.Status);
            }
            return new ServerResponse<List<string>>(cardsResponse.Response.Select(c => c.ImageUrl).ToList(), ServerStatus.OK);
        }
        #endregion

        #region Retail

        /// <summary>
        /// filterCategory is appended raw after "&amp;", so it must already be a query fragment
        /// such as "key=value". An empty string leaves a trailing "&amp;".
        /// </summary>
        public static async Task<ServerResponse<List<Shop>>> GetShopsListAsync(string filterCategory)
        {
            var response = await AuthenticatedRequest<List<ReducedServerShop>>(HttpMethod.Get, ServerStrings.ShopsList + "?lang=" + TwoLetterLang + "&" + filterCategory);

            if (response.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Shop>>(response.Status);
            }

            return new ServerResponse<List<Shop>>(response.Response.ConvertAll(s => s.ToShop()), ServerStatus.OK);
        }

        public static async Task<ServerResponse<Shop>> GetShopDetailAsync(string Id)
        {
            // The _fields list limits the payload to what ToShop reads; a field the conversion
            // needs must also be listed here.
            var serverShop = await AuthenticatedRequest<ServerShop>(HttpMethod.Get,  ServerStrings.GetShopDetail(Id) + "?_embed=wp:featuredmedia&_view&_fields=id,cbilink_facebook,cbilink_instagram,cbilink_external,title,content,_embedded,store_gallery,infostore_fields,cbilink_phone,cbilink_mail,logo_store,brand_taxcbi,shopnow_link,postlang");

            if (serverShop.Status != ServerStatus.OK)
            {
                return new ServerResponse<Shop>(serverShop.Status);
            }

            // The shop is converted with the full brand list, so a brand-list failure fails the
            // whole detail call even though the shop itself loaded.
            var serverBrands = await GetBrandsListAsync();
            if (serverBrands.Status != ServerStatus.OK)
            {
                return new ServerResponse<Shop>(serverBrands.Status);
            }

            return new ServerResponse<Shop>(serverShop.Response.ToShop(serverBrands.Response), ServerStatus.OK);
        }

        public static async Task<ServerResponse<List<Showroom>>> GetShowroomsListAsync()
        {
            // Fetched with a single request rather than AuthenticatedMultipageList; the language
            // is picked through the lang query parameter.
            var response = await AuthenticatedRequest<List<ReducedServerShowroom>>(HttpMethod.Get, ServerStrings.ShowroomsList + "?lang=" + TwoLetterLang);

            if (response.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Showroom>>(response.Status);
            }

            return new ServerResponse<List<Showroom>>(response.Response.ConvertAll(s => s.ToShowroom()), ServerStatus.OK);
        }

        public static async Task<ServerResponse<Showroom>> GetShowroomDetailAsync(string Id)
        {
            // Unlike GetShopDetailAsync, this call needs no brand list.
            var serverShowroom = await AuthenticatedRequest<ServerShowroom>(HttpMethod.Get,  ServerStrings.GetShowroomDetail(Id) + "?_embed");

            if (serverShowroom.Status != ServerStatus.OK)
            {
                return new ServerResponse<Showroom>(serverShowroom.Status);
            }

            return new ServerResponse<Showroom>(serverShowroom.Response.ToShowroom(), ServerStatus.OK);
        }

        #endregion

        #region Brands
        /// <summary>
        /// Concurrent callers share one PopulateBrandsCacheAsync task. The field is reset after
        /// each await, so a failed fetch is retried on the next call rather than cached.
        /// </summary>
        public static async Task<ServerResponse<List<Brand>>> GetBrandsListAsync()
        {
            if (brandsTask == null)
            {
                brandsTask = PopulateBrandsCacheAsync();
            }

            var res = await brandsTask;
            // Whichever awaiting caller resumes first clears the field. A caller arriving after
            // that starts a new task, which returns the filled cache at once.
            brandsTask = null;
            return res;
        }

        private static async Task<ServerResponse<List<Brand>>> PopulateBrandsCacheAsync()
        {
            // The cache counts as filled only when it is non-empty, so an empty brand list from
            // the server causes a refetch on every call.
            if (brandsCache != null && brandsCache.Count > 0)
            {
                return new ServerResponse<List<Brand>>(brandsCache, ServerStatus.OK);
            }
            // per_page is large, but AuthenticatedMultipageList still follows X-WP-TotalPages if
            // the server caps the page size.
            var serverBrands = await AuthenticatedMultipageList<ServerBrand>(ServerStrings.BrandsList + "?_fields=id,name&per_page=9999");

            if (serverBrands.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Brand>>(serverBrands.Status);
            }

            // The conversion runs on a thread-pool thread. Logo is always empty and HTML is
            // stripped from names. Every caller receives this same list instance, so a caller that
            // changes it also changes the cache.
            brandsCache = await Task.Run(() => serverBrands.Response.ConvertAll(b => new Brand() { Id = b.Id, Logo = "", Name = b.Name.StripHtml() }));

            return new ServerResponse<List<Brand>>(brandsCache, ServerStatus.OK);
        }

        public static async Task<ServerResponse<List<Shop>>> GetShopsForBrandAsync(string brandId)
        {
            // All pages for the brand are fetched first and the language filter runs afterwards on
            // the client, so the server's totals also count posts in the other language.
            var serverShops = await AuthenticatedMultipageList<ServerShop>(ServerStrings.ExtendedShopsList + $"?_embed&brand_taxcbi={brandId}&per_page=100");

            if (serverShops.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Shop>>(serverShops.Status);
            }

            var filtered = serverShops.Response.Where((s) => s.Postlang == LangFilter).ToList();

            return new ServerResponse<List<Shop>>(filtered.ConvertAll(s => s.ToShop()), ServerStatus.OK);
        }

        public static async Task<ServerResponse<List<Showroom>>> GetShowroomsForBrandAsync(string brandId)
        {
            // Mirrors GetShopsForBrandAsync for showrooms: all pages are fetched, then filtered by
            // language.
            var serverShowrooms = await AuthenticatedMultipageList<ServerShowroom>(ServerStrings.ExtendedShowroomsList + $"?_embed&brand_taxcbi={brandId}&per_page=100");

            if (serverShowrooms.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Showroom>>(serverShowrooms.Status);
            }

            var filtered = serverShowrooms.Response.Where((s) => s.Postlang == LangFilter).ToList();

            return new ServerResponse<List<Showroom>>(filtered.ConvertAll(s => s.ToShowroom()), ServerStatus.OK);
        }
        #endregion

        #region Affiliations


        public static async Task<ServerResponse<List<Affiliation>>> GetAffiliationsListAsync()
        {
            // All pages are fetched across every category and then filtered to the current
            // language.
            var serverAffiliations = await AuthenticatedMultipageList<ServerAffiliation>(ServerStrings.AffiliationsList + "?_embed&per_page=100");

            if (serverAffiliations.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Affiliation>>(serverAffiliations.Status);
            }

            var filtered = serverAffiliations.Response.Where((s) => s.Postlang == LangFilter).ToList();

            return new ServerResponse<List<Affiliation>>(filtered.ConvertAll(s => s.ToAffiliation()), ServerStatus.OK);
        }

        public static async Task<ServerResponse<List<AffiliationCategory>>> GetAffiliationCategoriesListAsync()
        {
            // Categories also carry Postlang and are filtered the same way as posts.
            var serverAffiliations = await AuthenticatedMultipageList<ServerAffiliationCategory>(ServerStrings.AffiliationCategoriesList + "?per_page=100");

            if (serverAffiliations.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<AffiliationCategory>>(serverAffiliations.Status);
            }

            var filtered = serverAffiliations.Response.Where((s) => s.Postlang == LangFilter).ToList();

            return new ServerResponse<List<AffiliationCategory>>(filtered.ConvertAll(s => s.ToAffiliationCategory()), ServerStatus.OK);
        }

        /// <summary>
        /// With this function, you get all the affiliation categories with all the abridged (Affiliation class instead of ServerAffiliation) affiliations they contains
        /// </summary>
        /// <returns></returns>
        public static async Task<ServerResponse<List<AffiliationCategory>>> GetExtendedAffiliationCategoriesListAsync()
        {
            // Sends one affiliation request per category, one after another. The first failure
            // discards everything and returns its status. On success the original category objects
            // have their Affiliations filled in and the same response is returned.
            var res = await GetAffiliationCategoriesListAsync();

            if (res.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<AffiliationCategory>>(res.Status);
            }

            foreach (var cat in res.Response)
            {
                var affRes = await GetAffiliationsForCategoryAsync(cat.Id);

                if (affRes.Status != ServerStatus.OK)
                {
                    return new ServerResponse<List<AffiliationCategory>>(affRes.Status);
                }

                cat.Affiliations = affRes.Response;
            }

            return res;
        }

        public static async Task<ServerResponse<List<Affiliation>>> GetAffiliationsForCategoryAsync(string categoryId)
        {
            // The taxonomy query parameter limits the results to one category; the language is
            // filtered afterwards as in the other lists.
            var serverAffiliations = await AuthenticatedMultipageList<ServerAffiliation>(ServerStrings.AffiliationsList + $"?_embed&tax-convenzioni_fennorix={categoryId}&per_page=100");

            if (serverAffiliations.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Affiliation>>(serverAffiliations.Status);
            }

            var filtered = serverAffiliations.Response.Where((s) => s.Postlang == LangFilter).ToList();

            return new ServerResponse<List<Affiliation>>(filtered.ConvertAll(s => s.ToAffiliation()), ServerStatus.OK);
        }
        #endregion

        #region Partners

        public static async Task<ServerResponse<List<Partner>>> GetPartnersListAsync()
        {
            // All partner pages are fetched, then only those matching LangFilter are converted.
            var serverPartners = await AuthenticatedMultipageList<ServerPartner>(ServerStrings.PartnersList + "?_embed&per_page=100");

            if (serverPartners.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Partner>>(serverPartners.Status);
            }

            var filtered = serverPartners.Response.Where((s) => s.Postlang == LangFilter).ToList();

            return new ServerResponse<List<Partner>>(filtered.ConvertAll(s => s.ToPartner()), ServerStatus.OK);
        }

        #endregion

        #region InstaWall


        /// <summary>
        /// Takes two steps. First a service token is fetched from the backend and appended to the
        /// feed URL. Then the feed is read without the user's JWT. A failure at either step returns
        /// that step's status.
        /// </summary>
        public static async Task<ServerResponse<List<Event>>> GetEventsListAsync()
        {
            var feedString = ServerStrings.FacebookFeed;

            var token = await GetServiceTokenAsync(ServerStrings.FacebookToken);

            if (token.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Event>>(token.Status);
            }

            // Quotes and spaces are trimmed because the token arrives as a JSON string body; for
            // example the body "abc" with its quotes becomes abc. The token is appended with
            // nothing in between, so FacebookFeed must end where the token value belongs.
            feedString += token.Response.Trim('"', ' ');

            var response = await NonAuthenticatedRequest<FacebookFeed>(HttpMethod.Get, feedString);

            if (response.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Event>>(response.Status);
            }

            return new ServerResponse<List<Event>>(response.Response.Data.ConvertAll(e => e.ToEvent()), ServerStatus.OK);
        }

        /// <summary>
        /// Posts without embedded author or media get "" for those fields. Content and Title are
        /// read without null checks.
        /// </summary>
        public static async Task<ServerResponse<List<WallImage>>> GetImageWallAsync()
        {
            var response = await AuthenticatedMultipageList<ServerWallImage>(ServerStrings.ImageWall + "?_embed&per_page=100");

            if (response.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<WallImage>>(response.Status);
            }

            return new ServerResponse<List<WallImage>>(response.Response.ConvertAll(si =>
                new WallImage()
                {
                    Author = si.Embedded?.Author?.FirstOrDefault()?.Name ?? "",
                    Image = si.Embedded?.FeaturedMedia?.FirstOrDefault()?.SourceUrl ?? "",
                    PostTime = si.Date,
                    Description = si.Content.Rendered,
                    Title = si.Title.Rendered
                }), ServerStatus.OK);
        }

        public static async Task<ServerResponse<bool>> PostImageToWallAsync(string title, string description, Stream imageStream, string imageName)
        {
            //First we add the image to the filesystem, then we add a information post, to refer to it
            var imgReq = await AuthenticatedAddMedia(imageStream, imageName);

            if (imgReq.Status != ServerStatus.OK)
            {
                return new ServerResponse<bool>(imgReq.Status);
            }

            // The media id from the upload is passed through ServerResponse's conversion, and the
            // status "publish" makes the post visible at once. A null title or description throws
            // here instead of returning a status.
            var request = await AuthenticatedRequest<ServerWallImage>(HttpMethod.Post, ServerStrings.ImageWall, JsonConvert.SerializeObject(
                new NewServerWallImage()
                {
                    Title = title.Trim(),
                    Content = description.Trim(),
                    FeaturedMedia = imgReq,
                    Status = "publish"
                })
            );

            return new ServerResponse<bool>(request.Status == ServerStatus.OK, request.Status);
        }
        #endregion

        #region Repost

        /// <summary>
        /// Comments come from the first embedded replies group and default to an empty list.
        /// Gallery takes the first element of each StoreGallery entry and drops blanks, but a null
        /// StoreGallery leaves Gallery null rather than empty. Post content and comment text are
        /// stripped of HTML.
        /// </summary>
        public static async Task<ServerResponse<List<Post>>> GetPostsListAsync()
        {
            var res = await AuthenticatedMultipageList<ServerPost>(ServerStrings.Reposting + "?_embed&per_page=100");

            if (res.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Post>>(res.Status);
            }

            var posts = res.Response.ConvertAll(p => new Post()
            {
                Title = p.Title.Rendered,
                Content = p.Content.Rendered.StripHtml(),
                Date = p.Date,
                Id = p.Id,
                Author = p.Embedded?.Author?.FirstOrDefault()?.Name ?? "",
                AuthorId = p.Author.ToString(),
                Comments = p.Embedded?.Replies?.FirstOrDefault()?.ConvertAll(c => new Comment()
                {
                    Author = c.AuthorName,
                    AuthorId = c.Author.ToString(),
                    ParentId = c.Post,
                    Id = c.Id,
                    Content = c.Content.Rendered.StripHtml(),
                    Date = c.Date
                }) ?? new List<Comment>(),
                HeaderImage = p.Embedded?.FeaturedMedia?.FirstOrDefault()?.SourceUrl ?? "",
                Gallery = p.StoreGallery?.Select((i) => i.FirstOrDefault() as string).Where((i) => !string.IsNullOrWhiteSpace(i)).ToList()
            });


            return new ServerResponse<List<Post>>(posts, ServerStatus.OK);
        }

        public static async Task<ServerResponse<Post>> GetPostsDetailAsync(int id)
        {
            // Maps the single post exactly as GetPostsListAsync maps each list item; a change to
            // one mapping needs the same change in the other.
            var response = await AuthenticatedRequest<ServerPost>(HttpMethod.Get, $"{ServerStrings.RepostingDetail(id)}?_embed&per_page=100");

            if (response.Status != ServerStatus.OK)
            {
                return new ServerResponse<Post>(response.Status);
            }

            var p = response.Response;

            var post = new Post()
            {
                Title = p.Title.Rendered,
                Content = p.Content.Rendered.StripHtml(),
                Date = p.Date,
                Id = p.Id,
                Author = p.Embedded?.Author?.FirstOrDefault()?.Name ?? "",
                AuthorId = p.Author.ToString(),
                Comments = p.Embedded?.Replies?.FirstOrDefault()?.ConvertAll(c => new Comment()
                {
                    Author = c.AuthorName,
                    AuthorId = c.Author.ToString(),
                    ParentId = c.Post,
                    Id = c.Id,
                    Content = c.Content.Rendered.StripHtml(),
                    Date = c.Date
                }) ?? new List<Comment>(),
                HeaderImage = p.Embedded?.FeaturedMedia?.FirstOrDefault()?.SourceUrl ?? "",
                Gallery = p.StoreGallery?.Select((i) => i.FirstOrDefault() as string).Where((i) => !string.IsNullOrWhiteSpace(i)).ToList(),
            };


            return new ServerResponse<Post>(post, ServerStatus.OK);
        }

        public static async Task<ServerResponse<List<Comment>>> GetCommentsForPostAsync(int PostId)
        {
            // The page size is joined with "&", so GetSpecificComments must return a URL that
            // already has a query. AuthenticatedMultipageList then also adds the page number with
            // "&".
            var serverComments = await AuthenticatedMultipageList<ServerComment>(ServerStrings.GetSpecificComments(PostId) + "&per_page=100");

            if (serverComments.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Comment>>(serverComments.Status);
            }

            return new ServerResponse<List<Comment>>(serverComments.Response.ConvertAll(c => new Comment()
            {
                Author = c.AuthorName,
                AuthorId = c.Author.ToString(),
                ParentId = c.Post,
                Id = c.Id,
                Content = c.Content.Rendered.StripHtml(),
                Date = c.Date
            }), ServerStatus.OK);
        }

        /// <summary>
        /// Uploads the header image and then each gallery image in order, stopping at the first
        /// failed upload with its status; earlier uploads stay on the server. Gallery ids keep the
        /// input order. A null gallery sends a null id list, while an empty list sends an empty
        /// one.
        /// </summary>
        public static async Task<ServerResponse<bool>> PostPostAsync(string Title, string Content, ImageUpload HeaderImage = null, List<ImageUpload> GalleryImages = null)
        {
            int? headerId = null;
            if (HeaderImage != null)
            {
                var headerUpload = await AuthenticatedAddMedia(HeaderImage);

                if (headerUpload.Status != ServerStatus.OK)
                {
                    return new ServerResponse<bool>(headerUpload.Status);
                }
                // The upload response is converted to its media id by ServerResponse's conversion
                // operator.
                headerId = headerUpload;
            }

            List<int> galleryIds = null;
            if (GalleryImages != null)
            {
                galleryIds = new List<int>();
                foreach (var image in GalleryImages)
                {
                    var res = await AuthenticatedAddMedia(image);
                    if (res.Status != ServerStatus.OK)
                    {
                        return new ServerResponse<bool>(res.Status);
                    }
                    galleryIds.Add(res);
                }
            }

            var request = await AuthenticatedRequest<ServerPost>(HttpMethod.Post, ServerStrings.Reposting, JsonConvert.SerializeObject(
                new NewServerPost()
                {
                    Content = Content.Trim(),
                    Title = Title.Trim(),
                    Status = "publish",
                    HeaderImage = headerId,
                    Gallery = galleryIds
                })
            );

            return new ServerResponse<bool>(request.Status == ServerStatus.OK, request.Status);
        }

        public static async Task<ServerResponse<bool>> PostCommentAsync(string Content, int PostId)
        {
            // Comments are linked to a post only by PostId; the text is trimmed, so a null Content
            // throws before any request.
            var request = await AuthenticatedRequest<ServerComment>(HttpMethod.Post, ServerStrings.Comments, JsonConvert.SerializeObject(
                new NewServerComment()
                {
                    Content = Content.Trim(),
                    Post = PostId,
                })
            );

            return new ServerResponse<bool>(request.Status == ServerStatus.OK, request.Status);
        }

        #endregion

        #region SocialWall

        public static async Task<ServerResponse<List<SocialWallPost>>> GetSocialWallAsync()
        {
            // Same two-step flow as GetEventsListAsync: a service token is fetched, trimmed of
            // quotes and spaces, appended to the Instagram feed URL, and the feed is read without
            // the user's JWT.
            var feedString = ServerStrings.InstagramFeed;

            var token = await GetServiceTokenAsync(ServerStrings.InstagramToken);

            if (token.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<SocialWallPost>>(token.Status);
            }

            feedString += token.Response.Trim('"', ' ');

            var response = await NonAuthenticatedRequest<InstagramFeed>(HttpMethod.Get, feedString);

            if (response.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<SocialWallPost>>(response.Status);
            }

            return new ServerResponse<List<SocialWallPost>>(response.Response.Data.ConvertAll(i => i.ToSocialWallPost()), ServerStatus.OK);
        }

        #endregion

        #region Employee managment

        public static async Task<ServerResponse<List<Employee>>> GetEmployeesAsync()
        {
            // Fetched with a single request rather than AuthenticatedMultipageList, then sorted by
            // CompositeName after conversion.
            var response = await AuthenticatedRequest<List<ServerEmployee>>(HttpMethod.Get, ServerStrings.EmployeesList);

            if (response.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<Employee>>(response.Status);
            }

            var res = response.Response.ConvertAll(e => e.ToEmployee()).OrderBy(e => e.CompositeName).ToList();

            return new ServerResponse<List<Employee>>(res, ServerStatus.OK);
        }
        public static async Task<ServerResponse<bool>> DeleteEmployeeAsync(int Id)
        {
            // The body of the delete response is not used; any OK status counts as success.
            var deleteResponse = await AuthenticatedRequest<ServerEmployee>(HttpMethod.Delete, ServerStrings.GetEmployeeDetail(Id));

            if (deleteResponse.Status != ServerStatus.OK)
            {
                return new ServerResponse<bool>(deleteResponse.Status);
            }

            return new ServerResponse<bool>(true, ServerStatus.OK);
        }
        public static async Task<ServerResponse<Employee>> AddEmployeeAsync(Employee newEmployee)
        {
            var nEmployee = NewServerEmployee.FromEmployee(newEmployee);

            // Returns the server's copy of the new employee, so server-assigned values such as the
            // Id come back to the caller.
            var response = await AuthenticatedRequest<ServerEmployee>(HttpMethod.Post, ServerStrings.EmployeesList, JsonConvert.SerializeObject(nEmployee));

            if (response.Status != ServerStatus.OK)
            {
                return new ServerResponse<Employee>(response.Status);
            }

            return new ServerResponse<Employee>(response.Response.ToEmployee(), ServerStatus.OK);

        }

        public static async Task<ServerResponse<Employee>> EditEmployeeAsync(Employee modifiedEmployee)
        {

            // The Id is part of the detail URL, so an Id of 0 or less returns Error without
            // sending any request.
            if (modifiedEmployee.Id <= 0)
            {
                return new ServerResponse<Employee>(ServerStatus.Error);
            }

            var nEmployee = NewServerEmployee.FromEmployee(modifiedEmployee);

            var response = await AuthenticatedRequest<ServerEmployee>(HttpMethod.Put, ServerStrings.GetEmployeeDetail(modifiedEmployee.Id), JsonConvert.SerializeObject(nEmployee));

            if (response.Status != ServerStatus.OK)
            {
                return new ServerResponse<Employee>(response.Status);
            }

            return new ServerResponse<Employee>(response.Response.ToEmployee(), ServerStatus.OK);
        }

        #endregion



        #region Other stuff

        /// <summary>
        /// Sends a fixed "token" header directly through Client, bypassing AuthenticatedRequest, so
        /// no bearer token is sent and no refresh happens. The raw response body is returned. A
        /// rejected header or a non-success code returns Error.
        /// </summary>
        private static async Task<ServerResponse<string>> GetServiceTokenAsync(string url)
        {
            using (var msg = new HttpRequestMessage(HttpMethod.Get, ServerStrings.Host(url)))
            {
                if (msg.Headers.TryAddWithoutValidation("token", "YOUR_SERVICE_TOKEN"))
                {
                    HttpResponseMessage message = await Client.SendAsync(msg);
                    if (message.IsSuccessStatusCode)
                    {
                        return new ServerResponse<string>(await message.Content.ReadAsStringAsync(), ServerStatus.OK);
                    }
                }
            }
            return new ServerResponse<string>(ServerStatus.Error);
        }

        /// <summary>
        /// Guards the session, sends the request with a bearer token for non-guests, refreshes the
        /// token once on 401/403, then parses the body and the Link, X-WP-TotalPages and X-WP-Total
        /// headers into the response. Refreshable is false only for the one retry after a refresh
        /// and for profile loads made during LoginAsync.
        /// </summary>
        private static async Task<ServerResponse<T>> AuthenticatedRequest<T>(HttpMethod Method, string Uri, string Payload = null, bool Refreshable = true)
        {
            //Guest has no login data
            if (CurrentUser?.Type != User.UserType.Guest && (CurrentCredentials == null || string.IsNullOrWhiteSpace(CurrentCredentials.JWT)))
            {
                // This is reached when a non-guest has no usable token, including after Logout
                // when CurrentUser is null. The session is cleared again and no request is sent.
                Logout();
                return new ServerResponse<T>(ServerStatus.Unauthorized);
            }

            try
            {
                var request = new HttpRequestMessage(Method, ServerStrings.Host(Uri));

                if (!string.IsNullOrWhiteSpace(Payload))
                {
                    request.Content = new StringContent(Payload, Encoding.UTF8, "application/json");
                }

                // Only non-guests get the Authorization header; guest requests go out without it.
                if (CurrentUser?.Type != User.UserType.Guest && !string.IsNullOrWhiteSpace(CurrentCredentials.JWT))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", CurrentCredentials.JWT);
                }

                var response = await Client.SendAsync(request);

                // Guests never refresh, so their 401/403 responses go straight to normal parsing.
                if (CurrentUser?.Type != User.UserType.Guest && (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden))
                {
                    // The refresh posts the stored username and password to LoginAsync again. The
                    // retry runs with Refreshable false, so a second 401/403 logs out instead of
                    // looping.
                    if (Refreshable)
                    {
                        //try refresh
                        var res = await LoginAsync(CurrentCredentials);
                        switch (res.Status)
                        {
                            case ServerStatus.OK:
                                return await AuthenticatedRequest<T>(Method, Uri, Payload, false);
                            // A 403 from the token endpoint means the stored password no longer
                            // works, so the session ends.
                            case ServerStatus.Unauthorized:
                                Logout();
                                return new ServerResponse<T>(ServerStatus.Unauthorized);
                            // A network or server error during refresh keeps the in-memory
                            // session, although LoginAsync has already cleared secure storage.
                            case ServerStatus.Error:
                                return new ServerResponse<T>(ServerStatus.Error);
                        }

                    }
                    else
                    {
                        // On a non-refreshable 401/403 the session is ended, but execution still
                        // continues to parse the response, whose status is returned to the caller.
                        Logout();
                    }
                }

                var jsonResult = await ServerResponse<T>.FromHttpRequestMessageAsync(response);

                // Only the first Link header value is read. Its comma-separated entries are
                // searched for rel="next", that entry's part before ";" is trimmed of spaces and
                // angle brackets, and the result becomes NextLink. With no next entry, NextLink is
                // null.
                if(response.Headers != null && response.Headers.TryGetValues("Link", out var links))
                {
                    var linkHeader = links?.FirstOrDefault();

                    if (!string.IsNullOrWhiteSpace(linkHeader))
                    {
                        linkHeader = linkHeader.Split(',').FirstOrDefault(l => l.Contains("rel=\"next\""))?.Split(';').FirstOrDefault();
                        linkHeader = linkHeader?.Trim(' ', '<', '>');
                        jsonResult.NextLink = linkHeader;
                    }
                }
                // AuthenticatedMultipageList uses this page count to decide how many pages to
                // request. A missing or unparsable header leaves PagesCount unchanged.
                if(response.Headers != null && response.Headers.TryGetValues("X-WP-TotalPages", out var totalPages))
                {
                    var pages = totalPages?.FirstOrDefault() ?? "";
                    int val;
                    if(int.TryParse(pages, out val))
                    {
                        jsonResult.PagesCount = val;
                    }
                }
                // The total element count across all pages; like the page count, it is set only
                // when the header parses as an integer.
                if (response.Headers != null && response.Headers.TryGetValues("X-WP-Total", out var totalElements))
                {
                    var elements = totalElements?.FirstOrDefault() ?? "";
                    int val;
                    if (int.TryParse(elements, out val))
                    {
                        jsonResult.ElementsCount = val;
                    }
                }

                return jsonResult;
            }
            catch (Exception)
            {
                // Any exception inside the try, including timeouts and JSON errors, becomes Error.
                // The session guard above is outside the try.
                return new ServerResponse<T>(ServerStatus.Error);
            }
        }

        /// <summary>
        /// Used for public data such as the social feeds and home page content. It sends no
        /// Authorization header, never refreshes and reads no paging headers.
        /// </summary>
        private static async Task<ServerResponse<T>> NonAuthenticatedRequest<T>(HttpMethod Method, string Uri, string Payload = null)
        {
            try
            {
                var request = new HttpRequestMessage(Method, ServerStrings.Host(Uri));

                if (!string.IsNullOrWhiteSpace(Payload))
                {
                    request.Content = new StringContent(Payload, Encoding.UTF8, "application/json");
                }

                var response = await Client.SendAsync(request);

                return await ServerResponse<T>.FromHttpRequestMessageAsync(response);
            }
            catch (Exception)
            {
                return new ServerResponse<T>(ServerStatus.Error);
            }
        }

        private static async Task<ServerResponse<int>> AuthenticatedAddMedia(ImageUpload media, bool Refreshable = true)
        {
            // Unpacks the upload into its stream and filename and hands them to the stream
            // overload.
            return await AuthenticatedAddMedia(media.Payload, media.Filename, Refreshable);
        }

        /// <summary>
        /// Uploads through the WordPressPCL client instead of Client, so the timeout, token refresh
        /// and header parsing of AuthenticatedRequest do not apply. Its guard has no guest
        /// exception: a guest's empty token logs the guest out and returns Unauthorized. On success
        /// the payload is the new media id.
        /// </summary>
        private static async Task<ServerResponse<int>> AuthenticatedAddMedia(Stream Payload, string filename, bool Refreshable = true)
        {
            //Guest has no login data
            if (CurrentCredentials == null || string.IsNullOrWhiteSpace(CurrentCredentials.JWT))
            {
                Logout();
                return new ServerResponse<int>(ServerStatus.Unauthorized);
            }

            try
            {
                var wp = new WordPressClient(ServerStrings.Host("https://www.storeportal.example/wp-json/wp/v2"), "");
                // The client is built for each upload and given the current JWT; an expired token
                // makes Create throw, which returns Error without a refresh.
                wp.SetJWToken(CurrentToken);
                var media = await wp.Media.Create(Payload, filename);
                return new ServerResponse<int>(media.Id, ServerStatus.OK);
            }
            catch (Exception)
            {
                return new ServerResponse<int>(ServerStatus.Error);
            }
        }

        /// <summary>
        /// Keeps requesting pages until it reaches the last page count reported by the server, and
        /// returns all items in page order. The first failed page discards what has been gathered
        /// and returns that page's status.
        /// </summary>
        private static async Task<ServerResponse<List<T>>> AuthenticatedMultipageList<T>(string HeadUri)
        {
            var result = new List<T>();

            // Starting at 1 guarantees the first page is always requested; after each page the
            // limit becomes that page's PagesCount. For example, X-WP-TotalPages of 3 fetches
            // pages 1, 2 and 3, while a count of 0 stops after page 1.
            int pagesCount = 1;


            // Picks the separator for the page parameter; for example "list?per_page=100" becomes
            // "list?per_page=100&page=1", and "list" becomes "list?page=1".
            if (HeadUri.Contains("?"))
            {
                HeadUri += "&page=";
            }
            else
            {
                HeadUri += "?page=";
            }

            for (var i = 0; i < pagesCount; i++)
            {
                var page = await AuthenticatedRequest<List<T>>(HttpMethod.Get, HeadUri + (i+1).ToString());

                if (page.Status != ServerStatus.OK)
                {
                    return new ServerResponse<List<T>>(page.Status);
                }

                pagesCount = page.PagesCount;

                result.AddRange(page.Response);
            }

            return new ServerResponse<List<T>>(result, ServerStatus.OK);
        }

        /// <summary>
        /// Clears only secure storage. The in-memory credentials and user stay as they are unless
        /// the caller clears them, as Logout does and LoginAsync's failure paths do not. Errors are
        /// reported to analytics as non-fatal.
        /// </summary>
        private static void RemoveStoredData()
        {
            try
            {
                SecureStorage.Remove(CREDENTIALS_STORAGE_KEY);
                SecureStorage.Remove(USER_STORAGE_KEY);
            }
            catch (Exception ex)
            {
                Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendException(ex, false);
            }
        }
        /// <summary>
        /// Writes the credentials and then the user under their keys, as the JSON that
        /// LoadStoredData reads back at the next launch. A storage error is reported as non-fatal
        /// and not surfaced, so the session still works in memory.
        /// </summary>
        private static async Task SaveStoredDataAsync()
        {
            try
            {
                await SecureStorage.SetAsync(CREDENTIALS_STORAGE_KEY, JsonConvert.SerializeObject(CurrentCredentials));
                await SecureStorage.SetAsync(USER_STORAGE_KEY, JsonConvert.SerializeObject(CurrentUser));
            }
            catch (Exception ex)
            {
                Plugin.GoogleAnalytics.GoogleAnalytics.Current.Tracker.SendException(ex, false);
            }
        }

        #endregion

        #region MainPage
        public static async Task<ServerResponse<MainPageGallery>> GetMainPageFirstGalleryAsync()
        {
            // Public content: it needs no login, and the language is chosen by the URL rather than
            // by a Postlang filter.
            var res = await NonAuthenticatedRequest<ServerHomeGallery>(HttpMethod.Get, ServerStrings.HomeGallery(TwoLetterLang));

            if (res.Status != ServerStatus.OK)
            {
                return new ServerResponse<MainPageGallery>(res.Status);
            }

            var hg = new MainPageGallery()
            {
                Title = res.Response.Title.StripHtml().ToUpper(),
                Subtitle = "DISCOVER OUR STORES",
                Images = res.Response.Gallery.Select((g) => g.FirstOrDefault() as string).Where((g) => g != null).ToList()
            };

            return new ServerResponse<MainPageGallery>(hg, ServerStatus.OK);
        }

        public static async Task<ServerResponse<List<MainPageElement>>> GetMainPageSecondGalleryAsync()
        {
            // The server returns an object keyed by entry; the keys are ignored and only the
            // values are mapped.
            var res = await NonAuthenticatedRequest<Dictionary<string, ServerHomeNews>>(HttpMethod.Get, ServerStrings.HomeNews(TwoLetterLang));

            if (res.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<MainPageElement>>(res.Status);
            }

            var news = res.Response.Values.Select((a) => new MainPageElement()
            {
                ExternalUrl = a.Url,
                ImageUrl = a.Image,
                Title = a.Title.StripHtml(),
                Subtitle = "DISCOVER"
            }).ToList();

            return new ServerResponse<List<MainPageElement>>(news, ServerStatus.OK);
        }

        public static async Task<ServerResponse<List<MainPageAdvertisement>>> GetMainPageFirstAdvertisementAsync()
        {
            return await GetMainPageAdvertisementAsync(ServerStrings.HomeTopAdvertisements(TwoLetterLang));
        }

        public static async Task<ServerResponse<List<MainPageAdvertisement>>> GetMainPageSecondAdvertisementAsync()
        {
            return await GetMainPageAdvertisementAsync(ServerStrings.HomeBottomAdvertisements(TwoLetterLang));
        }

        /// <summary>
        /// Shared by the top and bottom advertisement calls, which differ only in the URL.
        /// Dictionary keys are ignored and each value becomes one advertisement.
        /// </summary>
        private static async Task<ServerResponse<List<MainPageAdvertisement>>> GetMainPageAdvertisementAsync(string url)
        {
            var res = await NonAuthenticatedRequest<Dictionary<string, ServerHomeAdvertisements>>(HttpMethod.Get, url);

            if (res.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<MainPageAdvertisement>>(res.Status);
            }

            var ads = res.Response.Values.Select((a) => new MainPageAdvertisement()
            {
                ExternalUrl = a.SpotLink,
                ImageUrl = a.Image
            }).ToList();

            return new ServerResponse<List<MainPageAdvertisement>>(ads, ServerStatus.OK);
        }

        #endregion

        #region Seasonal Discovery

        public static async Task<ServerResponse<List<SeasonalDiscoveryCategory>>> GetSeasonalDiscoveryCategoriesAsync()
        {
            // Fetched with a single request and sorted by name on the client.
            var res = await AuthenticatedRequest<List<TaxSeasonalDiscovery>>(HttpMethod.Get, ServerStrings.SeasonalDiscoveryCategories);

            if (res.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<SeasonalDiscoveryCategory>>(res.Status);
            }

            var sd = res.Response.Select(c => new SeasonalDiscoveryCategory() { Id = c.Id, Name = c.Name }).OrderBy((c) => c.Name).ToList();

            return new ServerResponse<List<SeasonalDiscoveryCategory>>(sd, ServerStatus.OK);
        }

        public static async Task<ServerResponse<List<SeasonalDiscovery>>> GetSeasonalDiscoveryListForCategoryAsync(int categoryId)
        {
            var res = await AuthenticatedRequest<Dictionary<string, PostSeasonalDiscovery>>(HttpMethod.Get, ServerStrings.SeasonalDiscoveryList(categoryId));

            if (res.Status != ServerStatus.OK)
            {
                return new ServerResponse<List<SeasonalDiscovery>>(res.Status);
            }

            // The dictionary keys are ignored. A null Id becomes -1, and the list is sorted by
            // title.
            var sd = res.Response.Select(d => new SeasonalDiscovery()
            {
                Id = d.Value.Id ?? -1,
                Content = d.Value.Content,
                Image = d.Value.Image,
                Pdf = d.Value.Pdf,
                Title = d.Value.Title,
            }).OrderBy((c) => c.Title).ToList();

            return new ServerResponse<List<SeasonalDiscovery>>(sd, ServerStatus.OK);
        }

        public static async Task<ServerResponse<SeasonalDiscovery>> GetSeasonalDiscoveryDetailAsync(int id)
        {
            var res = await AuthenticatedRequest<Dictionary<string, PostSeasonalDiscovery>>(HttpMethod.Get, ServerStrings.SeasonalDiscoveryDetail(id));

            if (res.Status != ServerStatus.OK)
            {
                return new ServerResponse<SeasonalDiscovery>(res.Status);
            }

            // An empty result returns OK without a discovery payload, so callers must check the
            // payload as well as the status.
            if (res.Response.Count == 0)
            {
                return new ServerResponse<SeasonalDiscovery>(res.Status);
            }

            // Only the first entry is used, and its Id is taken from the argument instead of the
            // response.
            var sd = res.Response.Values.FirstOrDefault();

            var discovery = new SeasonalDiscovery()
            {
                Id = id,
                Content = sd.Content,
                Image = sd.Image,
                Pdf = sd.Pdf,
                Title = sd.Title,
            };

            return new ServerResponse<SeasonalDiscovery>(discovery, ServerStatus.OK);
        }

        #endregion
    }
}
