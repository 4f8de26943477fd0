/*
 * Sends a search type string and a numeric city id under "searchType" and "city_id".
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchObjects
{
    public class SearchCommercialObjectsRequestDto
    {
        [JsonProperty("searchType")]
        public string SearchType { get; set; }

        [JsonProperty("city_id")]
        public int CityId { get; set; }
    }
}
