/*
 * Holds the JSON shapes exchanged with the server, mapped field by field through Newtonsoft
 * JsonProperty attributes, and turns them into the app's Model objects. Each server class is a
 * flat property bag. Its To... method copies fields across, strips HTML from rendered titles,
 * filters gallery and link data, and converts InfostoreField entries into GPS positions, dropping
 * any that yield none. ServerShop.ToShop(brands) runs the plain ToShop first and then fills brand
 * names from a brand list the caller must already hold. NewServerEmployee works in the other
 * direction, building the server shape from a Model.Employee.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using FENNORIX.Model;

namespace FENNORIX.ServerComm.Data
{
    /// <summary>
    /// Light shop record carrying only id, title and locations. Its title is a plain string here,
    /// whereas ServerShop receives a rendered Content object.
    /// </summary>
    internal class ReducedServerShop
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("infostore_fields")]
        public List<InfostoreField> InfostoreFields { get; set; }

        /// <summary>
        /// Fills only Id, Name and Positions, so every other Model.Shop member keeps its default
        /// value.
        /// </summary>
        internal Model.Shop ToShop()
        {
            var res = new Model.Shop
            {
                Id = Id.ToString(),
                Name = Title.StripHtml()
            };

            // A null InfostoreFields gives an empty list rather than null, and fields whose
            // conversion returns null are left out, so callers can iterate Positions without a
            // null check.
            res.Positions = InfostoreFields?
                .Select(i => i.ToGPSPosition())
                .Where(i => i != null)?.ToList() ?? new List<Model.GPSPosition>();


            return res;
        }
    }

    /// <summary>
    /// Full shop record. The numeric server id becomes the string Id of Model.Shop, and its
    /// BrandIds are only resolved to names by the ToShop overload that takes a brand list.
    /// </summary>
    internal class ServerShop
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
        public List<InfostoreField> InfostoreFields { get; set; }

        [JsonProperty("logo_store")]
        public string LogoStore { get; set; }
        /// <summary>
        /// Each gallery entry arrives as its own inner JSON array, and the conversion methods read
        /// only that array's first element as the image URL.
        /// </summary>
        [JsonProperty("store_gallery")]
        public List<List<dynamic>> StoreGallery { get; set; }

        [JsonProperty("shopnow_link")]
        public List<ServerShopLink> ShopLinks { get; set; }

        [JsonProperty("_embedded")]
        public ServerShopEmbedded Embedded { get; set; }
        /// <summary>
        /// Holds brand ids only. ToShop(brands) looks them up against a separately supplied brand
        /// list to get names.
        /// </summary>
        [JsonProperty("brand_taxcbi")]
        public List<int> BrandIds { get; set; }

        /// <summary>
        /// Builds the shop without brands. ToShop(brands) calls this first and then adds the brand
        /// names.
        /// </summary>
        public Model.Shop ToShop()
        {
            var res = new Model.Shop
            {
                Id = Id.ToString(),
                Name = Title.Rendered?.StripHtml(),
                FacebookUrl = LinkFacebook,
                InstagramUrl = LinkInstagram,
                WebUrl = LinkExternal
            };
            // Prefers the URL of the first embedded featured media. It falls back to LogoStore
            // when the embed block, its list or the first item is missing, so a shop with a logo
            // but no featured image still gets a thumbnail.
            res.Thumbnail = Embedded?.FeaturedMedia?.FirstOrDefault()?.SourceUrl ?? LogoStore;
            // Keeps the first element of each inner array only when it is a string at runtime and
            // not blank. A null StoreGallery leaves Gallery null, unlike Positions, which falls
            // back to an empty list.
            res.Gallery = StoreGallery?.Select(i => i.FirstOrDefault()).OfType<string>().Where(i => !string.IsNullOrWhiteSpace(i)).ToList();

            res.Positions = InfostoreFields?
                .Select(i => i.ToGPSPosition())
                .Where(i => i != null)?.ToList() ?? new List<Model.GPSPosition>();

            res.Description = Content.Rendered.Trim();
            res.Phone = LinkPhone;
            res.Email = LinkMail;
            res.Logo = LogoStore;

            // Keeps only entries whose resolved Name and Link are both non-blank. Name and Link
            // each take their own first non-blank slot, so Name1 blank, Name2 "Shop" and Link1 "u"
            // give Name "Shop" with Url "u". A null ShopLinks leaves the result null.
            res.ShopLinks = ShopLinks?.Where(s => !string.IsNullOrWhiteSpace(s.Name) && !string.IsNullOrWhiteSpace(s.Link)).Select(s => new Model.ShopNowLink
            {
                Name = s.Name,
                Url = s.Link
            })?.ToList();

            return res;
        }

        /// <summary>
        /// Requires both brands and BrandIds to be non-null, because both are enumerated or queried
        /// without a null check.
        /// </summary>
        public Model.Shop ToShop(List<Model.Brand> brands)
        {
            var elem = ToShop();
            // Picks the brands whose id is in BrandIds, sorts them by name and keeps only the
            // names. With BrandIds [3, 7] and brands 7 "Zeta", 3 "Alpha", 9 "Omega", the result is
            // ["Alpha", "Zeta"]. Repeated ids in BrandIds add nothing, but a brand listed twice in
            // brands appears twice.
            elem.Brands = brands.Where(b => BrandIds.Contains(b.Id)).OrderBy(b => b.Name).Select(b => b.Name).ToList();

            return elem;
        }
    }

    /// <summary>
    /// The server sends up to five numbered name and link slots per entry. Name and Link pick among
    /// them independently, each taking its own first non-blank slot.
    /// </summary>
    internal class ServerShopLink
    {
        [JsonProperty("nameshopnow_1")]
        public string Name1 { get; set; }
        [JsonProperty("linkshopnow_1")]
        public string Link1 { get; set; }
        [JsonProperty("nameshopnow_2")]
        public string Name2 { get; set; }
        [JsonProperty("linkshopnow_2")]
        public string Link2 { get; set; }
        [JsonProperty("nameshopnow_3")]
        public string Name3 { get; set; }
        [JsonProperty("linkshopnow_3")]
        public string Link3 { get; set; }
        [JsonProperty("nameshopnow_4")]
        public string Name4 { get; set; }
        [JsonProperty("linkshopnow_4")]
        public string Link4 { get; set; }
        [JsonProperty("nameshopnow_5")]
        public string Name5 { get; set; }
        [JsonProperty("linkshopnow_5")]
        public string Link5 { get; set; }

        /// <summary>
        /// Returns the first non-blank name, checked in order 1 to 5, or null when all five are
        /// blank.
        /// </summary>
        public string Name
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Name1)) return Name1;
                if (!string.IsNullOrWhiteSpace(Name2)) return Name2;
                if (!string.IsNullOrWhiteSpace(Name3)) return Name3;
                if (!string.IsNullOrWhiteSpace(Name4)) return Name4;
                if (!string.IsNullOrWhiteSpace(Name5)) return Name5;

                return null;
            }
        }
        /// <summary>
        /// Returns the first non-blank link, checked in order 1 to 5, or null when all five are
        /// blank. The slot it picks need not match the slot Name picks.
        /// </summary>
        public string Link
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(Link1)) return Link1;
                if (!string.IsNullOrWhiteSpace(Link2)) return Link2;
                if (!string.IsNullOrWhiteSpace(Link3)) return Link3;
                if (!string.IsNullOrWhiteSpace(Link4)) return Link4;
                if (!string.IsNullOrWhiteSpace(Link5)) return Link5;

                return null;
            }
        }
    }

    /// <summary>
    /// Wraps the featured-media list of the "_embedded" block. ServerShop and ServerAffiliation
    /// read only the SourceUrl of its first item.
    /// </summary>
    internal class ServerShopEmbedded
    {
        [JsonProperty("wp:featuredmedia")]
        public List<ServerMedia> FeaturedMedia { get; set; }
    }

    /// <summary>
    /// Plain id and name pair for a brand.
    /// </summary>
    internal class ServerBrand
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    // FENNORIX PARTNERS
    internal class ServerPartner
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
        public List<InfostoreField> InfostoreFields { get; set; }

        [JsonProperty("logo_store")]
        public string LogoStore { get; set; }

        [JsonProperty("store_gallery")]
        public List<List<dynamic>> StoreGallery { get; set; }

        /// <summary>
        /// Same mapping as ServerShop.ToShop but without thumbnail, shop links or brands. The phone
        /// goes to PhoneNumber instead of Phone.
        /// </summary>
        public Model.Partner ToPartner()
        {
            var res = new Model.Partner
            {
                Id = Id.ToString(),
                Name = Title.Rendered?.StripHtml(),
                FacebookUrl = LinkFacebook,
                InstagramUrl = LinkInstagram,
                WebUrl = LinkExternal
            };

            // Takes the first string element of each gallery array and skips blanks. Gallery stays
            // null when StoreGallery is null.
            res.Gallery = StoreGallery?.Select(i => i.FirstOrDefault()).OfType<string>().Where(i => !string.IsNullOrWhiteSpace(i)).ToList();

            // Falls back to an empty list when InfostoreFields is null, and drops fields that
            // convert to null.
            res.Positions = InfostoreFields?
                .Select(i => i.ToGPSPosition())
                .Where(i => i != null)?.ToList() ?? new List<Model.GPSPosition>();

            res.Description = Content.Rendered.Trim();
            res.PhoneNumber = LinkPhone;
            res.Email = LinkMail;
            res.Logo = LogoStore;

            return res;
        }
    }

    // FENNORIX AFFILIATE
    internal class ServerAffiliationCategory
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("count")]
        public int Count { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("taxonomy")]
        public string Taxonomy { get; set; }
        [JsonProperty("postlang")]
        public string Postlang { get; set; }

        /// <summary>
        /// Copies id, count, description and name, turning Id into a string. Taxonomy and Postlang
        /// are not carried over.
        /// </summary>
        public Model.AffiliationCategory ToAffiliationCategory() =>
            new Model.AffiliationCategory
            {
                Id = Id.ToString(),
                Count = Count,
                Description = Description,
                Name = Name,
            };
    }

    internal class ServerAffiliation
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public Content Title { get; set; }

        [JsonProperty("content")]
        public Content Content { get; set; }

        /// <summary>
        /// Rendered short summary of the affiliation. Its trimmed text becomes
        /// Model.Affiliation.Excerpt.
        /// </summary>
        [JsonProperty("excerpt")]
        public Content Excerpt { get; set; }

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
        public List<InfostoreField> InfostoreFields { get; set; }

        [JsonProperty("logo_store")]
        public string LogoStore { get; set; }

        [JsonProperty("store_gallery")]
        public List<List<dynamic>> StoreGallery { get; set; }

        [JsonProperty("_embedded")]
        public ServerShopEmbedded Embedded { get; set; }

        /// <summary>
        /// Shares the gallery, position and contact mapping of ServerPartner. It adds the excerpt
        /// and takes the logo from embedded media instead.
        /// </summary>
        public Model.Affiliation ToAffiliation()
        {
            var res = new Model.Affiliation
            {
                Id = Id.ToString(),
                Name = Title.Rendered?.StripHtml(),
                FacebookUrl = LinkFacebook,
                InstagramUrl = LinkInstagram,
                WebUrl = LinkExternal
            };

            res.Gallery = StoreGallery?.Select(i => i.FirstOrDefault()).OfType<string>().Where(i => !string.IsNullOrWhiteSpace(i)).ToList();

            res.Positions = InfostoreFields?
                .Select(i => i.ToGPSPosition())
                .Where(i => i != null)?.ToList() ?? new List<Model.GPSPosition>();

            res.Description = Content.Rendered.Trim();
            res.PhoneNumber = LinkPhone;
            res.Email = LinkMail;
            res.Excerpt = Excerpt.Rendered.Trim();
            // Unlike ServerShop, the logo comes only from the first featured media, and LogoStore
            // is not read here.
            res.Logo = Embedded?.FeaturedMedia?.FirstOrDefault()?.SourceUrl;
            // Missing featured media becomes an empty string, so Logo is never null when this
            // method returns.
            if (res.Logo == null) res.Logo = "";

            return res;
        }
    }

    // USERS
    internal class ServerEmployee
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public Content Title { get; set; }

        [JsonProperty("content")]
        public Content Content { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        /// <summary>
        /// Id of the linked shop, kept as a string and copied to Employee.EntityId.
        /// </summary>
        [JsonProperty("shop_fennorix_id")]
        public string ShopFennorixId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("surname")]
        public string Surname { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Optional expanded record of the linked shop. Only its post title is read, and it becomes
        /// EntityName.
        /// </summary>
        [JsonProperty("shop_fennorix_extended")]
        public ShopFennorixExtended ShopFennorixExtended { get; set; }

		/// <summary>
		/// Strips HTML from the rendered content before trimming it for Description. A missing
		/// extended record yields an EntityName of "" rather than null, and Id stays numeric.
		/// </summary>
		public Model.Employee ToEmployee()
        {
            return new Model.Employee
            {
                Email = Email,
                Description = Content.Rendered.StripHtml().Trim(),
                Name = Name,
                Surname = Surname,
                Id = Id,
                PhoneNumber = Phone,
                EntityId = ShopFennorixId,
                EntityName = ShopFennorixExtended?.PostTitle ?? ""
            };
        }
    }

    /// <summary>
    /// Carries only the post title of the linked shop.
    /// </summary>
    public class ShopFennorixExtended
    {
        [JsonProperty("post_title")]
        public string PostTitle { get; set; }
    }

    /// <summary>
    /// Write shape of an employee. Title and content are plain strings here, not rendered objects
    /// as in ServerEmployee, and the server id is absent.
    /// </summary>
    internal class NewServerEmployee
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("shop_fennorix_id")]
        public string ShopFennorixId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("surname")]
        public string Surname { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Builds the title by joining name and surname with one space. C# treats a null part as
        /// empty, so Name "Ada" with a null Surname gives "Ada ". Status is always set to
        /// "publish".
        /// </summary>
        public static NewServerEmployee FromEmployee(Model.Employee employee)
        {
            return new NewServerEmployee
            {
                Content = employee.Description,
                Email = employee.Email,
                Name = employee.Name,
                Phone = employee.PhoneNumber,
                ShopFennorixId = employee.EntityId,
                Status = "publish",
                Surname = employee.Surname,
                Title = employee.Name + " " + employee.Surname
            };
        }
    }

    /// <summary>
    /// Id lists of the shops and showrooms tied to a user, alongside a numeric association id.
    /// </summary>
    public class UserElements
    {
        [JsonProperty("id_associato")]
        public int IdAssociato { get; set; }
        [JsonProperty("shops_fennorix")]
        public List<int> ShopIds { get; set; }
        [JsonProperty("showroom_fennorix")]
        public List<int> ShowroomIds { get; set; }
    }

    public class UserCard
    {
        [JsonProperty("fileurl_card")]
        public string ImageUrl { get; set; }
    }

    /// <summary>
    /// Home slider title plus gallery entries in the same nested-array form as StoreGallery.
    /// </summary>
    internal class ServerHomeGallery
    {
        [JsonProperty("titolo_slider_home")]
        public string Title { get; set; }

        [JsonProperty("ids_slider_home")]
        public List<List<dynamic>> Gallery { get; set; }
    }
    /// <summary>
    /// One home advertisement with separate mobile and desktop images and a target link.
    /// </summary>
    internal class ServerHomeAdvertisements
    {
        [JsonProperty("spot_img_mobile")]
        public string SpotImgMobile { get; set; }

        [JsonProperty("spot_img_desktop")]
        public string SpotImgDesktop { get; set; }

        [JsonProperty("spot_link")]
        public string SpotLink { get; set; }

        /// <summary>
        /// Returns the mobile image when it is non-blank and the desktop image otherwise. The
        /// desktop value is returned unchecked, so it may itself be null or blank.
        /// </summary>
        public string Image
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(SpotImgMobile))
                    return SpotImgMobile;
                return SpotImgDesktop;
            }
        }
    }

    /// <summary>
    /// Title, image and link of a single home news item.
    /// </summary>
    internal class ServerHomeNews
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("url")]
        public string Url { get; set; }
    }

    // SEASONAL DISCOVERY FENNORIX
    
    public class TaxSeasonalDiscovery
    {
        /// <summary>
        /// The server's term_id is exposed here as Id.
        /// </summary>
        [JsonProperty("term_id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
    /// <summary>
    /// Single seasonal discovery post with title, image, content and an optional PDF.
    /// </summary>
    public class PostSeasonalDiscovery
    {
        /// <summary>
        /// Nullable, so a post that arrives without a postID deserializes with Id null instead of
        /// 0.
        /// </summary>
        [JsonProperty("postID")]
        public int? Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("image")]
        public string Image { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("pdf")]
        public string Pdf { get; set; }
    }

}
