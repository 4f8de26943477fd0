/*
 * Maps one mortgage program in a flat list of offers. In AllBankMortgageOfferDto the bank details
 * sit on the parent group; here each offer carries its own bank id, name and logo next to the
 * program fields.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageSelection.BankOffers
{
    public class BankMortgageOfferDto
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
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("program_type")]
        public string ProgramType { get; set; }
        /// <summary>
        /// Nullable numbers come back as null when the server omits or nulls them.
        /// </summary>
        [JsonProperty("min_rate")]
        public decimal? MinRate { get; set; }
        [JsonProperty("period")]
        public int? TermInMonths { get; set; }
        [JsonProperty("mortgage_pay")]
        public int? MortgagePayment { get; set; }
        [JsonProperty("monthly_payment")]
        public int? MonthlyPayment { get; set; }
    }
}
