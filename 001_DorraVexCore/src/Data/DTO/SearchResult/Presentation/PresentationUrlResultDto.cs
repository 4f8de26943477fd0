/*
 * Pairs the short and long URL for one presentation, read from "short" and "long".
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult.Presentation
{
    public class PresentationUrlResultDto
    {
        [JsonProperty("short")]
        public string ShortUrl { get; set; }

        [JsonProperty("long")]
        public string LongUrl { get; set; }
    }
}
