/*
 * Wraps a recently viewed flat for display, turning its fields into a formatted title and a cost
 * line; a null entity yields empty strings and zeros instead of failing.
 */
using DorraVex.Core.Data.Entity.Recents;
using DorraVex.Core.Resources;

namespace DorraVex.Core.ViewModels.Cabinet.MortgageRequest.Flats
{
    public class FlatItem
    {
        public RecentFlatEntity RecentFlat { get; }

        public string ObjectTitle => RecentFlat?.ObjectTitle ?? string.Empty;
        public string Entrance => RecentFlat?.Entrance ?? string.Empty;
        public int Floor => RecentFlat?.Floor ?? 0;
        public string Room => RecentFlat?.NumRooms ?? string.Empty;
        public double TotalCost => RecentFlat?.TotalCost ?? 0;
        public string Title => string.Format(AppStrings.FlatViewedItemFormat, ObjectTitle, Entrance, Floor, Room);
        /// <summary>
        /// The cost is passed to the format in thousands, so a total of 4,500,000 is formatted as
        /// 4500.
        /// </summary>
        public string TotalCostTitle => string.Format(AppStrings.FlatTotalCostFormat, TotalCost / 1000);

        public FlatItem(RecentFlatEntity recentFlatEntity)
        {
            RecentFlat = recentFlatEntity;
        }
    }
}
