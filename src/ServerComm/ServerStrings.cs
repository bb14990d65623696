namespace FENNORIX.ServerComm
{
    using Localizations;

    /// <summary>
    /// Class to be passed in as an argument to the server request API
    /// </summary>
    public static class ServerStrings
    {
        //Categories Available
        //Shops
        public const string CATEGORY_IT = "id_categoria=3798";
        /// <summary>
        /// The category constants are full query fragments ("key=value"), not bare ids, and are
        /// appended to a URL as they are.
        /// </summary>
        public const string CATEGORY_KIDS = "id_categoria=3799";
        public const string CATEGORY_WW = "id_categoria=3800";

        /// <summary>
        /// WEBSITE ends with a slash, so the paths built from it below start without one; removing
        /// it would join host and path.
        /// </summary>
        public static string WEBSITE => Host("https://www.retail-network.example/");

        /// <summary>
        /// Every backend address passes through here. When the environment variable FENNORIX_SERVER
        /// is set (for example "http://127.0.0.1:5080"), its scheme and host replace the address's
        /// own and the path and query are kept; unset, the address is returned as it is.
        /// </summary>
        public static string Host(string url) {
            var server = System.Environment.GetEnvironmentVariable("FENNORIX_SERVER");
            return string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + new System.Uri(url).PathAndQuery;
        }

        /// <summary>
        /// BASE_PATH has no trailing slash, unlike WEBSITE, so paths built from it must start with
        /// "/".
        /// </summary>
        public const string BASE_PATH = "https://www.retail-network.example/wp-json/wp/v2";

        public const string TOKENREQUEST_TOKEN = "YOUR_TOKEN_REQUEST_TOKEN";

        /// <summary>
        /// Returns a specific string for a category
        /// </summary>
        /// <param name="category"></param>
        /// <returns></returns>
        public static string TitleFromCategory(string category) {
            // The match is on the whole fragment string, so only these three exact constants map
            // to a title.
            switch (category) {
                case CATEGORY_WW:
                    return AppResources.worldwide;
                case CATEGORY_IT:
                    return AppResources.italy;
                case CATEGORY_KIDS:
                    return AppResources.kidswear;
                default:
                    // Any other value gives null rather than an empty title, so callers must
                    // handle null.
                    return null;
            }
        }

        //Login Section
        //Get access token for the user (id and password required)
        public const string Login = "https://www.retail-network.example/wp-json/jwt-auth/v1/token";

        //Check if token is still valid
        public static string UserData {
            // context=edit asks WordPress for the fuller user record, which needs an authenticated
            // request.
            get { return "https://www.retail-network.example/wp-json/wp/v2/users/me?context=edit"; }
        }

        //Shops Section

        //Get list of shops (auth optional)
        public static string ShopsList {
            get { return "https://www.retail-network.example/wp-json/wp/v2/shops_fennorix/fast-list"; }
        }

        public static string ExtendedShopsList {
            get { return "https://www.retail-network.example/wp-json/wp/v2/shops_fennorix"; }
        }

        //Get my shops (auth required)
        public static string MyShopsList {
            // Built from ShopsList, so "mine" hangs off the fast-list path, not the extended list.
            get { return $"{ShopsList}/mine"; }
        }

        //Get detail about a shop
        public static string GetShopDetail(string Id) {
            return $"https://www.retail-network.example/wp-json/wp/v2/shops_fennorix/{Id}";
        }

        //Showroom Section

        //Get list of showroom (auth optional)
        public static string ShowroomsList {
            get { return "https://www.retail-network.example/wp-json/wp/v2/showroom_fennorix/fast-list"; }
        }

        public static string ExtendedShowroomsList {
            get { return "https://www.retail-network.example/wp-json/wp/v2/showroom_fennorix"; }
        }

        //Get my showroom (auth required)
        public static string MyShowroomsList {
            // As with shops, the "mine" path extends the fast-list endpoint.
            get { return $"{ShowroomsList}/mine"; }
        }

        //Get detail about a showroom
        public static string GetShowroomDetail(string Id) {
            return $"https://www.retail-network.example/wp-json/wp/v2/showroom_fennorix/{Id}";
        }

        //Get the list of brands
        public static string BrandsList {
            get { return $"https://www.retail-network.example/wp-json/wp/v2/brand_taxcbi"; }
        }

        //WALL OF IMAGE
        public static string ImageWall {
            // The WEBSITE-based URLs resolve to the same REST root as BASE_PATH.
            get { return $"{WEBSITE}wp-json/wp/v2/wall_of_image"; }
        }

        public static string Media {
            get { return $"{WEBSITE}wp-json/wp/v2/media"; }
        }
        public static string GetSpecificMedia(int Id) {
            // Example: Id 42 gives ".../wp/v2/media/42".
            return $"{Media}/{Id}";
        }

        public static string User {
            get { return $"{WEBSITE}wp-json/wp/v2/users"; }
        }
        public static string GetSpecificUser(int Id) {
            return $"{User}/{Id}";
        }
        public static string Reposting {
            get { return $"{WEBSITE}wp-json/wp/v2/reposting"; }
        }

        public static string RepostingDetail(int id) {
            return $"{Reposting}/{id}";
        }

        public static string Comments {
            get { return $"{WEBSITE}wp-json/wp/v2/comments"; }
        }

        public static string GetSpecificComments(int PostId) {
            // This is a query filter on the comments endpoint, not a sub-path; for PostId 7 it
            // gives "comments?post=7".
            return $"{Comments}?post={PostId}";
        }


        //Get list of partners
        public static string PartnersList {
            get { return "https://www.retail-network.example/wp-json/wp/v2/partner_fennorix"; }
        }
        //Get list of affiliation categories
        public static string AffiliationCategoriesList {
            get { return "https://www.retail-network.example/wp-json/wp/v2/tax-convenzioni_fennorix"; }
        }
        //Get list of affiliations
        public static string AffiliationsList {
            get { return "https://www.retail-network.example/wp-json/wp/v2/convenzioni_fennorix"; }
        }
        //Get list of employees
        public static string EmployeesList {
            get { return "https://www.retail-network.example/wp-json/wp/v2/rubrica_fennorix"; }
        }

        //Get detail of employee
        public static string GetEmployeeDetail(int Id) {
            return $"{EmployeesList}/{Id}";
        }


        //Get elements for the user
        public static string GetUserElements(string UserId) {
            // UserId is appended without encoding, so it must already be safe in a query string.
            return User + "/fennorix-id?user_id=" + UserId;
        }
        //Get elements from the specific member Id (not the user one)
        public static string GetUserCards(string MemberId) {
            // The path takes the member id, which is not the same value as the WordPress user id.
            return "https://www.retail-network.example/wp-json/wp/v2/tessere-qrcode-app/" + MemberId;
        }

        //Obtain advertisements for the home screen for the specific language
        public static string HomeTopAdvertisements(string language) {
            // The language code becomes a path segment, for example "it" gives
            // ".../spot-adv-home/it/top".
            return $"{WEBSITE}wp-json/wp/v2/spot-adv-home/{language}/top";
        }

        public static string HomeBottomAdvertisements(string language) {
            return $"{WEBSITE}wp-json/wp/v2/spot-adv-home/{language}/bottom";
        }

        //Obtain news for the home screen for the specific language (not translated into spanish)
        public static string HomeNews(string language) {
            return $"{WEBSITE}wp-json/wp/v2/magazine-app/{language}";
        }

        //Obtain gallery page for the specific language
        public static string HomeGallery(string language) {
            // Only "it" picks the Italian page; every other language, including null, falls back
            // to the other page.
            if (language == "it") {
                return $"{WEBSITE}wp-json/wp/v2/pages/819";
            }
            return $"{WEBSITE}wp-json/wp/v2/pages/100000164";
        }

        //INSTAGRAM & FACEBOOK SECTION
        //Instagram only need an application token (not user token)
        public static string InstagramFeed {
            // Ends with "access_token=" so the token is appended directly after it.
            get { return $"https://api.instagram.com/v1/users/self/media/recent?access_token="; }
        }
        private const string FACEBOOK_PAGE_ID = "YOUR_FACEBOOK_PAGE_ID";
        const string FACEBOOK_EVENT_FIELDS = "id,name,cover,description,place,start_time,end_time,event_times";
        //Get facebook events for the fennorix page
        public static string FacebookFeed {
            // Like the Instagram URL, this ends with "access_token=" and expects the token to be
            // appended.
            get { return $"https://graph.facebook.com/v3.3/{FACEBOOK_PAGE_ID}/events?fields={FACEBOOK_EVENT_FIELDS}&access_token="; }
        }

        public static string InstagramToken {
            get { return $"https://options-host.example/wp-json/wp/v2/options/instagram-api-key"; }
        }
        public static string FacebookToken {
            get { return $"https://options-host.example/wp-json/wp/v2/options/facebook-api-key"; }
        }

        //WEBSITE LINKS
        public static string RegisterPage {
            get { return $"{WEBSITE}subscribe_cbiapp?viewappmobile=true"; }
        }

        public static string PasswordRecoveryPage {
            get { return $"{WEBSITE}password-reset?viewappmobile=true"; }
        }

        public static string BecomeFennorixMember(string language) {
            // Any language other than "it" gets the English page.
            if (language == "it")
                return $"{WEBSITE}it/vuoi-diventare-un-socio-fennorix";
            return $"{WEBSITE}en/do-you-want-to-become-a-fennorix-member";
        }

        public static string CollaborateWithUs(string language) {
            if (language == "it")
                return $"{WEBSITE}it/vuoi-collaborare-con-noi";
            return $"{WEBSITE}en/do-you-want-to-collaborate-with-us";
        }

        public static string AboutPage(string language) {
            // The language is a path segment here with no fallback, so it must be one the site
            // serves.
            return $"{WEBSITE}{language}/about-us?viewappmobile=true";
        }

        public static string ConsortiumPage(string language) {
            return $"{WEBSITE}{language}/cb1-consortium?viewappmobile=true";
        }

        public static string PrivacyPolicyPage(string language) {
            return $"{WEBSITE}{language}/privacy-policy?viewappmobile=true";
        }

        public static string TermsPage(string language) {
            return $"{WEBSITE}{language}/terms-and-conditions?viewappmobile=true";
        }

        public static string ContactPage(string language) {
            return $"{WEBSITE}{language}/contact-us?viewappmobile=true";
        }

        public static string EditUserData {
            get { return $"{WEBSITE}dashboard_cbiapp?viewappmobile=true"; }
        }

        public static string FennorixCardsPage {
            get { return $"{WEBSITE}it/viewcards_cbiapp?viewappmobile=true"; }
        }

        public static string MagazinePage {
            get { return $"{WEBSITE}"; }
        }

        public static string NewsletterPage(string language) {
            // The language is part of the file name, for example "en" gives
            // "signup-newsletter-form-en-app.html".
            return $"{WEBSITE}form-signup-mailchimp/signup-newsletter-form-{language}-app.html";
        }

        public static string DashboardExt {
            get { return $"{WEBSITE}dashboard_cbiapp"; }
        }

        public static string UserDataExt {
            get { return $"{WEBSITE}account"; }
        }

        public static string CorporateBenefitsExt {
            get { return $"{WEBSITE}redirect_url_convenzioni_app"; }
        }

        //SEQSONAL DISCOVERIES
        public static string SeasonalDiscoveryCategories {
            get { return $"{WEBSITE}wp-json/wp/v2/tax-seasonal-discovery"; }
        }

        public static string SeasonalDiscoveryList(int categoryId) {
            // Built from BASE_PATH, hence the leading slash before the path.
            return $"{BASE_PATH}/posts-seasonal-discovery/{categoryId}";
        }

        public static string SeasonalDiscoveryDetail(int id) {
            return $"{BASE_PATH}/detail-seasonal-discovery/{id}";
        }
    }
}
