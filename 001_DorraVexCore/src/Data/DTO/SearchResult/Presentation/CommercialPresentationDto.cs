/*
 * Holds one presentation link as a display name and an "href" string.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult.Presentation
{
    public class CommercialPresentationDto
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("href")]
        public string Href { get; set; }
    }
}
