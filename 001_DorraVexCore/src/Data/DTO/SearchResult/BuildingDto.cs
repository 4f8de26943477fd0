/*
 * Carries one building's id, title and completion type, each bound to a lower-case JSON key.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class BuildingDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("completion_type")]
        public string CompletionType { get; set; }
    }
}
