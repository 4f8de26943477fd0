/*
 * Breaks flat statistics down by room count, mapping the keys "1" to "4", "studio" and "4p" onto
 * one FlatParamsDto each. A category missing from the JSON stays null.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class FlatsDto
    {
        [JsonProperty("1")]
        public FlatParamsDto OneRoomFlat { get; set; }
        [JsonProperty("2")]
        public FlatParamsDto TwoRoomFlat { get; set; }
        [JsonProperty("3")]
        public FlatParamsDto ThreeRoomFlat { get; set; }
        [JsonProperty("4")]
        public FlatParamsDto FourRoomFlat { get; set; }
        [JsonProperty("studio")]
        public FlatParamsDto Studio { get; set; }
        [JsonProperty("4p")]
        public FlatParamsDto FourPlusRoomFlat { get; set; }
    }
}
