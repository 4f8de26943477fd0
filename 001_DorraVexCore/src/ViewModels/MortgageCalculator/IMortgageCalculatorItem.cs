/*
 * Items that expose the month they belong to as a DateTime.
 */
using System;

namespace DorraVex.Core.ViewModels.MortgageCalculator
{
    public interface IMortgageCalculatorItem
    {
        DateTime MonthDateTime { get; }
    }
}
