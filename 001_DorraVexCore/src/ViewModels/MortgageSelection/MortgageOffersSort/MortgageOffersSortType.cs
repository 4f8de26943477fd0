/*
 * Sort keys for mortgage offers, each tagged with a lowercase Description string.
 */
using System.ComponentModel;

namespace DorraVex.Core.ViewModels.MortgageSelection.MortgageOffersSort
{
    public enum MortgageOffersSortType
    {
        [Description("rate")] Rate,
        [Description("payment")] Payment,
        [Description("cost")] Cost
    }
}
