/*
 * Summarises a commercial listing block: titles, area and subway access, offer count, cost and
 * area ranges, completion date, developer, and a per-room-count breakdown in FlatsDto.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    /// <summary>
    /// Это БУ время от времени запаздывает с обновлением названий полей
    /// Вот поэтому такой разнобой
    /// </summary>
    public class LifeBlockCommercialDto
    {
        /// <summary>
        /// Unlike LifeBlockDto, this type reads unprefixed keys such as area and subway_station,
        /// and it has no price range.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("obj_title")]
        public string ObjectTitle { get; set; }
        [JsonProperty("area")]
        public string Area { get; set; }
        [JsonProperty("subway_station")]
        public string SubwayStationName { get; set; }
        [JsonProperty("subway_distance")]
        public string SubwayDistance { get; set; }
        [JsonProperty("movement_item")]
        public string MovementItem { get; set; }
        [JsonProperty("movement_type")]
        public string MovementTypeName { get; set; }
        /// <summary>
        /// Count stays text, so any numeric comparison needs a parse first.
        /// </summary>
        [JsonProperty("cnt")]
        public string Count { get; set; }
        /// <summary>
        /// Ranges are non-nullable doubles: a missing key leaves 0, which looks the same as a real
        /// zero, and a JSON null fails deserialization.
        /// </summary>
        [JsonProperty("cost_max")]
        public double CostMax { get; set; }
        [JsonProperty("cost_min")]
        public double CostMin { get; set; }
        [JsonProperty("area_all_max")]
        public double AreaAllMax { get; set; }
        [JsonProperty("area_all_min")]
        public double AreaAllMin { get; set; }
        [JsonProperty("date_completion")]
        public string DateCompletion { get; set; }
        [JsonProperty("dev_header")]
        public string DevHeader { get; set; }
        [JsonProperty("flats")]
        public FlatsDto Flats { get; set; }
    }
}
