/*
 * Wraps a parking place card by reusing ComplexInfoDto under the car_place key.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class CarPlaceInfoDto
    {
        [JsonProperty("car_place")]
        public ComplexInfoDto ComplexInfo { get; set; }
    }
}
