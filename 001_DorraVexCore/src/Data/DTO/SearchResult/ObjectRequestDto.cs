/*
 * Builds the request for one object by its id, with optional property and mortgage filters nested
 * under "filters".
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class ObjectRequestDto
    {
        [JsonProperty("object_id")]
        public int ObjectId { get; set; }

        /// <summary>
        /// Filters has no NullValueHandling attribute, so whether a null Filters is written depends
        /// on the serializer's own settings.
        /// </summary>
        [JsonProperty("filters")]
        public ObjectFiltersRequestDto Filters { get; set; }
    }

    public class ObjectFiltersRequestDto
    {
        /// <summary>
        /// Every filter below uses NullValueHandling.Ignore, so unset filters are left out of the
        /// JSON instead of being sent as null; for example, setting only Rate = 9.5m gives
        /// {"rate":9.5}.
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string PropertyType { get; set; }

        [JsonProperty("down_payment", NullValueHandling = NullValueHandling.Ignore)]
        public int? InitialPayment { get; set; }

        [JsonProperty("monthly_payment", NullValueHandling = NullValueHandling.Ignore)]
        public int? MonthlyPayment { get; set; }

        [JsonProperty("period", NullValueHandling = NullValueHandling.Ignore)]
        public int? CreditTerm { get; set; }

        [JsonProperty("rate", NullValueHandling = NullValueHandling.Ignore)]
        public decimal? Rate { get; set; }

        [JsonProperty("bank", NullValueHandling = NullValueHandling.Ignore)]
        public int[] Banks { get; set; }

        [JsonProperty("mortgage_type", NullValueHandling = NullValueHandling.Ignore)]
        public string[] MortgageTypes { get; set; }

    }
}
