/*
 * Formats a commercial entity's cost range as thousands with space group separators, for display.
 * Both the Price pair and the FullPaymentCost pair are derived from CostMin and CostMax, so each
 * pair ends up with the same text. A bound that is not positive keeps its default of "0".
 */
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;
using System.Globalization;

namespace DorraVex.Core.ViewModels.SearchResults
{
    public class FlatParametersCommercialItemViewModel : FeedItemViewModel<FlatCommercialParamsEnity>
    {
        private readonly NumberFormatInfo _formatInfo;

        public FlatParametersCommercialItemViewModel(FlatCommercialParamsEnity entity) : base(entity)
        {
            // With the "n" format this gives zero decimals and space group separators. For
            // example, 12345678 / 1000 = 12345.678, which displays as "12 346".
            _formatInfo = new NumberFormatInfo
            {
                NumberGroupSeparator = " ",
                NumberDecimalDigits = 0
            };

            // PriceMax and PriceMin come from the cost fields, not from separate price fields.
            if (Entity.CostMax > 0)
            {
                PriceMax = (Entity.CostMax / 1000d).ToString("n", _formatInfo);
            }
            if (Entity.CostMin > 0)
            {
                PriceMin = (Entity.CostMin / 1000d).ToString("n", _formatInfo);
            }

            if (Entity.CostMax > 0)
            {
                FullPaymentCostMax = (Entity.CostMax / 1000d).ToString("n", _formatInfo);
            }
            if (Entity.CostMin > 0)
            {
                FullPaymentCostMin = (Entity.CostMin / 1000d).ToString("n", _formatInfo);
            }
        }
        /// <summary>
        /// These defaults stay in place whenever the matching cost is zero or negative.
        /// </summary>
        public string FullPaymentCostMax { get; } = "0";
        public string FullPaymentCostMin { get; } = "0";
        public string PriceMax { get; } = "0";
        public string PriceMin { get; } = "0";
        public string PriceString => AppStrings.PriceString;
        public string LivingSpaceString => AppStrings.LivingSpaceString;
        public string FullPaymentPriceString => AppStrings.FullPaymentPriceString;
        public int Count => Entity.Count;
        public double AreaAllMax => Entity.AreaAllMax;
        public double AreaAllMin => Entity.AreaAllMin;
    }
}
