/*
 * Top-level result with offers grouped per bank, nullable InitialPayment and TermInMonths, and a
 * PdfUrl string.
 */
namespace DorraVex.Core.Data.Entity.MortgageSelection.AllOffers
{
    public class AllMortgageOffersEntity
    {
        public int? InitialPayment { get; set; }
        public int? TermInMonths { get; set; }
        public AllBankMortgageOffersEntity[] AllOffers { get; set; }
        public string PdfUrl { get; set; }
    }
}
