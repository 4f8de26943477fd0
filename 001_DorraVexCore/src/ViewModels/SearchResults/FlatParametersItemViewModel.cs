/*
 * Formats one flat-parameters entity for a section list: PriceMin and PriceMax are divided by
 * 1000, and so are CostMin and CostMax for the full-payment pair. FlatBlockViewModel creates these
 * on click. LifeBlockItemViewModel then uses PropertyType to choose where to navigate.
 */
using System.Globalization;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Abstractions;

namespace DorraVex.Core.ViewModels.SearchResults
{
    public class FlatParametersItemViewModel : FeedItemViewModel<FlatParamsEntity>
    {
        private NumberFormatInfo formatInfo;

        public FlatParametersItemViewModel(FlatParamsEntity entity) : base(entity)
        {
            // Same format as the commercial variant: no decimals and a space as the group
            // separator, so 250000 becomes "250".
            formatInfo = new NumberFormatInfo
            {
                NumberGroupSeparator = " ",
                NumberDecimalDigits = 0
            };

            // Unlike the commercial variant, the price pair reads PriceMin and PriceMax, and the
            // cost pair reads CostMin and CostMax.
            if (Entity.PriceMax > 0)
            {
                PriceMax = (Entity.PriceMax / 1000d).ToString("n", formatInfo);
            }
            if (Entity.PriceMin > 0)
            {
                PriceMin = (Entity.PriceMin / 1000d).ToString("n", formatInfo);
            }

            if (Entity.CostMax > 0)
            {
                FullPaymentCostMax = (Entity.CostMax / 1000d).ToString("n", formatInfo);
            }
            if (Entity.CostMin > 0)
            {
                FullPaymentCostMin = (Entity.CostMin / 1000d).ToString("n", formatInfo);
            }
        }
        /// <summary>
        /// A bound that is not positive displays as a single space, not "0".
        /// </summary>
        public string FullPaymentCostMax { get; } = " ";
        public string FullPaymentCostMin { get; } = " ";
        public string PriceMax { get; } = " ";
        public string PriceMin { get; } = " ";
        public string PriceString => AppResources.PriceTitle;
        public string LivingSpaceString => AppResources.SquareTitle;
        public string FullPaymentPriceString => AppStrings.FullPaymentPriceString;
        public RoomCounter FlatType => Entity.FlatType;
        public int Count => Entity.Count;
        public double AreaAllMax => Entity.AreaAllMax;

        public double AreaAllMin => Entity.AreaAllMin;
        public PropertyType PropertyType => Entity.PropertyType;
    }
}
