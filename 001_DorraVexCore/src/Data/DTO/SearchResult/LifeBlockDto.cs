/*
 * Summarises one residential complex block for search results. It holds the developer, the complex
 * and block titles, area and subway access, the offer count, cost, price and area ranges,
 * completion data, and FlatsDto with per-room-count figures.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class LifeBlockDto
    {
        /// <summary>
        /// The object identifier is kept as a string, while FlatItemDto reads its id into a long.
        /// </summary>
        [JsonProperty("new_object_id")]
        public string NewObjectId { get; set; }
        [JsonProperty("dev_header")]
        public string DevHeader { get; set; }
        [JsonProperty("obj_title")]
        public string ComplexTitle { get; set; }
        [JsonProperty("obj_area_name")]
        public string AreaName { get; set; }
        [JsonProperty("obj_subway_station_name")]
        public string SubwayStationName { get; set; }
        [JsonProperty("obj_subway_distance")]
        public string SubwayDistance { get; set; }
        [JsonProperty("obj_movement_item")]
        public string MovementItem { get; set; }
        [JsonProperty("obj_movement_type_name")]
        public string MovementTypeName { get; set; }
        [JsonProperty("cnt")]
        public string Count { get; set; }
        /// <summary>
        /// Ranges are non-nullable here, unlike in FlatParamsDto: an absent key yields 0, and a
        /// JSON null stops deserialization with an error.
        /// </summary>
        [JsonProperty("cost_max")]
        public double CostMax { get; set; }
        [JsonProperty("cost_min")]
        public double CostMin { get; set; }
        [JsonProperty("price_max")]
        public double PriceMax { get; set; }
        [JsonProperty("price_min")]
        public double PriceMin { get; set; }
        [JsonProperty("area_all_max")]
        public double AreaAllMax { get; set; }
        [JsonProperty("area_all_min")]
        public double AreaAllMin { get; set; }
        [JsonProperty("date_completion")]
        public string DateCompletion { get; set; }
        /// <summary>
        /// Both a full and a short completion type are carried, mirroring BlockTitle and
        /// BlockTitleShort.
        /// </summary>
        [JsonProperty("completion_type")]
        public string CompletionType { get; set; }
        [JsonProperty("completion_type_short")]
        public string CompletionTypeShort { get; set; }
        [JsonProperty("title")]
        public string BlockTitle { get; set; }
        [JsonProperty("title_short")]
        public string BlockTitleShort { get; set; }
        [JsonProperty("flats")]
        public FlatsDto Flats { get; set; }
    }
}
