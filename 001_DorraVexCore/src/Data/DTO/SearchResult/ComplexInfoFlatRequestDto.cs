/*
 * Request body for one flat's card: flat_id plus filters, where a null Filters is still written
 * out as "filters": null.
 */
using Newtonsoft.Json;
using DorraVex.Core.Data.DTO.MortgageSelection;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class ComplexInfoFlatRequestDto
    {
        [JsonProperty("flat_id")]
        public int FlatId { get; set; }
        [JsonProperty("filters", NullValueHandling = NullValueHandling.Include)]
        public ComplexInfoFlatFiltersRequestDto Filters {get;set;}
    }
}
