/*
 * Holds a flat array of offers with nullable InitialPayment and TermInMonths and a PdfUrl string.
 */
namespace DorraVex.Core.Data.Entity.MortgageSelection.BankOffers
{
    public class BankMortgageOffersEntity
    {
        public int? InitialPayment { get; set; }
        public int? TermInMonths { get; set; }
        public BankMortgageOfferEntity[] BankOffers { get; set; }
        public string PdfUrl { get; set; }
    }
}
