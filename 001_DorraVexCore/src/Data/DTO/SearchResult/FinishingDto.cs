/*
 * Holds one finishing option's title and a single photo link, as listed in FinishingsResponseDto.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class FinishingDto
    {
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("photo")]
        public string Photo { get; set; }
    }
}
