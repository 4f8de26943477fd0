/*
 * Messenger message that carries filter settings and a building type. At construction it counts
 * how many filter groups are active, so subscribers get a total without repeating the checks. Each
 * check adds at most one, so a range with both bounds set, or a list with many entries, still
 * counts once. The count is fixed when the message is created, and later changes to the settings
 * object do not update it.
 */
using MvvmCross.Plugin.Messenger;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Settings;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.ViewModels.Messages
{
    public class FiltersChangedMessage : MvxMessage
    {
        public FiltersChangedMessage(object sender, FilterSettings settings, BuildingType buildingType)
            : base(sender)
        {
            BuildingType = buildingType;
            FilterSettings = settings;
            var count = 0;

            // With null settings the constructor returns early, leaving NumberOfFilters at zero
            // and FilterSettings null.
            if (settings.IsNull())
            {
                return;
            }
            if (!settings.MortgageSelection.IsNullOrDefault())
            {
                count++;
            }
            // A range counts if either bound is positive; for example AreaFrom 40 with AreaTo 0
            // still adds one.
            if (settings.AreaFrom > 0 || settings.AreaTo > 0)
            {
                count++;
            }
            if (settings.AreaMeterCostFrom > 0 || settings.AreaMeterCostTo > 0)
            {
                count++;
            }
            if (settings.KitchenAreaFrom > 0 || settings.KitchenAreaTo > 0)
            {
                count++;
            }
            // DeliveryDates, MapArea, Pereustupka and Location count on mere presence, without any
            // look at their contents.
            if (settings.DeliveryDates != null)
            {
                count++;
            }
            if (settings.Developers.IsNotNull() && settings.Developers.Count > 0)
            {
                count++;
            }
            if (settings.LifeComplexes.IsNotNull() && settings.LifeComplexes.Count > 0)
            {
                count++;
            }
            if (settings.MapArea != null)
                count++;
            if (settings.Metro.IsNotNull() && settings.Metro.Count > 0)
            {
                count++;
            }
            if (settings.MoreFiltersTypes.IsNotNull() && settings.MoreFiltersTypes.Count > 0)
            {
                count++;
            }
            if (settings.PriceFrom > 0 || settings.PriceTo > 0)
            {
                count++;
            }
            if (settings.Regions.IsNotNull() && settings.Regions.Count > 0)
            {
                count++;
            }
            if (settings.RoomCounters.IsNotNull() && settings.RoomCounters.Count > 0)
            {
                count++;
            }
            // TermsOfDelivery and KeysDate count only when present and not flagged as default.
            if (settings.TermsOfDelivery != null && !settings.TermsOfDelivery.IsDefault)
            {
                count++;
            }
            if (settings.MetroMovementType.IsNotNullNorEmpty())
            {
                count++;
            }
            if (settings.UniqueAdvantages.IsNotNullNorEmpty())
            {
                count++;
            }
            if (settings.Pereustupka != null)
            {
                count++;
            }
            if (settings.Location != null)
            {
                count++;
            }
            if (settings.Finishes.IsNotNullNorEmpty())
            {
                count++;
            }
            // Only CeilingHeightFrom is tested, so the ceiling group counts just when that lower
            // bound is positive.
            if (settings.CeilingHeightFrom > 0)
            {
                count++;
            }
            // Floor bounds and the floor filter list share one count; setting all three still adds
            // one.
            if (settings.FloorFrom > 0 || settings.FloorTo > 0 || settings.FloorFilters.IsNotNullNorEmpty())
            {
                count++;
            }
            // Apartments counts whenever its key differs from "1", so a present selection with
            // that key is treated as unfiltered.
            if (settings.Apartments.IsNotNull() && settings.Apartments.Key != "1")
            {
                count++;
            }
            // Any nonzero FloorsInBuildingTo counts, negative included, while the range checks
            // above need a positive bound.
            if (settings.FloorsInBuildingTo != 0)
            {
                count++;
            }

            if (settings.KeysDate != null && !settings.KeysDate.IsDefault)
            {
                count++;
            }

            // Example: PriceTo 5000000 with PriceFrom 0, two RoomCounters entries and everything
            // else empty gives a count of 2.
            NumberOfFilters = count;
        }

        public BuildingType BuildingType { get; }

        public int NumberOfFilters { get; }

        public FilterSettings FilterSettings { get; }
    }
}
