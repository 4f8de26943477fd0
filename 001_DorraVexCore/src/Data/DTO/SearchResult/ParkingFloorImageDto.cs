/*
 * Describes a parking floor-plan image as strings: its URL, the floor and section it belongs to,
 * and a title.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class ParkingFloorImageDto
    {
        [JsonProperty("image")]
        public string ImageUrl { get; set; }

        [JsonProperty("floor")]
        public string Floor { get; set; }

        [JsonProperty("section_id")]
        public string SectionId { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
