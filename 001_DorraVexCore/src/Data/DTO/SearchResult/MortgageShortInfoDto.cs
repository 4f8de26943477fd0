/*
 * Summarizes one mortgage offer: offer and bank ids, bank name and logo, program name, the first
 * payment as a string, and a minimum rate and period that stay null when the reply omits them.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult
{
    public class MortgageShortInfoDto
    {
        [JsonProperty("id")]
        public int OfferId { get; set; }

        [JsonProperty("bank_id")]
        public int BankId { get; set; }

        [JsonProperty("bank_name")]
        public string BankName { get; set; }

        [JsonProperty("bank_logo")]
        public string BankLogo { get; set; }

        [JsonProperty("program_name")]
        public string ProgramName { get; set; }

        [JsonProperty("first_pay")]
        public string InitialPayment { get; set; }

        [JsonProperty("min_rate")]
        public decimal? MinRate { get; set; }

        [JsonProperty("period")]
        public decimal? TermInMonths { get; set; }
    }
}
