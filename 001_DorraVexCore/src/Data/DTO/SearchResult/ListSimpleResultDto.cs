/*
 * Wraps one page of simple search results as an array, with the totals carried as strings under
 * "count" and "count_flats".
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class ListSimpleResultDto
    {
        [JsonProperty("objects")]
        public LifeBlockSimpleDto[] Objects { get; set; }

        [JsonProperty("count")]
        public string Count { get; set; }

        [JsonProperty("count_flats")]
        public string CountFlats { get; set; }
    }
}
