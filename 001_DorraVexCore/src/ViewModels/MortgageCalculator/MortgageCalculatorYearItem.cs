/*
 * Year heading row for the schedule list; it shows only the four-digit year of the given date as
 * YearString.
 */
using System;
using System.Runtime.CompilerServices;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.MortgageCalculator
{
    public class MortgageCalculatorYearItem : BasePageModel,  IMortgageCalculatorItem
    {
        public string YearString { get; }

        public DateTime MonthDateTime { get; }

        public MortgageCalculatorYearItem(DateTime year)
        {
            YearString = year.ToString("yyyy");
        }
    }
}
