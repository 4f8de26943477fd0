/*
 * Carries the four edges of a map rectangle as doubles, one for each compass key in the JSON.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchObjects
{
    public class MapBoundsDto
    {
        [JsonProperty("north")]
        public double North { get; set; }

        [JsonProperty("south")]
        public double South { get; set; }

        [JsonProperty("east")]
        public double East { get; set; }

        [JsonProperty("west")]
        public double West { get; set; }
    }
}
