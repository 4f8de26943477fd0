/*
 * Carries the allowed ranges for the mortgage selection inputs as min and max pairs for down
 * payment, monthly payment, term and rate. Every bound is nullable, so a missing bound
 * deserializes as null.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageSelection
{
    public class MortgageSelectionMinMaxDto
    {
        [JsonProperty("down_payment_min")]
        public int? MinInitialPayment { get; set; }
        [JsonProperty("down_payment_max")]
        public int? MaxInitialPayment { get; set; }
        [JsonProperty("monthly_payment_min")]
        public int? MinMonthlyPayment { get; set; }
        [JsonProperty("monthly_payment_max")]
        public int? MaxMonthlyPayment { get; set; }
        [JsonProperty("period_min")]
        public int? MinTermInMonths { get; set; }
        [JsonProperty("period_max")]
        public int? MaxTermInMonths { get; set; }
        [JsonProperty("rate_min")]
        public decimal? MinRate { get; set; }
        [JsonProperty("rate_max")]
        public decimal? MaxRate { get; set; }
    }
}
