/*
 * Groups one bank's offers in BankOffers together with the bank's identity and nullable minimum
 * payment, cost and rate figures.
 */
namespace DorraVex.Core.Data.Entity.MortgageSelection.AllOffers
{
    public class AllBankMortgageOffersEntity
    {
        public int BankId { get; set; }
        public string BankName { get; set; }
        public string BankLogo { get; set; }
        public int? MinPayment { get; set; }
        public int? MinCost { get; set; }
        public decimal? MinRate { get; set; }

        public AllBankMortgageOfferEntity[] BankOffers { get; set; }
    }
}
