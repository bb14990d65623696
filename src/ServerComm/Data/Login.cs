using System.Linq;

using FENNORIX.Model;

using Newtonsoft.Json;

namespace FENNORIX.ServerComm.Data
{
    /// <summary>
    /// Request payload for obtaining a new token
    /// </summary>
    class UserAndPass
    {
        /// <summary>
        /// The username of the user (the email)
        /// </summary>
        public string username { get; set; }

        /// <summary>
        /// The password of the user
        /// </summary>
        public string password { get; set; }
    }

    /// <summary>
    /// Response to a token request
    /// </summary>
    class TokenResponse
    {
        /// <summary>
        /// The token in plain text
        /// </summary>
        public string token { get; set; }
        /// <summary>
        /// The email of the user
        /// </summary>
        public string user_email { get; set; }
        /// <summary>
        /// The nickname of the user
        /// </summary>
        public string user_nickname { get; set; }
        /// <summary>
        /// The display name of the user
        /// </summary>
        public string user_display_name { get; set; }
    }

    class ServerUser
    {
        /// <summary>
        /// ID of the user (can also be obtained through the dashboard API)
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }
        /// <summary>
        /// Username of the user (can also be obtained through the dashboard API)
        /// </summary>
        [JsonProperty("username")]
        public string Username { get; set; }
        /// <summary>
        /// Visible name of the user (First and Last)
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Obtained through dashboard API (First name)
        /// </summary>
        [JsonProperty("first_name")]
        public string FirstName { get; set; }
        /// <summary>
        /// Obtained through dashboard API (Last name)
        /// </summary>
        [JsonProperty("last_name")]
        public string LastName { get; set; }
        /// <summary>
        /// Email of the user (can also be obtained through the dashboard API)
        /// </summary>
        [JsonProperty("email")]
        public string Email { get; set; }
        /// <summary>
        /// Link of the user in the website
        /// </summary>
        [JsonProperty("url")]
        public string Url { get; set; }
        /// <summary>
        /// Obtained through dashboard API (Short Description of the user)
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// Used to create an URL (not really important)
        /// </summary>
        [JsonProperty("link")]
        public System.Uri Link { get; set; }
        /// <summary>
        /// Visible nickname of the user
        /// </summary>
        [JsonProperty("nickname")]
        public string Nickname { get; set; }
        /// <summary>
        /// Used to create an URL (not really important)
        /// </summary>
        [JsonProperty("slug")]
        public string Slug { get; set; }

        /// <summary>
        /// The URLs of the profile pictures
        /// </summary>
        [JsonProperty("avatar_urls")]
        public System.Collections.Generic.Dictionary<string, System.Uri> AvatarUrls { get; set; }

        /// <summary>
        /// Available roles of the user (set automatically server-side)
        /// </summary>
        [JsonProperty("roles")]
        public System.Collections.Generic.List<string> Roles { get; set; }

        /// <summary>
        /// Return the UserType of the user based on role
        /// </summary>
        public User.UserType UserType {
            get {
                // Only the first role counts; a missing or empty role list maps to Other through
                // the empty-string fallback.
                switch (Roles?.FirstOrDefault() ?? "") {
                    case "students_fennorix":
                        return User.UserType.Student;
                    case "retailers_fennorix":
                        return User.UserType.Retailer;
                    case "partner_fennorix":
                        return User.UserType.Partner;
                    case "brands_fennorix":
                        return User.UserType.Brand;
                    case "altro_fennorix":
                        return User.UserType.Other;
                    case "associato_fennorix":
                        return User.UserType.Associate;
                    case "administrator":
                        return User.UserType.Admin;
                    // Any unknown role is treated as Other, the same as the explicit "altro" role.
                    default:
                        return User.UserType.Other;
                }
            }
        }
    }

    /// <summary>
    /// Info about a single wall image
    /// </summary>
    class ServerWallImage
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("date")]
        public System.DateTime Date { get; set; }
        [JsonProperty("title")]
        public Content Title { get; set; }
        [JsonProperty("content")]
        public Content Content { get; set; }
        [JsonProperty("author")]
        public int Author { get; set; }
        [JsonProperty("featured_media")]
        public int FeaturedMedia { get; set; }
        /// <summary>
        /// Filled only when the request asks WordPress to embed linked records; otherwise it stays
        /// null.
        /// </summary>
        [JsonProperty("_embedded")]
        public ServerWallImageEmbedded Embedded { get; set; }
    }

    class ServerWallImageEmbedded
    {
        [JsonProperty("author")]
        public System.Collections.Generic.List<ServerUser> Author { get; set; }

        /// <summary>
        /// WordPress names this embedded key with a colon, so the attribute is required for it to
        /// bind.
        /// </summary>
        [JsonProperty("wp:featuredmedia")]
        public System.Collections.Generic.List<ServerMedia> FeaturedMedia { get; set; }
    }

    class NewServerWallImage
    {
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("content")]
        public string Content { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        /// <summary>
        /// Refers to a media item that must already have been uploaded, by its id.
        /// </summary>
        [JsonProperty("featured_media")]
        public int FeaturedMedia { get; set; }
    }

    class ServerMedia
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("source_url")]
        public string SourceUrl { get; set; }
    }

    class ServerPost
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("date")]
        public System.DateTime Date { get; set; }

        [JsonProperty("title")]
        public Content Title { get; set; }

        [JsonProperty("content")]
        public Content Content { get; set; }

        [JsonProperty("author")]
        public int Author { get; set; }

        [JsonProperty("_embedded")]
        public ServerPostEmbedded Embedded { get; set; }

        /// <summary>
        /// Each gallery entry is an array whose first item is read as the image URL; the other
        /// items are left untyped.
        /// </summary>
        [JsonProperty("store_gallery")]
        public System.Collections.Generic.List<System.Collections.Generic.List<object>> StoreGallery { get; set; }
    }

    class ServerPostEmbedded
    {
        [JsonProperty("author")]
        public System.Collections.Generic.List<ServerUser> Author { get; set; }

        /// <summary>
        /// WordPress nests replies as a list of lists.
        /// </summary>
        [JsonProperty("replies")]
        public System.Collections.Generic.List<System.Collections.Generic.List<ServerComment>> Replies { get; set; }

        [JsonProperty("wp:featuredmedia")]
        public System.Collections.Generic.List<ServerMedia> FeaturedMedia { get; set; }
    }

    class NewServerPost
    {
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("content")]
        public string Content { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("store_gallery")]
        public System.Collections.Generic.List<int> Gallery { get; set; }
        /// <summary>
        /// Nullable so the post can be sent without a header image.
        /// </summary>
        [JsonProperty("featured_media")]
        public int? HeaderImage { get; set; }
    }

    class ServerComment
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("post")]
        public int Post { get; set; }

        [JsonProperty("date")]
        public System.DateTime Date { get; set; }

        [JsonProperty("content")]
        public Content Content { get; set; }

        [JsonProperty("author")]
        public int Author { get; set; }

        [JsonProperty("author_name")]
        public string AuthorName { get; set; }
    }
    class NewServerComment
    {
        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("post")]
        public int Post { get; set; }
    }

    class ReducedServerShowroom
    {
        /// <summary>
        /// The reduced list uses a long id, while ServerShowroom uses int; both become strings in
        /// the model.
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// In the fast list the title is a plain string, not a rendered Content object.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("infostore_fields")]
        public System.Collections.Generic.List<InfostoreField> InfostoreFields { get; set; }

        internal Showroom ToShowroom() {
            Showroom Ret = new Showroom() {
                Id = Id.ToString(),
                Name = Extensions.StripHtml(Title)
            };
            // Entries with no usable position are dropped; a missing field list gives an empty
            // list, never null.
            Ret.Positions = InfostoreFields?.Select(i => i.ToGPSPosition())?.Where(i => i != null)?.ToList() ?? new System.Collections.Generic.List<GPSPosition>();
            return Ret;
        }
    }

    class ServerShowroom
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public Content Title { get; set; }

        [JsonProperty("content")]
        public Content Content { get; set; }

        [JsonProperty("postlang")]
        public string Postlang { get; set; }

        [JsonProperty("cbilink_facebook")]
        public string LinkFacebook { get; set; }

        [JsonProperty("cbilink_instagram")]
        public string LinkInstagram { get; set; }

        [JsonProperty("cbilink_external")]
        public string LinkExternal { get; set; }

        [JsonProperty("cbilink_mail")]
        public string LinkMail { get; set; }

        [JsonProperty("cbilink_phone")]
        public string LinkPhone { get; set; }

        [JsonProperty("infostore_fields")]
        public System.Collections.Generic.List<InfostoreField> InfostoreFields { get; set; }

        [JsonProperty("logo_store")]
        public string LogoStore { get; set; }

        [JsonProperty("store_gallery")]
        public System.Collections.Generic.List<System.Collections.Generic.List<object>> StoreGallery { get; set; }

        [JsonProperty("_embedded")]
        public ServerShowroomEmbedded Embedded { get; set; }

        public Model.Showroom ToShowroom() {
            Model.Showroom Ret = new Showroom() {
                Id = Id.ToString(),
                Name = Title.Rendered?.StripHtml(),
                FacebookUrl = LinkFacebook,
                InstagramUrl = LinkInstagram,
                WebUrl = LinkExternal,
                Thumbnail = Embedded?.FeaturedMedia?.FirstOrDefault()?.SourceUrl ?? LogoStore,
                Gallery = StoreGallery?.Select(i => i.FirstOrDefault() as string)?.Where(i => !string.IsNullOrWhiteSpace(i))?.ToList(),
                Positions = InfostoreFields?.Select(i => i.ToGPSPosition()).Where(i => i != null).ToList() ?? new System.Collections.Generic.List<GPSPosition>(),
                Description = Content.Rendered.Trim(),
                Phone = LinkPhone,
                Email = LinkMail,
                Logo = LogoStore
            };
            return Ret;
        }
    }

    class ServerShowroomEmbedded
    {
        [JsonProperty("wp:featuredmedia")]
        public System.Collections.Generic.List<ServerMedia> FeaturedMedia { get; set; }
    }
}
