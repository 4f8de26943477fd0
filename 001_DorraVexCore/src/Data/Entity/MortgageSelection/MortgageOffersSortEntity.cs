/*
 * Describes one mortgage-offer sort option as an immutable pair of criterion and direction, both
 * set only through the constructor. CreateAll is the one place that builds the full list of
 * options.
 */
using DorraVex.Core.ViewModels.MortgageSelection;
using MortgageOffersSort = DorraVex.Core.ViewModels.MortgageSelection.MortgageOffersSort;

namespace DorraVex.Core.Data.Entity.MortgageSelection
{
    public class MortgageOffersSortEntity
    {
        /// <summary>
        /// Returns six new instances, one for each criterion and direction. They are ordered Rate,
        /// Payment, Cost, with ascending before descending within each, and a fresh array is built
        /// on every call.
        /// </summary>
        public static MortgageOffersSortEntity[] CreateAll()
        {
            return new[]
            {
                new MortgageOffersSortEntity(MortgageOffersSort.MortgageOffersSortType.Rate, true),
                new MortgageOffersSortEntity(MortgageOffersSort.MortgageOffersSortType.Rate, false),
                new MortgageOffersSortEntity(MortgageOffersSort.MortgageOffersSortType.Payment, true),
                new MortgageOffersSortEntity(MortgageOffersSort.MortgageOffersSortType.Payment, false),
                new MortgageOffersSortEntity(MortgageOffersSort.MortgageOffersSortType.Cost, true),
                new MortgageOffersSortEntity(MortgageOffersSort.MortgageOffersSortType.Cost, false)
            };
        }

        public MortgageOffersSort.MortgageOffersSortType SortType { get; }
        public bool IsAscending { get; }


        public MortgageOffersSortEntity(MortgageOffersSort.MortgageOffersSortType sortType, bool isAscending)
        {
            SortType = sortType;
            IsAscending = isAscending;
        }
    }
}
