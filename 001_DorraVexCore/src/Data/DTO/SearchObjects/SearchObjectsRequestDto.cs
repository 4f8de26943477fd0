/*
 * Collects the filters of an object search into one JSON body, from city, price and area ranges
 * through feature flags, map selection and paging to sorting and the mortgage parameters.
 * Properties marked NullValueHandling.Ignore are left out when null; all others are always
 * written, so unset ints go out as 0, bools as false, and unset strings, lists and nullable
 * numbers as explicit null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchObjects
{
    public class SearchObjectsRequestDto
    {
        /// <summary>
        /// This key is camelCase, like "withParkings" and "selectMap", while most keys are
        /// snake_case; each is sent exactly as spelled in its attribute.
        /// </summary>
        [JsonProperty("searchType")]
        public string SearchType { get; set; }
        /// <summary>
        /// CityId cannot be null, so an unset city is written as 0.
        /// </summary>
        [JsonProperty("city_id")]
        public int CityId { get; set; }
        /// <summary>
        /// Only the cost type is dropped when null; the cost bounds below are written even when
        /// null.
        /// </summary>
        [JsonProperty("flat_cost_type", NullValueHandling = NullValueHandling.Ignore)]
        public string FlatCostType { get; set; }
        [JsonProperty("flat_cost_to")]
        public string FlatCostTo { get; set; }
        [JsonProperty("flat_cost_from")]
        public string FlatCostFrom { get; set; }
        /// <summary>
        /// The lower cost-per-meter bound is an int and the upper one an int?, so an unset range
        /// serializes as 0 for "from" and null for "to"; the kitchen-area pair follows the same
        /// pattern.
        /// </summary>
        [JsonProperty("cost_m_to")]
        public int? AreaMeterCostTo { get; set; }
        [JsonProperty("cost_m_from")]
        public int AreaMeterCostFrom { get; set; }
        [JsonProperty("flat_area_kitchen_to")]
        public int? KitchenAreaTo { get; set; }
        [JsonProperty("flat_area_kitchen_from")]
        public int KitchenAreaFrom { get; set; }
        [JsonProperty("flat_price_to")]
        public int? FlatPriceTo { get; set; }
        [JsonProperty("flat_number")]
        public int FlatNumber { get; set; }
        [JsonProperty("flat_area_all_from")]
        public string FlatAreaAllFrom { get; set; }
        [JsonProperty("flat_area_all_to")]
        public string FlatAreaAllTo { get; set; }
        [JsonProperty("flat_is_euro")]
        public bool IsEuroFlats { get; set; }
        [JsonProperty("multisearch", NullValueHandling = NullValueHandling.Ignore)] //текст в поиск (т.е. поисковый запрос)
        public string Multisearch { get; set; }
        /// <summary>
        /// These lists are omitted when null, but an empty list is still written as [].
        /// </summary>
        [JsonProperty("developer", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<int> DevelopersIds { get; set; }
        [JsonProperty("building_id", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<int> BuildingsIds { get; set; }
        [JsonProperty("flat_entrance", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<int> FlatEntrance { get; set; }
        [JsonProperty("flat_rooms", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<string> FlatRooms { get; set; }
        [JsonProperty("group", NullValueHandling = NullValueHandling.Ignore)]
        public string Group { get; set; }
        /// <summary>
        /// Delivery quarter and keys date are single strings, while building_done takes a list of
        /// years.
        /// </summary>
        [JsonProperty("building_done_q", NullValueHandling = NullValueHandling.Ignore)]
        public string BuildingDeliveryDate { get; set; }
        [JsonProperty("date_keys", NullValueHandling = NullValueHandling.Ignore)]
        public string KeysDate { get; set; }
        [JsonProperty("building_done", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<int> BuildingDoneYear { get; set; }
        /// <summary>
        /// The flags from here through "divided" are always sent; false is written out rather than
        /// omitted.
        /// </summary>
        [JsonProperty("building_military_mortgage_present")]
        public bool IsMilitaryMortgageAvailable { get; set; }
        [JsonProperty("building_subsidy_present")]
        public bool IsSubsidiesAvailable { get; set; }
        [JsonProperty("withParkings")]
        public bool IsParkingAvailable { get; set; }
        [JsonProperty("building_is_elite")]
        public bool IsBusinessClass { get; set; }
        [JsonProperty("flat_apartament")]
        public bool IsApartments { get; set; }
        [JsonProperty("business")]
        public bool IsBusiness { get; set; }
        [JsonProperty("car_lift")]
        public bool HasCalift { get; set; }
        [JsonProperty("family_parking")]
        public bool IsFamilyCarplace { get; set; }
        [JsonProperty("land")]
        public bool IsOnGround { get; set; }
        [JsonProperty("underground")]
        public bool IsUnderground { get; set; }
        [JsonProperty("divided")]
        public bool IsSeparate { get; set; }
        [JsonProperty("building_floors")]
        public int FloorsInBuildingTo { get; set; }
        /// <summary>
        /// The map selection is a list of MapAreaDto and is dropped when null.
        /// </summary>
        [JsonProperty("selectMap", NullValueHandling = NullValueHandling.Ignore)]
        public IEnumerable<MapAreaDto> SelectedMapArea { get; set; }
        /// <summary>
        /// Offer, Program and, further down, Radius and FlatFloorTo are nullable without Ignore, so
        /// they go out as explicit null when unset.
        /// </summary>
        [JsonProperty("offer")]
        public int? Offer { get; set; }
        [JsonProperty("program")]
        public int? Program { get; set; }
        /// <summary>
        /// Limit and offset are always sent and default to 0.
        /// </summary>
        [JsonProperty("limit")]
        public int PageLimit { get; set; }
        [JsonProperty("offset")]
        public int PageOffset { get; set; }
        /// <summary>
        /// Statuses has no Ignore, unlike the other lists, so a null list appears as null in the
        /// JSON.
        /// </summary>
        [JsonProperty("status")]
        public List<int> Statuses { get; set; }
        [JsonProperty("sort")]
        public string Sort { get; set; }
        [JsonProperty("sortd")]
        public string Sortd { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("garage_section")]
        public string GarageSection { get; set; }
        [JsonProperty("object_subway_distance")]
        public string MetroDistance { get; set; }
        [JsonProperty("object_movement_type")]
        public string MetroMovementType { get; set; }
        /// <summary>
        /// Coordinates are strings and Radius an int?; all three are written even when null.
        /// </summary>
        [JsonProperty("latitude")]
        public string Latitude { get; set; }
        [JsonProperty("longitude")]
        public string Longitude { get; set; }
        [JsonProperty("radius")]
        public int? Radius { get; set; }
        [JsonProperty("flat_assignment")]
        public string Pereustupka { get; set; }
        [JsonProperty("location")]
        public string Location { get; set; }
        [JsonProperty("apartments")]
        public string Apartments { get; set; }
        [JsonProperty("flat_finished")]
        public IEnumerable<string> Finishes { get; set; }
        [JsonProperty("ceiling_height_from")]
        public int CeilingHeightFrom { get; set; }
        [JsonProperty("flat_floor_from")]
        public int FlatFloorFrom { get; set; }
        [JsonProperty("flat_floor_to")]
        public int? FlatFloorTo { get; set; }
        /// <summary>
        /// The three floor flags are independent bools; nothing in this class stops not_last and
        /// last from both being true.
        /// </summary>
        [JsonProperty("flat_floor_not_first")]
        public bool FlatFloorNotFirst { get; set; }
        [JsonProperty("flat_floor_not_last")]
        public bool FlatFloorNotLast { get; set; }
        [JsonProperty("flat_floor_last")]
        public bool FlatFloorOnlyLast { get; set; }
        [JsonProperty("advantages")]
        public IEnumerable<string> UniqueAdvantages { get; set; }
        /// <summary>
        /// The mortgage flag is always sent; the mortgage parameters after it are dropped when null
        /// and use the same keys and types as ComplexInfoFlatFiltersRequestDto.
        /// </summary>
        [JsonProperty("mortgage")]
        public bool HasMortgageSelection { get; set; }
        [JsonProperty("down_payment", NullValueHandling = NullValueHandling.Ignore)] // первоначальный взнос
        public int? InitialPayment { get; set; }
        [JsonProperty("monthly_payment", NullValueHandling = NullValueHandling.Ignore)] // ежемесячный платеж
        public int? MonthlyPayment { get; set; }
        [JsonProperty("period", NullValueHandling = NullValueHandling.Ignore)] // срок кредита
        public int? CreditTerm { get; set; }
        [JsonProperty("rate", NullValueHandling = NullValueHandling.Ignore)] // ставка
        public decimal? Rate { get; set; }
        [JsonProperty("bank", NullValueHandling = NullValueHandling.Ignore)] // id банков
        public int[] Banks { get; set; }
        [JsonProperty("mortgage_type", NullValueHandling = NullValueHandling.Ignore)] // типы ипотек
        public string[] MortgageTypes { get; set; }
    }
}
