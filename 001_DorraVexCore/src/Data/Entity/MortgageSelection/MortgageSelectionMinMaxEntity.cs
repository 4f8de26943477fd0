/*
 * Holds min and max bounds for initial payment, monthly payment, term and rate as nullable values
 * that the constructor sets once; a null bound stays null.
 */
namespace DorraVex.Core.Data.Entity.MortgageSelection
{
    public class MortgageSelectionMinMaxEntity
    {
        public int? MinInitialPayment { get; }
        public int? MaxInitialPayment { get; }
        public int? MinMonthlyPayment { get; }
        public int? MaxMonthlyPayment { get; }
        public int? MinTermInMonths { get; }
        public int? MaxTermInMonths { get; }
        public decimal? MinRate { get; }
        public decimal? MaxRate { get; }

        /// <summary>
        /// Each min/max pair has the same type, so argument order alone decides which bound is
        /// which; values are stored as given with no ordering check.
        /// </summary>
        public MortgageSelectionMinMaxEntity(int? minInitialPayment, int? maxInitialPayment, int? minMonthlyPayment, int? maxMonthlyPayment, int? minTermInMonths, int? maxTermInMonths, decimal? minRate, decimal? maxRate)
        {
            MinInitialPayment = minInitialPayment;
            MaxInitialPayment = maxInitialPayment;
            MinMonthlyPayment = minMonthlyPayment;
            MaxMonthlyPayment = maxMonthlyPayment;
            MinTermInMonths = minTermInMonths;
            MaxTermInMonths = maxTermInMonths;
            MinRate = minRate;
            MaxRate = maxRate;
        }
    }
}
