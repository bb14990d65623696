/*
 * Maps an Instagram recent-media JSON response with Newtonsoft.Json. The data array becomes
 * InstagramMedia items, each holding its link, the standard-resolution image URL nested under
 * images, and the caption text. ToSocialWallPost flattens one item into a social-wall post.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using FENNORIX.Model;

namespace FENNORIX.ServerComm.Data.Instagram
{
    /// <summary>
    /// Response of users/self/media/recent
    /// </summary>
    public class InstagramFeed
    {
        [JsonProperty("data")]
        public List<InstagramMedia> Data { get; set; }
    }

    public class InstagramMedia
    {
        [JsonProperty("link")]
        public string Link { get; set; }

        [JsonProperty("images")]
        public InstagramImages Images { get; set; }

        [JsonProperty("caption")]
        public InstagramCaption Caption { get; set; }

        /// <summary>
        /// The null-conditional reads let a post with no images or caption still convert: Image
        /// becomes null and Caption the empty string.
        /// </summary>
        public SocialWallPost ToSocialWallPost() => new SocialWallPost
        {
            Link = Link,
            Image = Images?.StandardResolution?.Url,
            Caption = Caption?.Text ?? ""
        };
    }

    public class InstagramImages
    {
        [JsonProperty("standard_resolution")]
        public InstagramImage StandardResolution { get; set; }
    }

    public class InstagramImage
    {
        [JsonProperty("url")]
        public string Url { get; set; }
    }

    public class InstagramCaption
    {
        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
