using System.Collections.Generic;

namespace DorraVex.Core.Data.Entity.MortgageCalculator
{
    /// <summary>
    /// Calculated schedule with its totals; a blank instance (no items, zero sums) means there was
    /// nothing to show.
    /// </summary>
    public class MortgageCalculatorEntity
    {
        public double CreditSum { get; set; }
        public double PercentsSum { get; set; }

        /// <summary>
        /// Sum of all monthly payments of the schedule.
        /// </summary>
        public double FullSum { get; set; }

        /// <summary>
        /// How much early repayments cut the total and the term (in months); negative means an
        /// increase.
        /// </summary>
        public double AmountReduced { get; set; }
        public int PeriodReduced { get; set; }

        public string PdfLink { get; set; }

        public List<MortgageCalculatorItemEntity> Items { get; set; }
    }
}
