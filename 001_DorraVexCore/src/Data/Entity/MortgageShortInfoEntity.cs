/*
 * Short mortgage offer summary: offer and bank ids, bank name and logo, program name, the initial
 * payment as text, and an optional minimum rate and term.
 */
namespace DorraVex.Core.Data.Entity
{
    public class MortgageShortInfoEntity
    {
        public int OfferId { get; set; }
        public int BankId { get; set; }
        public string BankName { get; set; }
        public string BankLogo { get; set; }
        public string ProgramName { get; set; }
        public string InitialPayment { get; set; }

        public decimal? MinRate { get; set; }

        public decimal? TermInMonths { get; set; }
    }
}
