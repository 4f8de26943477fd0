using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO
{
    /// <summary>
    /// A newer app offered in a banner at start, with its store link for each platform.
    /// </summary>
    public class NewAppDto
    {
        [JsonProperty("show_banner")]
        public bool ShowBanner { get; set; }

        /// <summary>
        /// Null when the server does not say; the banner then can be closed.
        /// </summary>
        [JsonProperty("can_close_banner")]
        public bool? CanCloseBanner { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("ios_url")]
        public string IosUrl { get; set; }

        [JsonProperty("android_url")]
        public string AndroidUrl { get; set; }
    }
}
