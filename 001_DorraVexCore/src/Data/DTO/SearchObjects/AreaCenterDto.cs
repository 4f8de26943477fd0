/*
 * Holds a map point read from the JSON keys "lat" and "lng" as doubles.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchObjects
{
    public class AreaCenterDto
    {
        [JsonProperty("lat")]
        public double Latitude { get; set; }
              
        [JsonProperty("lng")]
        public double Longitude { get; set; }
    }
}
