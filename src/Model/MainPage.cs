/*
 * Plain data for the home page: a titled gallery of image URLs, carousel news items and
 * advertisements, the last two each pairing an image with an external link.
 */
using System.Collections.Generic;

namespace FENNORIX.Model
{
    public class MainPageGallery
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public List<string> Images { get; set; }
    }

    /// <summary>
    /// A news item of the home page carousel
    /// </summary>
    public class MainPageElement
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string ImageUrl { get; set; }
        public string ExternalUrl { get; set; }
    }

    public class MainPageAdvertisement
    {
        public string ImageUrl { get; set; }
        public string ExternalUrl { get; set; }
    }
}
