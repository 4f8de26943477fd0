/*
 * Navigation arguments for the all-offers list and the bank offers page it opens.
 */
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.MortgageSelection;

namespace DorraVex.Core.ViewModels.NavigationArgs.MortgageSelection
{
    public class AllMortgageOffersArgs
    {
        /// <summary>
        /// When the list loads, FlatId takes precedence over BuildingId. If both are null, no
        /// offers are loaded.
        /// </summary>
        public AllMortgageOffersArgs(int? flatId, int? buildingId)
        {
            FlatId = flatId;
            BuildingId = buildingId;
        }

        public int? FlatId { get; }

        public int? BuildingId { get; }

        public string SubTitle { get; set; }

        /// <summary>
        /// When set, the list opens this bank's page right after its first load, but only if that
        /// bank is in the list.
        /// </summary>
        public int? ImmediatelyGoToBankId { get; set; }

        public int? ImmediatelyGoToOfferId { get; set; }
    }

    public class BankMortgageOffersArgs
    {
        /// <summary>
        /// Built from the list page's current ids, filter and sort, so the bank page queries with
        /// the same settings.
        /// </summary>
        public BankMortgageOffersArgs(int? flatId, int? buildingId, int bankId, MortgageSelectionEntity mortgageSelectionFilter, MortgageOffersSortEntity sortEntity)
        {
            FlatId = flatId;
            BuildingId = buildingId;
            BankId = bankId;
            MortgageSelectionFilter = mortgageSelectionFilter;
            SortEntity = sortEntity;
        }

        public int? FlatId { get; }

        public int? BuildingId { get; }

        public int BankId { get; }

        public MortgageSelectionEntity MortgageSelectionFilter { get; }

        public MortgageOffersSortEntity SortEntity { get; }

        public string SubTitle { get; set; }
    }
}
