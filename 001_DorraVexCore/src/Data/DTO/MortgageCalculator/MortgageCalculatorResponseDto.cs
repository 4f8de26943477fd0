/*
 * Calculator result holding the credit totals, the reduced amount and period, a keyed payment
 * schedule and an optional PDF link.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.MortgageCalculator
{
    public sealed class MortgageCalculatorResponseDto
    {
        [JsonProperty("credit_price")]
        public double CreditPrice { get; set; }

        [JsonProperty("sum_precents")]
        public double SumPercents { get; set; }

        [JsonProperty("amount_reduced")]
        public double AmountReduced { get; set; }

        [JsonProperty("period_reduced")]
        public int PeriodReduced { get; set; }

        /// <summary>
        /// Schedule keys come from the JSON object's property names. A Dictionary does not
        /// guarantee any enumeration order.
        /// </summary>
        [JsonProperty("payment_schedule")]
        public Dictionary<string, PaymentDto> PaymentSchedule { get; set; }

        /// <summary>
        /// PdfLink reads the key pdf and stays null when that key is absent.
        /// </summary>
        [JsonProperty("pdf")]
        public string PdfLink { get; set; }
    }
}
