/*
 * One payment schedule entry. It holds the debt, percents, loan balance and payment as doubles,
 * plus the details of any change and a note.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageCalculator
{
    public class PaymentDto
    {
        [JsonProperty("debt")]
        public double Debt { get; set; }

        [JsonProperty("precents")]
        public double Percents { get; set; }

        [JsonProperty("loan_balance")]
        public double LoanBalance { get; set; }

        [JsonProperty("payment")]
        public double Payment { get; set; }

        /// <summary>
        /// NewRate and PrepaymentAmount are typed as object, unlike the float fields of
        /// MortgageNewConditionDto. Newtonsoft therefore fills them with whatever JSON kind
        /// arrives, so readers must check the runtime type before use.
        /// </summary>
        [JsonProperty("new_rate")]
        public object NewRate { get; set; }

        [JsonProperty("prepayment_amount")]
        public object PrepaymentAmount { get; set; }

        /// <summary>
        /// ConversionMethod is a string here, but an int in MortgageNewConditionDto.
        /// </summary>
        [JsonProperty("conversion_method")]
        public string ConversionMethod { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }
    }
}
