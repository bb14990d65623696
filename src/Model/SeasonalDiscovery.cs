/*
 * Plain data for seasonal discoveries and their categories, each discovery with an image, HTML
 * content and a Pdf string.
 */
namespace FENNORIX.Model
{
    public class SeasonalDiscoveryCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class SeasonalDiscovery
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// HTML text
        /// </summary>
        public string Content { get; set; }
        public string Pdf { get; set; }
    }
}
