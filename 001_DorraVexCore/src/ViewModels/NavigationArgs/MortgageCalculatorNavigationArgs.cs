using System.Collections.Generic;
using DorraVex.Core.ViewModels.MortgageCalculator;

namespace DorraVex.Core.ViewModels.NavigationArgs
{
    /// <summary>
    /// Inputs of one schedule calculation: Sum is the estate price and InitialPayRub the initial
    /// payment, both in roubles; Term is in months and Rate in percent.
    /// </summary>
    public class MortgageCalculatorNavigationArgs
    {
        public int Sum { get; set; }

        public int InitialPayRub { get; set; }

        public int Term { get; set; }

        public float Rate { get; set; }

        /// <summary>
        /// Handed over by reference: the schedule screen edits this list and returns it on close.
        /// </summary>
        public List<EarlyPayItemViewModel> EarlyPays { get; set; }
    }
}
