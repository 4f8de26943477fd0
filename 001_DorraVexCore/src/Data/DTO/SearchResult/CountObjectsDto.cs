/*
 * Carries two totals, objects and flats, read from camelCase keys; a missing key leaves zero.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class CountObjectsDto
    {
        [JsonProperty("objectsCount")]
        public int CountObjects {get;set;}
        [JsonProperty("flatsCount")]
        public int CountFlats {get;set;}
    }
}
