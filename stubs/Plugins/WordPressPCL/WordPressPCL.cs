// Stand-in for WordPressPCL 1.x (WordPressClient, SetJWToken, Media.Create). Written from the app's caller
// (ServerManager.AuthenticatedAddMedia) and the upload the backend expects, not from the library's source.
// Media.Create POSTs the raw bytes to <base>/media with the bearer token, and returns the media object
// parsed from the JSON answer; a non-2xx answer throws.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WordPressPCL.Client;
using WordPressPCL.Models;

namespace WordPressPCL
{
    public class WordPressClient
    {
        internal static readonly HttpClient Http = new HttpClient();

        /// <param name="wordPressUri">The REST base, e.g. https://host/wp-json/wp/v2</param>
        /// <param name="defaultPath">Prefixed to every route.</param>
        public WordPressClient(string wordPressUri, string defaultPath)
        {
            BaseUri = new Uri(wordPressUri.EndsWith("/") ? wordPressUri : wordPressUri + "/");
            DefaultPath = defaultPath ?? "";
            Media = new Media(this);
        }

        public Uri BaseUri { get; }
        public string DefaultPath { get; }
        internal string JWToken { get; private set; }

        public Media Media { get; }

        public void SetJWToken(string token) => JWToken = token;
    }
}

namespace WordPressPCL.Client
{
    public class Media
    {
        readonly WordPressClient client;

        internal Media(WordPressClient client) { this.client = client; }

        /// <summary>Uploads <paramref name="fileStream"/> as the media file <paramref name="filename"/>.</summary>
        public async Task<MediaItem> Create(Stream fileStream, string filename)
        {
            var content = new StreamContent(fileStream);
            content.Headers.ContentType = new MediaTypeHeaderValue(MimeType(filename));
            // The name goes unquoted, as WordPress reads it from this header.
            content.Headers.TryAddWithoutValidation("Content-Disposition", "attachment; filename=" + filename);
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(client.BaseUri, client.DefaultPath + "media")) { Content = content };
            if (!string.IsNullOrEmpty(client.JWToken))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", client.JWToken);

            using (var response = await WordPressClient.Http.SendAsync(request).ConfigureAwait(false))
            {
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    throw new WPException($"{(int)response.StatusCode} {response.ReasonPhrase}: {body}");
                return JsonConvert.DeserializeObject<MediaItem>(body);
            }
        }

        static string MimeType(string filename)
        {
            switch (Path.GetExtension(filename ?? "").ToLowerInvariant())
            {
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".png": return "image/png";
                case ".gif": return "image/gif";
                default: return "application/octet-stream";
            }
        }
    }
}

namespace WordPressPCL.Models
{
    public class MediaItem
    {
        [JsonProperty("id")] public int Id { get; set; }
    }

    public class WPException : Exception
    {
        public WPException(string message) : base(message) { }
    }
}
