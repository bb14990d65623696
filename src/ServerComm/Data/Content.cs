using Newtonsoft.Json;

namespace FENNORIX.ServerComm.Data
{
    /// <summary>
    /// WordPress rendered field (title, content, excerpt): {"rendered": "..."}
    /// </summary>
    public class Content
    {
        [JsonProperty("rendered")]
        public string Rendered { get; set; }
    }
}
