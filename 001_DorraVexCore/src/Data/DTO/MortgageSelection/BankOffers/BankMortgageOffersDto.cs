/*
 * Wraps a flat offer list with the echoed down payment and period and a PDF link, with no per-bank
 * grouping, unlike AllMortgageOffersDto.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageSelection.BankOffers
{
    public class BankMortgageOffersDto
    {
        [JsonProperty("down_payment")]
        public int? InitialPayment { get; set; }
        [JsonProperty("period")]
        public int? TermInMonths { get; set; }
        [JsonProperty("terms")]
        public BankMortgageOfferDto[] BankOffers { get; set; }
        [JsonProperty("pdf")]
        public string PdfUrl { get; set; }
    }
}
