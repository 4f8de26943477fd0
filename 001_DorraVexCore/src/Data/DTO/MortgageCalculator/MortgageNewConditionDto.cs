/*
 * Describes one change to the loan from a given month: a new rate, a prepayment amount and a
 * conversion method. All three are typed as numbers and are sent inside the request's
 * new_conditions.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageCalculator
{
    public class MortgageNewConditionDto
    {
        [JsonProperty("month")]
        public int Month { get; set; }

        [JsonProperty("new_rate")]
        public float NewRate { get; set; }

        [JsonProperty("prepayment_amount")]
        public float PrepaymentAmount{ get; set; }

        [JsonProperty("conversion_method")]
        public int ConversionMethod { get; set; }
    }
}
