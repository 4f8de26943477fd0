/*
 * Holds the mortgage filters for a complex's flat list. Every property ignores nulls, so unset
 * filters are left out of the JSON instead of being sent as null.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageSelection
{
    public class ComplexInfoFlatFiltersRequestDto
    {
        [JsonProperty("down_payment", NullValueHandling = NullValueHandling.Ignore)] // первоначальный взнос
        public int? InitialPayment { get; set; }
        [JsonProperty("monthly_payment", NullValueHandling = NullValueHandling.Ignore)] // ежемесячный платеж
        public int? MonthlyPayment { get; set; }
        [JsonProperty("period", NullValueHandling = NullValueHandling.Ignore)] // срок кредита
        public int? CreditTerm { get; set; }
        [JsonProperty("rate", NullValueHandling = NullValueHandling.Ignore)] // ставка
        public decimal? Rate { get; set; }
        /// <summary>
        /// Null arrays are left out, but an empty array is still serialized as [].
        /// </summary>
        [JsonProperty("bank", NullValueHandling = NullValueHandling.Ignore)] // id банков
        public int[] Banks { get; set; }
        [JsonProperty("mortgage_type", NullValueHandling = NullValueHandling.Ignore)] // типы ипотек
        public string[] MortgageTypes { get; set; }
    }
}
