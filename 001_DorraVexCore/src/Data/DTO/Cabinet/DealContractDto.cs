/*
 * Describes a deal's contract: number, type, date and time, amounts for the contract, prepayment
 * and act with their dates, a percentage, the developer and two yes-or-no flags. Money values are
 * nullable integers, so missing amounts stay null rather than zero.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    public class DealContractDto
    {
        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("time")]
        public string Time { get; set; }

        [JsonProperty("amount")]
        public int? Amount { get; set; }

        [JsonProperty("prepaid_date")]
        public string PrepaidDate { get; set; }

        [JsonProperty("prepaid_amount")]
        public int? PrepaidAmount { get; set; }

        [JsonProperty("act_amount")]
        public int? ActAmount { get; set; }

        [JsonProperty("act_date")]
        public string ActDate { get; set; }

        /// <summary>
        /// A nullable float, unlike the integer amounts.
        /// </summary>
        [JsonProperty("precent")]
        public float? Percent { get; set; }

        [JsonProperty("developer")]
        public string Developer { get; set; }

        [JsonProperty("military_mortgage")]
        public bool? IsMilitaryMortgage { get; set; }

        [JsonProperty("subsidy")]
        public bool? UsingSubsidy { get; set; }
    }
}
