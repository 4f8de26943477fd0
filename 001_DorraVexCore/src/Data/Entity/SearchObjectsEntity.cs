/*
 * Gathers every property-search filter in one mutable object: city, mortgage-selection terms, cost
 * and area ranges, many id lists, floor and building limits, a map area, sort fields, and the
 * user's position and radius. It holds no logic. Unset int members stay 0, unset collections and
 * strings stay null, and only FlatCostType starts with a preset value.
 */
using System.Collections.Generic;
using DorraVex.Core.Data.Entity.MortgageCalculator;
using DorraVex.Core.Data.Entity.MortgageSelection;
using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.Data.Entity
{
    public class SearchObjectsEntity
    {
        public int CityId { get; set; }

        public bool HasMortgageSelection { get; set; }
        /// <summary>
        /// These mortgage terms are nullable, so they can be left unset, unlike the plain int
        /// ranges below, which default to 0.
        /// </summary>
        public int? InitialPayment { get; set; }
        public int? MonthlyPayment { get; set; }
        public int? CreditTerm { get; set; }
        public decimal? Rate { get; set; }
        public IReadOnlyList<BankEntity> Banks { get; set; }
        public IReadOnlyList<MortgageTypeEntity> MortgageType { get; set; }

        public int FlatCostTo { get; set; }
        public int FlatCostFrom { get; set; }
        public int FlatPriceTo { get; set; }
        public int FlatAreaAllFrom { get; set; }
        public int FlatAreaAllTo { get; set; }
        public int FlatNumber { get; set; }
        /// <summary>
        /// The only member with an initializer; it starts as the string "100" rather than null.
        /// </summary>
        public string FlatCostType { get; set; } = "100";

        public int KitchenAreaTo { get; set; }
        public int KitchenAreaFrom { get; set; }
        public int AreaMeterCostTo { get; set; }
        public int AreaMeterCostFrom { get; set; }
        public bool IsEuroFlats { get; set; }

        public IEnumerable<MoreFiltersType> MoreFilters { get; set; }
        public IEnumerable<int> DevelopersIds { get; set; }
        public IEnumerable<int> BuildingIds { get; set; }
        public IEnumerable<int> RegionsIds { get; set; }
        public IEnumerable<int> LocationsIds { get; set; }
        public IEnumerable<int> AddressesIds { get; set; }
        public IEnumerable<int> LifeComplexesIds { get; set; }
        public IEnumerable<int> MetroStationsIds { get; set; }
        public IEnumerable<int> FlatEntrance { get; set; }
        public IEnumerable<int> BuildingDoneYear { get; set; }
        public string Group { get; set; }
        public string BuildingDeliveryDate { get; set; }
        public string KeysDate { get; set; }

        public string Location { get; set; } //This is text which user puts into location search field

        public IEnumerable<string> Finishes { get; set; }
        public string Apartments { get; set; }
        public int CeilingHeightFrom { get; set; }
        public int FloorsInBuildingTo { get; set; }
        public int FlatFloorFrom { get; set; }
        public int FlatFloorTo { get; set; }
        /// <summary>
        /// These three flags are independent; the type does not link them to each other or to
        /// FlatFloorFrom and FlatFloorTo.
        /// </summary>
        public bool FlatFloorNotFirst { get; set; }
        public bool FlatFloorNotLast { get; set; }
        public bool FlatFloorOnlyLast { get; set; }

        public MapAreaEntity SelectedMapArea { get; set; }
        public IEnumerable<RoomCounter> FlatRooms { get; set; }
        public BuildingType BuildingType { get; set; }
        public int? Offer { get; set; }
        public int? Program { get; set; }
        /// <summary>
        /// Statuses is a List, while the other id collections are IEnumerable, so it can be added
        /// to in place.
        /// </summary>
        public List<int> Statuses { get; set; }
        /// <summary>
        /// Sort and Sortd are free strings, and nothing here checks their values.
        /// </summary>
        public string Sort { get; set; }
        public string Sortd { get; set; }
        public PropertyType PropertyType { get; set; }
        public string GarageSection { get; set; }
        public string MetroDistance { get; set; }
        public string MetroMovementType { get; set; }
        /// <summary>
        /// Together with SearchRadius, these give a point and a distance. The unit is not set here,
        /// and the name UserLattitude is used as spelled.
        /// </summary>
        public double UserLattitude { get; set; }
        public double UserLongitude { get; set; }
        public int SearchRadius { get; set; }

        public string Pereustupka { get; set; }
        public IEnumerable<string> UniqueAdvantages { get; set; }
    }
}
