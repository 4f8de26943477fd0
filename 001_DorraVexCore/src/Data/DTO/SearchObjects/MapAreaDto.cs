/*
 * Describes a map viewport as its bounds, its center point and the integer zoom level sent under
 * "zoom".
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchObjects
{
    public class MapAreaDto
    {
        [JsonProperty("bounds")]
        public MapBoundsDto Bounds { get; set; }

        [JsonProperty("center")]
        public AreaCenterDto Center { get; set; }

        [JsonProperty("zoom")]
        public int MapZoom { get; set; }
    }
}
