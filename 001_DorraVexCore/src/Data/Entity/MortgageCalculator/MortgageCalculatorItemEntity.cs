using System;

namespace DorraVex.Core.Data.Entity.MortgageCalculator
{
    /// <summary>
    /// One month of the schedule: the payment, its interest and principal parts, and the credit
    /// left afterwards. The flags tell which change, if any, applies from this month.
    /// </summary>
    public class MortgageCalculatorItemEntity
    {
        public DateTime Date { get; set; }
        public double Payment { get; set; }
        public double PercentPayment { get; set; }
        public double CreditPayment { get; set; }
        public double CreditLeft { get; set; }

        public bool HasEarlyPayment { get; set; }
        public bool IsMinTerm { get; set; }
        public bool IsMinPayment { get; set; }
        public bool IsChangeRate { get; set; }
    }
}
