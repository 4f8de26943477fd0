/*
 * Describes a finishing with a title, a description and several images; the JSON images list lands
 * in the property named Photo.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class FinishingResponseListDto
    {
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("images")]
        public List<string> Photo { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
