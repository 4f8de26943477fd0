/*
 * Shapes a map search reply in which "objects" is an array of string-keyed dictionaries of map
 * markers, and each marker has a point, a count and a cost range.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchObjects
{
    public class MapObjectsResultDto
    {
        /// <summary>
        /// Each array element is a separate dictionary, so the same key can appear in more than one
        /// element.
        /// </summary>
        [JsonProperty("objects")]
        public Dictionary<string, MapViewObjectDto>[] Objects { get; set; }

        /// <summary>
        /// This property has no JsonProperty, so Newtonsoft binds it to a key named Count, matched
        /// without regard to case.
        /// </summary>
        public int Count { get; set; }
    }

    public class MapViewObjectDto
    {
        public string Title { get; set; }

        [JsonProperty("lat")]
        public double Latitude { get; set; }

        [JsonProperty("lon")]
        public double Longitude { get; set; }

        [JsonProperty("cnt")]
        public int Count { get; set; }

        [JsonProperty("cost_max")]
        public int CostMax { get; set; }

        [JsonProperty("cost_min")]
        public int CostMin { get; set; }
    }
}
