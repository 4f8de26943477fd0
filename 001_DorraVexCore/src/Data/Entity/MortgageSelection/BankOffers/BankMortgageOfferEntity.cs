/*
 * Flat offer record that repeats the bank's id, name and logo on each offer, where the grouped
 * form keeps them on the parent; numeric values are nullable.
 */
namespace DorraVex.Core.Data.Entity.MortgageSelection.BankOffers
{
    public class BankMortgageOfferEntity
    {
        public int OfferId { get; set; }
        public int BankId { get; set; }
        public string BankName { get; set; }
        public string BankLogo { get; set; }
        public string ProgramName { get; set; }
        public string Description { get; set; }
        public string ProgramType { get; set; }
        public decimal? MinRate { get; set; }
        public int? TermInMonths { get; set; }

        public int? MortgagePayment { get; set; }

        public int? MonthlyPayment { get; set; }
    }
}
