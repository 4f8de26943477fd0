using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Developers;
using DorraVex.Core.Data.Entity.Filter;
using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.Data.Settings
{
    /// <summary>
    /// The user's search filter for one building type, kept as JSON by the preferences provider.
    /// Zero in a range bound means that bound is open; lists start empty, statuses start unset
    /// (null).
    /// </summary>
    public class FilterSettings
    {
        /// <summary>
        /// The usual selection, all statuses but Bron: a list equal to it, in this order, shows no
        /// statuses label.
        /// </summary>
        public static IReadOnlyList<StatusType> DefaultStatusList { get; } = new[]
        {
            StatusType.Active,
            StatusType.Packet,
            StatusType.UstupkaInvestora,
            StatusType.Aktsiya,
            StatusType.Pereustupka,
            StatusType.UstupkaUrlitsa,
            StatusType.Tochka
        };

        public PropertyType PropertyType { get; set; }

        /// <summary>
        /// Price in thousands of roubles.
        /// </summary>
        public int PriceFrom { get; set; }
        public int PriceTo { get; set; }

        public int AreaFrom { get; set; }
        public int AreaTo { get; set; }
        public int AreaMeterCostFrom { get; set; }
        public int AreaMeterCostTo { get; set; }
        public int KitchenAreaFrom { get; set; }
        public int KitchenAreaTo { get; set; }

        /// <summary>
        /// Ceiling height in centimetres, e.g. 270 for 2,7 m.
        /// </summary>
        public int CeilingHeightFrom { get; set; }
        public int FloorFrom { get; set; }
        public int FloorTo { get; set; }

        /// <summary>
        /// Labels of the chosen floor options ("Не первый", "Не последний", "Только последний").
        /// </summary>
        public List<string> FloorFilters { get; set; } = new List<string>();

        /// <summary>
        /// Zero means no limit.
        /// </summary>
        public int FloorsInBuildingTo { get; set; }

        public DateTimeRange DeliveryDates { get; set; }
        public TermsOfDeliveryEntity TermsOfDelivery { get; set; }
        public KeysDateEntity KeysDate { get; set; }

        public List<DeveloperEntity> Developers { get; set; } = new List<DeveloperEntity>();
        public List<LifeComplexEntity> LifeComplexes { get; set; } = new List<LifeComplexEntity>();
        public List<RegionEntity> Regions { get; set; } = new List<RegionEntity>();
        public List<MetroEntity> Metro { get; set; } = new List<MetroEntity>();
        public MapAreaEntity MapArea { get; set; }

        /// <summary>
        /// "пешком" or "на транспорте"; empty when no metro distance is set.
        /// </summary>
        public string MetroMovementType { get; set; } = string.Empty;

        /// <summary>
        /// Minutes to the metro; -1 when not set.
        /// </summary>
        public int MetroDistance { get; set; } = -1;

        public List<RoomCounter> RoomCounters { get; set; } = new List<RoomCounter>();
        public bool IsFlatsEuroType { get; set; }

        public List<MoreFiltersType> MoreFiltersTypesFlats { get; set; } = new List<MoreFiltersType>();
        public List<MoreFiltersType> MoreFiltersTypesParkings { get; set; } = new List<MoreFiltersType>();

        /// <summary>
        /// The additional filters of the current property type: the flats list for Flat, the
        /// parkings list for any other type.
        /// </summary>
        [JsonIgnore]
        public List<MoreFiltersType> MoreFiltersTypes =>
            PropertyType == PropertyType.Flat ? MoreFiltersTypesFlats : MoreFiltersTypesParkings;

        /// <summary>
        /// (id, name) pairs of the chosen unique advantages.
        /// </summary>
        public List<Tuple<string, string>> UniqueAdvantages { get; set; } = new List<Tuple<string, string>>();

        /// <summary>
        /// Builder status as (id, name); null or id "1" means any.
        /// </summary>
        public Tuple<string, string> Pereustupka { get; set; }
        public LocationEntity Location { get; set; }
        public List<FinishEntity> Finishes { get; set; } = new List<FinishEntity>();
        public ApartmentFilterEntity Apartments { get; set; }

        /// <summary>
        /// Null until statuses are first set or cleared.
        /// </summary>
        public List<StatusType> StatusesTypes { get; set; }

        public MortgageSelectionEntity MortgageSelection { get; set; }

        /// <summary>
        /// Empties the status selection, which the status screen then opens as all but Bron.
        /// </summary>
        public void ClearStatuses()
        {
            StatusesTypes = new List<StatusType>();
        }

        /// <summary>
        /// The settings as JSON, for crash reports.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
