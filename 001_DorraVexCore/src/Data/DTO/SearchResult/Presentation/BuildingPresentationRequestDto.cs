/*
 * Builds a presentation request for a building, where the id is fixed by the constructor and has
 * no setter, and the email can be set afterwards.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult.Presentation
{
    public class BuildingPresentationRequestDto
    {
        [JsonProperty("building_id")]
        public int BuildingId { get; }

        [JsonProperty("email")]
        public string Email { get; set; }

        public BuildingPresentationRequestDto(int buildingId)
        {
            BuildingId = buildingId;
        }
    }
}
