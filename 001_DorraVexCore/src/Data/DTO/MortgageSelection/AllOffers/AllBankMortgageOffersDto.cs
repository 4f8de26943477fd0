/*
 * Describes one bank in the all-banks offer list: its ids, name and logo, summary minimums across
 * its programs, and the programs themselves under "terms".
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageSelection.AllOffers
{
    public class AllBankMortgageOffersDto
    {
        /// <summary>
        /// The record's own id and the bank's id arrive under separate keys, "id" and "bank_id".
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }
        [JsonProperty("bank_id")]
        public int BankId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("logo")]
        public string Logo { get; set; }
        [JsonProperty("programs_min_pay")]
        public int? MinPayment { get; set; }
        [JsonProperty("programs_min_cost")]
        public int? MinCost { get; set; }
        [JsonProperty("programs_min_rate")]
        public decimal? MinRate { get; set; }
        [JsonProperty("terms")]
        public AllBankMortgageOfferDto[] BankOffers { get; set; }
    }
}
