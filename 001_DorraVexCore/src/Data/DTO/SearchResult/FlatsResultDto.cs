/*
 * Returns a list of FlatItemDto entries with the count as a string; Flats binds by name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class FlatsResultDto
    {
        public List<FlatItemDto> Flats { get; set; }
        [JsonProperty("count")]
        public string Count { get; set; }
    }
}
