/*
 * Collects the finishing data of one response: a general description, titled descriptions, and
 * finishing options with photos. Each list is null when its key is absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class FinishingsResponseDto
    {
        [JsonProperty("descriptions")]
        public List<FinishDescriptionDto> Descriptions { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("finishings")]
        public List<FinishingDto> Finishings { get; set; }
    }
}
