/*
 * Shapes a list view of flats. Under "buildings", two levels of string keys lead to an array of
 * EntranceListFlatDto, each describing one flat with its id, prices, area, rooms, number, section,
 * entrance, floor, status and image. Keys stay strings, so labels are kept exactly as the source
 * sends them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class EntranceLayoutSectionDto
    {
        /// <summary>
        /// Example: Buildings["1"]["2"] gives the flat array at outer key "1" and inner key "2";
        /// the indexer throws KeyNotFoundException for a missing key, so TryGetValue suits sparse
        /// data.
        /// </summary>
        [JsonProperty("buildings")]
        public Dictionary<string,Dictionary<string, EntranceListFlatDto[]>> Buildings { get; set; }
    }

    public class EntranceListFlatDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        /// <summary>
        /// Prices and area are doubles here, unlike the string fields of FlatItemDto and
        /// ComplexInfoDto.
        /// </summary>
        [JsonProperty("totalcost")]
        public double TotalCost { get; set; }
        [JsonProperty("totalcost_base")]
        public double TotalCostBase { get; set; }
        [JsonProperty("area_all")]
        public double AreaAll { get; set; }
        [JsonProperty("num_rooms")]
        public string RoomType { get; set; }
        [JsonProperty("number")]
        public string Number { get; set; }
        [JsonProperty("section")]
        public string Section { get; set; }
        [JsonProperty("entrance_name")]
        public string EntranceName { get; set; }
        [JsonProperty("floor")]
        public int Floor { get; set; }
        [JsonProperty("status_id")]
        public string StatusId { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("status_color_rgb")]
        public string StatusColorRgb { get; set; }
        [JsonProperty("image")]
        public string ImageUrl { get; set; }
    }
}
