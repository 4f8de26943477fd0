/*
 * Maps one mortgage program inside a bank's group in the all-banks offer list. The JSON "id" is
 * the program's own id (OfferId), and the numeric fields are nullable, so absent or null values
 * deserialize as null rather than 0.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageSelection.AllOffers
{
    public class AllBankMortgageOfferDto
    {
        [JsonProperty("id")]
        public int OfferId { get; set; }
        [JsonProperty("program_name")]
        public string ProgramName { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("program_type")]
        public string ProgramType { get; set; }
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
