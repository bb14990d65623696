/*
 * Plain data for the elements the app shows: shops, showrooms, partners, affiliations grouped by
 * category, brands and the user's own reduced elements. Shop, Showroom, Partner and Affiliation
 * each keep their locations as a list of GPSPosition, which turns its coordinates into a map
 * Position, measures distances and opens the maps app through the Extensions helpers. Partner also
 * builds a vCard from its contact fields, and GenericReducedElement is read from JSON by the names
 * its attributes give.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using MixERP.Net.VCards;
using MixERP.Net.VCards.Models;

namespace FENNORIX.Model
{
    /// <summary>
    /// One location of an element, built from an infostore field
    /// </summary>
    public class GPSPosition
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string Region { get; set; }

        /// <summary>
        /// Built anew on every read from Latitude and Longitude, so a change to either shows up at
        /// once; NavigateToAsync relies on it.
        /// </summary>
        public Xamarin.Forms.GoogleMaps.Position Position => new Xamarin.Forms.GoogleMaps.Position(Latitude, Longitude);

        /// <summary>
        /// Address and city, for the line under the name
        /// </summary>
        public string CustomCompositeString => string.Join(", ", new[] { Address, City }.Where(s => !string.IsNullOrWhiteSpace(s)));

        /// <summary>
        /// Great-circle distance in km
        /// </summary>
        public double DistanceFrom(GPSPosition other) => Extensions.DistanceKm(Latitude, Longitude, other.Latitude, other.Longitude);

        /// <summary>
        /// Name becomes the label of the place in the maps app.
        /// </summary>
        public Task NavigateToAsync() => Position.NavigateToAsync(Name);
    }

    /// <summary>
    /// Besides what Showroom holds, carries ShopLinks and Brands.
    /// </summary>
    public class Shop
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<GPSPosition> Positions { get; set; }
        public string FacebookUrl { get; set; }
        public string InstagramUrl { get; set; }
        public string WebUrl { get; set; }
        public string Thumbnail { get; set; }
        public List<string> Gallery { get; set; }
        public string Description { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Logo { get; set; }
        public List<ShopNowLink> ShopLinks { get; set; }
        /// <summary>
        /// Brand names, sorted
        /// </summary>
        public List<string> Brands { get; set; }
    }

    public class ShopNowLink
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }

    public class Showroom
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<GPSPosition> Positions { get; set; }
        public string FacebookUrl { get; set; }
        public string InstagramUrl { get; set; }
        public string WebUrl { get; set; }
        public string Thumbnail { get; set; }
        public List<string> Gallery { get; set; }
        public string Description { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Logo { get; set; }
    }

    /// <summary>
    /// Calls its phone PhoneNumber where Shop and Showroom say Phone, and has no Thumbnail.
    /// </summary>
    public class Partner
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<GPSPosition> Positions { get; set; }
        public string FacebookUrl { get; set; }
        public string InstagramUrl { get; set; }
        public string WebUrl { get; set; }
        public List<string> Gallery { get; set; }
        public string Description { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string Logo { get; set; }

        /// <summary>
        /// The distinct cities of the positions, sorted
        /// </summary>
        public string CompositePositionsString => string.Join(", ", Positions?.Select(p => p.City).Where(c => !string.IsNullOrWhiteSpace(c)).Distinct().OrderBy(c => c) ?? Enumerable.Empty<string>());

        /// <summary>
        /// Name fills both the formatted name and the organization. A blank phone or email gives an
        /// empty list rather than an empty entry, and a WebUrl that IsValidUri rejects, null
        /// included, leaves Url null, so new Uri only runs on text it accepts.
        /// </summary>
        public VCard ToVCard() => new VCard
        {
            FormattedName = Name,
            Organization = Name,
            Telephones = string.IsNullOrWhiteSpace(PhoneNumber) ? new List<Telephone>() : new List<Telephone> { new Telephone { Number = PhoneNumber } },
            Emails = string.IsNullOrWhiteSpace(Email) ? new List<MixERP.Net.VCards.Models.Email>() : new List<MixERP.Net.VCards.Models.Email> { new MixERP.Net.VCards.Models.Email { EmailAddress = Email } },
            Url = WebUrl.IsValidUri() ? new Uri(WebUrl) : null
        };
    }

    /// <summary>
    /// Partner's fields plus Excerpt; AffiliationCategory groups these.
    /// </summary>
    public class Affiliation
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public List<GPSPosition> Positions { get; set; }
        public string FacebookUrl { get; set; }
        public string InstagramUrl { get; set; }
        public string WebUrl { get; set; }
        public List<string> Gallery { get; set; }
        public string Description { get; set; }
        public string PhoneNumber { get; set; }
        public string Email { get; set; }
        public string Excerpt { get; set; }
        public string Logo { get; set; }
    }

    public class AffiliationCategory
    {
        public string Id { get; set; }
        /// <summary>
        /// Set like any other property, not counted from Affiliations.
        /// </summary>
        public int Count { get; set; }
        public string Description { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// May be null: Positions then yields nothing, and affiliations whose Positions is null are
        /// skipped the same way.
        /// </summary>
        public List<Affiliation> Affiliations { get; set; }

        /// <summary>
        /// Every position of every affiliation of the category
        /// </summary>
        public IEnumerable<GPSPosition> Positions => Affiliations?.Where(a => a.Positions != null).SelectMany(a => a.Positions) ?? Enumerable.Empty<GPSPosition>();
    }

    /// <summary>
    /// Just an id, name and logo; Shop.Brands holds names, not these objects.
    /// </summary>
    public class Brand
    {
        /// <summary>
        /// An int, where the other elements here use string ids.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public string Logo { get; set; }
    }

    /// <summary>
    /// A shop or showroom of the user, as listed by the fast-list/mine endpoints
    /// </summary>
    public class GenericReducedElement
    {
        /// <summary>
        /// The server's lower-case keys id and title map to these properties through the
        /// JsonProperty names.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id")]
        public long Id { get; set; }

        [Newtonsoft.Json.JsonProperty("title")]
        public string Title { get; set; }
    }
}
