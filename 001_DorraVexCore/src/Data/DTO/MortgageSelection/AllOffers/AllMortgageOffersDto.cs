/*
 * Top-level reply for offers grouped by bank, echoing the down payment and period used and
 * carrying a PDF link as a plain string.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageSelection.AllOffers
{
    public class AllMortgageOffersDto
    {
        [JsonProperty("down_payment")]
        public int? InitialPayment { get; set; }
        [JsonProperty("period")]
        public int? TermInMonths { get; set; }
        [JsonProperty("banks")]
        public AllBankMortgageOffersDto[] AllOffers { get; set; }
        [JsonProperty("pdf")]
        public string PdfUrl { get; set; }
    }
}
