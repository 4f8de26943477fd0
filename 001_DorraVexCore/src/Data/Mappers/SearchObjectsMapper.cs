/*
 * Converts between the app's search entities and the DTOs used on the wire. One mapping goes
 * outward: it turns a SearchObjectsEntity filter into a SearchObjectsRequestDto, turning many zero
 * or empty values into null and packing location ids into one pipe-separated multisearch string.
 * The others go inward: they turn response DTOs into entities for map and list results, objects,
 * flats, garages, entrance layouts, parkings and mortgage offers. Most are static extension
 * overloads named Map, chosen by the receiver's type. Several chain into each other or into
 * LifeBlockMapper and FlatItemMapper, and no state is shared between calls. Only the simple-list
 * mapping catches exceptions; it reports them to App Center Crashes and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.AppCenter.Crashes;
using DorraVex.Core.Common;
using DorraVex.Core.Comparers;
using DorraVex.Core.Data.DTO.MortgageSelection;
using DorraVex.Core.Data.DTO.MortgageSelection.AllOffers;
using DorraVex.Core.Data.DTO.MortgageSelection.BankOffers;
using DorraVex.Core.Data.DTO.SearchObjects;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.DTO.SearchResult.Commission;
using static DorraVex.Core.Data.DTO.SearchResult.ConstructionDto;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.MortgageCalculator;
using DorraVex.Core.Data.Entity.MortgageSelection;
using DorraVex.Core.Data.Entity.MortgageSelection.AllOffers;
using DorraVex.Core.Data.Entity.MortgageSelection.BankOffers;
using DorraVex.Core.Data.Entity.Parkings;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.SearchResults.Search.Parkings;

namespace DorraVex.Core.Data.Mappers
{
    /// <summary>
    /// Holds only static extension methods, so each Map overload is chosen at compile time from the
    /// receiver's type and any extra context arguments, such as a building id or entrance id.
    /// </summary>
    public static class SearchObjectsMapper
    {
        /// <summary>
        /// Builds the search request from the user's saved filter, in a fixed order: copy the
        /// fields, set the more-filters flags, set the room counts, build the multisearch string,
        /// then add the geo-search fields.
        /// </summary>
        public static SearchObjectsRequestDto Map(this SearchObjectsEntity entity)
        {
            // Several fields change the entity's value on the way. FlatFloorTo 0 becomes null,
            // while 12 stays 12. FlatCostTo 0 becomes null, while a nonzero cost becomes its
            // ToString text. BuildingDeliveryDate "" or "any" becomes null. Empty BuildingIds
            // becomes null. FlatEntrance goes the other way and turns null or empty into an empty
            // list. Type falls back to Flat's description when PropertyType.IsNotNull() is false.
            var searchObjectsDto = new SearchObjectsRequestDto
            {
                CityId = entity.CityId,
                HasMortgageSelection = entity.HasMortgageSelection,
                InitialPayment = entity.InitialPayment,
                MonthlyPayment = entity.MonthlyPayment,
                CreditTerm = entity.CreditTerm,
                Rate = entity.Rate,
                Banks = entity.Banks?.Select(bankEntity => bankEntity.Id).ToArray(),
                MortgageTypes = entity.MortgageType?.Select(type => type.MortgageTypeId).ToArray(),
                SelectedMapArea = entity.SelectedMapArea == null ? null : new List<MapAreaDto>
                {
                    entity.SelectedMapArea.Map()
                },
                FlatCostType = entity.FlatCostType == string.Empty ? null : entity.FlatCostType,
                FlatPriceTo = entity.FlatPriceTo,
                BuildingsIds = entity.BuildingIds.IsNullOrEmpty() ? null : entity.BuildingIds,
                DevelopersIds = entity.DevelopersIds.IsNullOrEmpty() ? null : entity.DevelopersIds,
                FlatEntrance = !entity.FlatEntrance.IsNullOrEmpty() ? entity.FlatEntrance : new List<int>(),
                BuildingDoneYear = entity.BuildingDoneYear != null && entity.BuildingDoneYear.Any() ? entity.BuildingDoneYear : null,
                BuildingDeliveryDate = entity.BuildingDeliveryDate == string.Empty || entity.BuildingDeliveryDate == "any" ? null : entity.BuildingDeliveryDate,
                FlatNumber = entity.FlatNumber,
                IsEuroFlats = entity.IsEuroFlats,
                Group = string.IsNullOrEmpty(entity.Group) ? null : entity.Group,
                Offer = entity.Offer,
                Program = entity.Program,
                Statuses = entity.Statuses,
                Sort = entity.Sort,
                Sortd = entity.Sortd,
                Type = entity.PropertyType.IsNotNull() ? entity.PropertyType.GetDescriptionValue() : PropertyType.Flat.GetDescriptionValue(),
                GarageSection = entity.GarageSection,
                MetroDistance = entity.MetroDistance,
                MetroMovementType = entity.MetroMovementType,
                Pereustupka = entity.Pereustupka,
                Location = entity.Location,
                Finishes = entity.Finishes,
                Apartments = entity.Apartments,
                CeilingHeightFrom = entity.CeilingHeightFrom,
                AreaMeterCostTo = entity.AreaMeterCostTo == 0 ? null as int? : entity.AreaMeterCostTo,
                AreaMeterCostFrom = entity.AreaMeterCostFrom,
                KitchenAreaTo = entity.KitchenAreaTo == 0 ? null as int? : entity.KitchenAreaTo,
                KitchenAreaFrom = entity.KitchenAreaFrom,
                FlatFloorFrom = entity.FlatFloorFrom,
                FlatFloorTo = entity.FlatFloorTo == 0 ? null as int? : entity.FlatFloorTo,
                FlatFloorNotFirst = entity.FlatFloorNotFirst,
                FlatFloorNotLast = entity.FlatFloorNotLast,
                FlatFloorOnlyLast = entity.FlatFloorOnlyLast,
                UniqueAdvantages = entity.UniqueAdvantages,
                FlatAreaAllFrom = entity.FlatAreaAllFrom == 0 ? null : entity.FlatAreaAllFrom.ToString(),
                FlatAreaAllTo = entity.FlatAreaAllTo == 0 ? null : entity.FlatAreaAllTo.ToString(),
                FlatCostTo = entity.FlatCostTo == 0 ? null : entity.FlatCostTo.ToString(),
                FlatCostFrom = entity.FlatCostFrom == 0 ? null : entity.FlatCostFrom.ToString(),
                FloorsInBuildingTo = entity.FloorsInBuildingTo,
                KeysDate = entity.KeysDate
            };

            // For Storage searches these flags are never set, even when MoreFilters has entries.
            // When MoreFilters is null, every flag keeps its default value.
            if (entity.MoreFilters != null && entity.PropertyType != PropertyType.Storage)
            {
                // Each flag is true only when its enum member appears in MoreFilters. Duplicate
                // entries change nothing.
                searchObjectsDto.IsMilitaryMortgageAvailable = entity.MoreFilters.Contains(MoreFiltersType.MilitaryMortage);
                searchObjectsDto.IsSubsidiesAvailable = entity.MoreFilters.Contains(MoreFiltersType.Subsidies);
                searchObjectsDto.IsBusinessClass = entity.MoreFilters.Contains(MoreFiltersType.BusinessClass);
                searchObjectsDto.IsParkingAvailable = entity.MoreFilters.Contains(MoreFiltersType.WithParking);
                searchObjectsDto.IsBusiness = entity.MoreFilters.Contains(MoreFiltersType.Business);
                searchObjectsDto.HasCalift = entity.MoreFilters.Contains(MoreFiltersType.Carlift);
                searchObjectsDto.IsFamilyCarplace = entity.MoreFilters.Contains(MoreFiltersType.FamilyCarPlace);
            }

            // Room counts are sent only for Flat searches. Each room counter becomes its
            // description string. The Select is not materialized, so it is evaluated again each
            // time the sequence is enumerated.
            if (entity.PropertyType == PropertyType.Flat)
            {
                searchObjectsDto.FlatRooms = entity.FlatRooms.IsNotNullNorEmpty() ? entity.FlatRooms?.Select(roomCounter => roomCounter.GetDescriptionValue()) : null;
            }
            // Id groups are appended in a fixed order: addresses, locations, regions, metro
            // stations, then complexes. Each id gets its own prefix and a trailing pipe. Example:
            // AddressesIds [5] and MetroStationsIds [7, 9] give "addr_5|subid_7|subid_9|".
            StringBuilder multisearch = new StringBuilder();
            multisearch.AppendMultisearchParams(entity.AddressesIds, "addr_{0}|");
            multisearch.AppendMultisearchParams(entity.LocationsIds, "locid{0}|");
            multisearch.AppendMultisearchParams(entity.RegionsIds, "areaid_{0}|");
            multisearch.AppendMultisearchParams(entity.MetroStationsIds, "subid_{0}|");
            multisearch.AppendMultisearchParams(entity.LifeComplexesIds, "objid_{0}|");
            // Trim removes the final pipe, so the example above ends as "addr_5|subid_7|subid_9".
            // With no ids the result is an empty string, not null.
            searchObjectsDto.Multisearch = multisearch.ToString().Trim('|');

            // Geo-search is sent only when latitude, longitude and radius are all nonzero. A
            // coordinate of exactly 0 therefore turns it off.
            if (entity.UserLattitude != 0 && entity.UserLongitude != 0 && entity.SearchRadius != 0)
            {
                // ToString follows the current culture, so a comma decimal separator is replaced
                // with a dot. Example: 55,75 becomes "55.75".
                searchObjectsDto.Latitude = entity.UserLattitude.ToString().Replace(",", ".");
                searchObjectsDto.Longitude = entity.UserLongitude.ToString().Replace(",", ".");
                // The entity's radius is scaled down by 1000. If SearchRadius is an integer type,
                // 1500 gives 1, because integer division truncates.
                searchObjectsDto.Radius = entity.SearchRadius / 1000;
            }

            return searchObjectsDto;
        }

        /// <summary>
        /// Appends format filled with each id as {0} and returns the same builder, so calls can be
        /// chained. Null or empty ids append nothing.
        /// </summary>
        public static StringBuilder AppendMultisearchParams(this StringBuilder builder, IEnumerable<int> ids, string format)
        {
            if (!ids.IsNullOrEmpty())
            {
                foreach (int id in ids)
                {
                    builder.Append(string.Format(format, id));
                }
            }
            return builder;
        }

        /// <summary>
        /// Each element of Objects is a set of string-keyed pairs, copied into a new dictionary
        /// with the values mapped to entities. ToDictionary throws if a key repeats within one
        /// element. A null Objects stays null.
        /// </summary>
        public static MapSearchResultObjectsEntity Map(this MapObjectsResultDto dto)
        {
            return new MapSearchResultObjectsEntity
            {
                ObjectsTotalCount = dto.Count,
                Objects = dto?.Objects?.Select(d => d.Select(kv =>
                    new KeyValuePair<string, MapViewObjectDto>(kv.Key, kv.Value))
                        .ToDictionary(kv => kv.Key, kv => kv.Value.Map()))
                    .ToArray()
            };
        }

        /// <summary>
        /// Like the parameterless overload, but it also stores the caller's buildingId and copies
        /// HasConstructionProgress. Null Photos or Buildings become empty lists. A null Advantages
        /// stays null, otherwise each entry is trimmed. A null CostMin becomes the type's default.
        /// TopMortgageOffers has no null guard, so the DTO must supply it.
        /// </summary>
        public static ObjectEntity Map(this ObjectDto dto, int buildingId)
        {
            return new ObjectEntity
            {
                Id = dto.Id,
                BuildingId = buildingId,
                DevHeader = dto.DevHeader,
                Title = dto.Title,
                Photos = dto.Photos?.Select(x => x.Image).ToList() ?? new List<string>(),
                AreaName = dto.AreaName,
                SubwayStationName = dto.SubwayStationName,
                Buildings = dto.Buildings?.Select(item => item.Value.Map()).ToList() ?? new List<BuildingEntity>(),
                Presentations = dto.Presentations,
                Latitude = dto.Latitude,
                Longitude = dto.Longitude,
                Address = dto.Address,
                Count = dto.Count,
                HasPanoramas = dto.HasPanoramas,
                Panoramas = dto.Panoramas,
                CompletionType = dto.CompletionType,
                Advantages = dto.Advantages?.Select(x => x.Trim()).ToList(),
                TechnicalDescription = dto.TechnicalDescription,
                TechnicalDescriptionArr = dto.TechnicalDescriptionArr,
                CostMin = dto.CostMin.GetValueOrDefault(),
                HasFinished = dto.HasFinished,
                HasWebCamera = dto.HasWebCamera,
                HasConstructionProgress = dto.HasConstructionProgress,
                TopMortgageOffers = dto.TopMortgageOffers.Select(mortgageOffer => mortgageOffer.Map()).ToArray()
            };
        }

        /// <summary>
        /// Same mapping as the overload above, except that BuildingId and HasConstructionProgress
        /// are not set and keep their defaults.
        /// </summary>
        public static ObjectEntity Map(this ObjectDto dto)
        {
            return new ObjectEntity
            {
                Id = dto.Id,
                DevHeader = dto.DevHeader,
                Title = dto.Title,
                Photos = dto.Photos?.Select(x => x.Image).ToList() ?? new List<string>(),
                AreaName = dto.AreaName,
                SubwayStationName = dto.SubwayStationName,
                Buildings = dto.Buildings?.Select(item => item.Value.Map()).ToList() ?? new List<BuildingEntity>(),
                Presentations = dto.Presentations,
                Latitude = dto.Latitude,
                Longitude = dto.Longitude,
                Address = dto.Address,
                Count = dto.Count,
                HasPanoramas = dto.HasPanoramas,
                Panoramas = dto.Panoramas,
                CompletionType = dto.CompletionType,
                Advantages = dto.Advantages?.Select(x => x.Trim()).ToList(),
                TechnicalDescription = dto.TechnicalDescription,
                TechnicalDescriptionArr = dto.TechnicalDescriptionArr,
                CostMin = dto.CostMin.GetValueOrDefault(),
                HasFinished = dto.HasFinished,
                HasWebCamera = dto.HasWebCamera,
                TopMortgageOffers = dto.TopMortgageOffers.Select(mortgageOffer => mortgageOffer.Map()).ToArray()
            };
        }

        /// <summary>
        /// Copies the album's title, date and images into a construction entity without changing
        /// them.
        /// </summary>
        public static ConstructionEntity Map(this AlbumDto dto)
        {
            return new ConstructionEntity
            {
                Title = dto.Title,
                Date = dto.Date,
                Images = dto.Images
            };
        }

        /// <summary>
        /// Each Objects entry is mapped by LifeBlockMapper, and the entry's key becomes its
        /// LifeBlockId.
        /// </summary>
        public static ListViewCommercialSearchResultObjectsEntity Map(this ListResultCommercialDto dto)
        {
            var objects = dto?.Objects?
                    .Select(obj =>
                    {
                        var lifeBlockCommercialDto = LifeBlockMapper.Map(obj.Value);
                        lifeBlockCommercialDto.LifeBlockId = obj.Key;
                        return lifeBlockCommercialDto;
                    })
                    .ToArray();
            // The server's Count text is preferred. If it does not parse as an int, the number of
            // mapped objects is used instead. Example: "17" gives 17, and "" gives the array
            // length.
            if (!int.TryParse(dto.Count, out int countLifeBlock))
            {
                countLifeBlock = objects.Count();
            }
            return new ListViewCommercialSearchResultObjectsEntity()
            {
                ObjectsTotalCount = countLifeBlock,
                Objects = objects
            };
        }

        /// <summary>
        /// Same key-to-LifeBlockId pattern as the commercial overload, with propertyType passed on
        /// so LifeBlockMapper can map by property type.
        /// </summary>
        public static ListViewSearchResultObjectsEntity Map(this ListResultDto dto, PropertyType propertyType)
        {
            LifeBlockEntity[] objects = dto?.Objects?
                    .Select(obj =>
                    {
                        var lifeBlockDto = LifeBlockMapper.Map(obj.Value, propertyType);
                        lifeBlockDto.LifeBlockId = obj.Key;
                        return lifeBlockDto;
                    })
                    .ToArray();
            if (!int.TryParse(dto.Count, out int countLifeBlock))
            {
                countLifeBlock = objects.Count();
            }
            // CountObjects is parsed without a fallback. When parsing fails, TryParse leaves
            // countBuilding at 0.
            _ = int.TryParse(dto.CountObjects, out int countBuilding);
            return new ListViewSearchResultObjectsEntity()
            {
                ObjectsTotalCount = countLifeBlock,
                Objects = objects,
                BuildingsTotalCount = countBuilding
            };
        }

        /// <summary>
        /// Any exception thrown while mapping is reported to App Center Crashes and turned into a
        /// null result, so callers must handle null.
        /// </summary>
        public static ListSimpleSearchResultEntity Map(this ListSimpleResultDto dto)
        {
            try
            {
                // Unlike the keyed overloads, entries are mapped directly with no id taken from a
                // key.
                LifeBlockSimpleEntity[] objects = dto?.Objects?
                        .Select(obj => LifeBlockMapper.Map(obj))
                        .ToArray();
                // Same fallback as the other list mappings: if Count does not parse, the mapped
                // array's length is used. CountFlats has no fallback and becomes 0 when it fails
                // to parse.
                if (!int.TryParse(dto.Count, out int countLifeBlock))
                {
                    countLifeBlock = objects.Count();
                }
                _ = int.TryParse(dto.CountFlats, out int countFlats);
                return new ListSimpleSearchResultEntity()
                {
                    LifeComplexesCount = countLifeBlock,
                    Objects = objects,
                    FlatsTotalCount = countFlats
                };
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
                return null;
            }
        }

        public static FlatsSearchResultEntity Map(this FlatsResultDto dto)
        {
            List<FlatItemEntity> flats = dto?.Flats?.Select(item => FlatItemMapper.Map(item)).ToList();
            // Unlike the list mappings there is no fallback to the list length: a Count that does
            // not parse gives 0.
            _ = int.TryParse(dto.Count, out int count);
            return new FlatsSearchResultEntity
            {
                Flats = flats,
                ObjectsTotalCount = count
            };
        }

        /// <summary>
        /// Garage is keyed by the building id as a string and holds sections, which hold groups of
        /// garage items. A building with no entry gives an empty list, not null.
        /// </summary>
        public static List<GarageEntity> Map(this GarageResultDto dto, int buildingId)
        {
            if (!dto.Garage.TryGetValue(buildingId.ToString(), out IDictionary<string, IDictionary<string, GarageItemDto>> sections))
            {
                return new List<GarageEntity>();
            }

            // Flattens sections, then groups, into one list of garage items in dictionary
            // enumeration order.
            List<GarageItemDto> garages = sections
                .SelectMany(section => section.Value)
                .Select(group => group.Value)
                .Select(g => g)
                .ToList();

            var result = new List<GarageEntity>();

            foreach (GarageItemDto garageItemDto in garages)
            {
                // The first parking item supplies the price, base price, floor and car-lift data
                // for the whole garage. A garage whose ParkingItems is empty gets null here and is
                // skipped.
                ParkingItemDto carplace = garageItemDto.ParkingItems.FirstOrDefault();

                if (!carplace.IsNull())
                {
                    // CarLift is a fixed negative label when there is no lift. Otherwise it is an
                    // affirmative label followed by the lift price, formatted with
                    // AppStrings.TotalCostFormat and the ruble symbol. Car places are ordered by
                    // Number with NaturalSortComparer.
                    result.Add(new GarageEntity
                    {
                        Square = garageItemDto.AreaAll,
                        Price = carplace.TotalCost,
                        PriceBase = carplace.TotalCostBase,
                        Floor = carplace.Floor,
                        CarLift = !carplace.CarLift ? "Нет" : $"Да, {string.Format(AppStrings.TotalCostFormat, carplace.CarLiftPrice?.ToCostString(), Constants.RubleSymbol)}",
                        CarPlaces = garageItemDto.ParkingItems
                            .Select(f => new CarPlaceItemViewModel
                            {
                                Id = f.Id,
                                StatusColorString = f.StatusColor,
                                Number = f.Number
                            })
                            .OrderBy(item => item.Number, new NaturalSortComparer(true))
                            .ToList()
                    });
                }
            }

            return result;
        }

        public static EntranceLayoutFloorEntity Map(this EntranceLayoutFloorDto dto)
        {
            // Copies an entrance layout floor field by field with no conversion.
            return new EntranceLayoutFloorEntity
            {
                Id = dto.Id,
                TotalCost = dto.TotalCost,
                TotalCostBase = dto.TotalCostBase,
                Floor = dto.Floor,
                Floors = dto.Floors,
                Status = dto.Status,
                StatusColorRgb = dto.StatusColorRgb,
                StatusId = dto.StatusId,
                Number = dto.Number,
                Section = dto.Section,
                EntranceName = dto.EntranceName
            };
        }

        public static EntranceFloorGroupEntity Map(this EntranceFloorDto dto, string entranceId, string floorId, string structureId, string floorPosition)
        {
            // Combines the caller's entrance, floor, structure and position identifiers with the
            // DTO's own flat data.
            return new EntranceFloorGroupEntity
            {
                EntranceId = entranceId,
                FloorId = floorId,
                StructureId = structureId,
                FloorPosition = floorPosition,
                Id = dto.Id,
                RoomType = dto.RoomType,
                AreaAll = dto.AreaAll,
                TotalCost = dto.TotalCost,
                TotalCostBase = dto.TotalCostBase,
                Image = dto.Image,
                StatusColorRgb = dto.StatusColorRgb,
                Status = dto.Status,
                StatusId = dto.StatusId,
                Number = dto.Number
            };
        }

        public static EntranceLayoutGroupEntity Map(this EntranceLayoutDto dto, string entranceId, string structureId, string groupingValue)
        {
            // The group Id comes from the first flat's Id as text, or an empty string when Flats
            // is null or empty. A null Flats stays null. The entranceId argument is stored as
            // EntranceName.
            return new EntranceLayoutGroupEntity
            {
                Id = dto.Flats?.FirstOrDefault()?.Id.ToString() ?? string.Empty,
                EntranceName = entranceId,
                StructureId = structureId,
                GroupingValue = groupingValue,
                RoomType = dto.RoomType,
                AreaAll = dto.AreaAll,
                LayoutImage = dto.LayoutImage,
                Flats = dto.Flats?.Select(flat => flat.Map()).ToList()
            };
        }

        public static EntranceLayoutListEntity Map(this EntranceListFlatDto[] dto, string entranceId)
        {
            // Wraps each flat through the single-flat overload below. The array must not be null,
            // because Select throws ArgumentNullException on a null source.
            return new EntranceLayoutListEntity
            {
                EntranceId = entranceId,
                Flats = dto.Select(flat => flat.Map()).ToList()
            };
        }

        public static EntranceLayoutFlatEntity Map(this EntranceListFlatDto dto)
        {
            // Copies one entrance flat field by field.
            return new EntranceLayoutFlatEntity
            {
                Id = dto.Id,
                TotalCost = dto.TotalCost,
                TotalCostBase = dto.TotalCostBase,
                Number = dto.Number,
                Floor = dto.Floor,
                StatusId = dto.StatusId,
                Status = dto.Status,
                StatusColorRgb = dto.StatusColorRgb,
                AreaAll = dto.AreaAll,
                RoomType = dto.RoomType,
                Section = dto.Section,
                EntranceName = dto.EntranceName
            };
        }

        /// <summary>
        /// Returns null when ParkingItems is null or empty. Otherwise it builds one
        /// ParkingGroupViewModel per key, and inside each key one ParkingItemViewModel per distinct
        /// TotalCost.
        /// </summary>
        public static ParkingEntity Map(this ParkingResultDto dto)
        {
            List<ParkingGroupViewModel> items = new List<ParkingGroupViewModel>();
            if (dto.ParkingItems.IsNullOrEmpty())
            {
                return null;
            }

            foreach (KeyValuePair<string, ParkingItemDto[]> item in dto.ParkingItems)
            {
                var groupedItems = new List<ParkingItemViewModel>();
                // GroupBy keeps the order in which each cost first appears. Example: costs 100,
                // 100, 200 give two groups, the first with two places and the second with one.
                var grouped = item.Value.GroupBy(place => place.TotalCost)
                    .Select(group => group.ToList());

                // n is the index of a price group within the current key and restarts at 0 for
                // each key. In the example, the 100 group gets 0 and the 200 group gets 1.
                var n = 0;
                foreach (List<ParkingItemDto> parkingItemDtoARR in grouped)
                {
                    // Cost, base cost and area come from the first place of the price group. If
                    // any place in the group has a car lift, the price shown comes from the first
                    // lift place in the whole key's array (item.Value), searched across all of its
                    // price groups.
                    var groupedItem = new ParkingItemViewModel(
                        parkingItemDtoARR.FirstOrDefault()?.TotalCost,
                        parkingItemDtoARR.FirstOrDefault()?.TotalCostBase,
                        parkingItemDtoARR.FirstOrDefault()?.AreaAll,
                        item.Key,
                        n)
                    {
                        Items = parkingItemDtoARR.Select(carplace =>
                            new CarPlaceItemViewModel
                            {
                                Id = carplace.Id,
                                StatusColorString = carplace.StatusColor,
                                Number = carplace.Number
                            }).ToList(),
                        CarLift = parkingItemDtoARR.Any(carplace => carplace.CarLift) ? $"Да, {string.Format(AppStrings.TotalCostFormat, item.Value.FirstOrDefault(carplace => carplace.CarLift).CarLiftPrice.ToCostString(), Constants.RubleSymbol)}" : "Нет"
                    };

                    groupedItems.Add(groupedItem);

                    n++;
                }
                // The group records the key, the total number of places under that key and its
                // price groups.
                items.Add(new ParkingGroupViewModel(item.Key, item.Value.Count(), groupedItems));
            }
            // Both images come from the first place of the first key, so that first array must
            // have at least one element.
            return new ParkingEntity
            {
                ImageLinkFirst = dto.ParkingItems.FirstOrDefault().Value.FirstOrDefault().FlatImage,
                ImageLinkSecond = dto.ParkingItems.FirstOrDefault().Value.FirstOrDefault().FloorImage,
                Garages = items
            };
        }

        /// <summary>
        /// Not an extension method, so it is called as SearchObjectsMapper.Map(dictionary). A null
        /// dictionary gives an empty array. Each pair becomes one type, with the key as id and the
        /// value as name.
        /// </summary>
        public static MortgageTypeEntity[] Map(IDictionary<string, string> mortgageTypes)
        {
            if (mortgageTypes == null)
            {
                return Array.Empty<MortgageTypeEntity>();
            }

            return mortgageTypes.Select(keyValue =>
            {
                string id = keyValue.Key;
                string name = keyValue.Value;
                return new MortgageTypeEntity(id, name);
            }).ToArray();
        }

        /// <summary>
        /// A null DTO gives null. Otherwise the constructor receives min/max pairs for initial
        /// payment, monthly payment, term in months and rate, in that order.
        /// </summary>
        public static MortgageSelectionMinMaxEntity Map(this MortgageSelectionMinMaxDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new MortgageSelectionMinMaxEntity(dto.MinInitialPayment, dto.MaxInitialPayment, dto.MinMonthlyPayment, dto.MaxMonthlyPayment, dto.MinTermInMonths, dto.MaxTermInMonths, dto.MinRate, dto.MaxRate);
        }

        /// <summary>
        /// Each bank entry is mapped by the overload below, which in turn maps each of its offers
        /// with the single-offer overload. AllOffers must not be null.
        /// </summary>
        public static AllMortgageOffersEntity Map(this AllMortgageOffersDto allMortgageOffersDto)
        {
            return new AllMortgageOffersEntity
            {
                InitialPayment = allMortgageOffersDto.InitialPayment,
                TermInMonths = allMortgageOffersDto.TermInMonths,
                AllOffers = allMortgageOffersDto.AllOffers.Select(allOffersDto => allOffersDto.Map()).ToArray(),
                PdfUrl = allMortgageOffersDto.PdfUrl
            };
        }

        public static AllBankMortgageOffersEntity Map(this AllBankMortgageOffersDto allBankOffersDto)
        {
            // Logo and Name are renamed to BankLogo and BankName. BankOffers must not be null.
            return new AllBankMortgageOffersEntity
            {
                BankId = allBankOffersDto.BankId,
                BankLogo = allBankOffersDto.Logo,
                BankName = allBankOffersDto.Name,
                MinCost = allBankOffersDto.MinCost,
                MinPayment = allBankOffersDto.MinPayment,
                MinRate = allBankOffersDto.MinRate,
                BankOffers = allBankOffersDto.BankOffers.Select(bankOffer => bankOffer.Map()).ToArray()
            };
        }

        public static AllBankMortgageOfferEntity Map(this AllBankMortgageOfferDto dto)
        {
            return new AllBankMortgageOfferEntity
            {
                OfferId = dto.OfferId,
                ProgramName = dto.ProgramName,
                ProgramType = dto.ProgramType,
                Description = dto.Description,
                MinRate = dto.MinRate,
                TermInMonths = dto.TermInMonths,
                MortgagePayment = dto.MortgagePayment,
                MonthlyPayment = dto.MonthlyPayment
            };
        }

        public static BankMortgageOffersEntity Map(this BankMortgageOffersDto dto)
        {
            // Each offer is mapped by the BankMortgageOfferDto overload below. BankOffers must not
            // be null.
            return new BankMortgageOffersEntity
            {
                InitialPayment = dto.InitialPayment,
                TermInMonths = dto.TermInMonths,
                BankOffers = dto.BankOffers.Select(offerDto => offerDto.Map()).ToArray(),
                PdfUrl = dto.PdfUrl
            };
        }

        public static BankMortgageOfferEntity Map(this BankMortgageOfferDto dto)
        {
            // Copies one bank offer field by field, including the bank's identity, which the
            // nested all-offers shape keeps on the parent instead.
            return new BankMortgageOfferEntity
            {
                BankId = dto.BankId,
                BankLogo = dto.BankLogo,
                BankName = dto.BankName,
                Description = dto.Description,
                MinRate = dto.MinRate,
                MonthlyPayment = dto.MonthlyPayment,
                MortgagePayment = dto.MortgagePayment,
                OfferId = dto.OfferId,
                ProgramName = dto.ProgramName,
                ProgramType = dto.ProgramType,
                TermInMonths = dto.TermInMonths
            };
        }
        public static MortgageShortInfoEntity Map(this MortgageShortInfoDto dto)
        {
            // Copies the short offer summary field by field.
            return new MortgageShortInfoEntity
            {
                OfferId = dto.OfferId,
                BankId = dto.BankId,
                BankName = dto.BankName,
                BankLogo = dto.BankLogo,
                ProgramName = dto.ProgramName,
                InitialPayment = dto.InitialPayment,
                MinRate = dto.MinRate,
                TermInMonths = dto.TermInMonths
            };
        }

        /// <summary>
        /// Keeps only the commission's percent range and date from the complex response.
        /// </summary>
        public static CommissionDto ToCommissionDto(this ComplexCommissionResponseDto dto)
        {
            return new CommissionDto
            {
                PercentFrom = dto.PercentFrom,
                PercentTo = dto.PercentTo,
                Date = dto.Date,
            };
        }
    }
}
