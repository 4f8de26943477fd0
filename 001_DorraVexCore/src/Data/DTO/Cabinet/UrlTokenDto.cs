using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// One-off address of a document and the token that authorises its download.
    /// </summary>
    public class UrlTokenDto
    {
        [JsonProperty("url")]
        public string Url { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
