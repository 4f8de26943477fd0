/*
 * Summarises one room category: a count as text, plus nullable minimum and maximum values for
 * cost, price and total area.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class FlatParamsDto
    {
        [JsonProperty("cnt")]
        public string Count { get; set; }
        /// <summary>
        /// Nullable doubles keep a missing or null value as null instead of 0, so an absent range
        /// stays distinct from a zero one.
        /// </summary>
        [JsonProperty("cost_max")]
        public double? CostMax { get; set; }
        [JsonProperty("cost_min")]
        public double? CostMin { get; set; }
        [JsonProperty("price_max")]
        public double? PriceMax { get; set; }
        [JsonProperty("price_min")]
        public double? PriceMin { get; set; }
        [JsonProperty("area_all_max")]
        public double? AreaAllMax { get; set; }
        [JsonProperty("area_all_min")]
        public double? AreaAllMin { get; set; }
    }
}
