/*
 * Calculator input: price, down payment, period and rate, with optional later changes and a flag
 * that asks for a PDF.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.MortgageCalculator
{
    public sealed class MortgageCalculatorRequestDto
    {
        /// <summary>
        /// The property names differ from the wire keys: Sum is sent as estate_price, InitialPayRub
        /// as down_payment, and TermMonth as period.
        /// </summary>
        [JsonProperty("estate_price")]
        public int Sum { get; set; }

        [JsonProperty("down_payment")]
        public int InitialPayRub { get; set; }

        [JsonProperty("period")]
        public int TermMonth { get; set; }

        [JsonProperty("rate")]
        public float Rate { get; set; }

        [JsonProperty("new_conditions")]
        public IEnumerable<MortgageNewConditionDto> NewConditions { get; set; }

        /// <summary>
        /// NeedPdfLink is sent as view_pdf.
        /// </summary>
        [JsonProperty("view_pdf")]
        public bool NeedPdfLink { get; set; }
    }
}
