/*
 * One program offer inside a bank's group; every numeric value is nullable, so a missing rate,
 * term or payment stays null instead of zero.
 */
namespace DorraVex.Core.Data.Entity.MortgageSelection.AllOffers
{
    public class AllBankMortgageOfferEntity
    {
        public int OfferId { get; set; }
        public string ProgramName { get; set; }

        public string ProgramType { get; set; }
        
        public string Description { get; set; }
        
        public decimal? MinRate { get; set; }
        
        public int? TermInMonths { get; set; }
        
        public int? MortgagePayment { get; set; }
        
        public int? MonthlyPayment { get; set; }
    }
}
