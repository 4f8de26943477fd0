/*
 * Adapts the search service to the app's entities: each public method turns a SearchObjectsEntity
 * or plain ids into a request DTO, awaits one service call and maps the reply's Result with the
 * mapper extensions. The injected service is the only state, so calls are independent and need no
 * order. Parking and storage lists reuse one private list search that forces the property type.
 * Object cards and the mortgage offer lists share private helpers that fold an optional mortgage
 * filter into the request. A few methods hand the service's DTOs back unmapped or pass calls
 * straight through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO.MortgageSelection;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.DTO.SearchResult.Booking;
using DorraVex.Core.Data.DTO.SearchResult.Commission;
using DorraVex.Core.Data.DTO.SearchResult.Presentation;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Complex;
using DorraVex.Core.Data.Entity.Filter;
using DorraVex.Core.Data.Entity.MortgageSelection;
using DorraVex.Core.Data.Entity.MortgageSelection.AllOffers;
using DorraVex.Core.Data.Entity.MortgageSelection.BankOffers;
using DorraVex.Core.Data.Entity.Parkings;
using DorraVex.Core.Data.Entity.Recents;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Exceptions;
using DorraVex.Core.Extensions;
using DorraVex.Core.Resources;

namespace DorraVex.Core.Data.Managers.SearchObjects
{
    /// <summary>
    /// Turns search and object-card replies into entities. A missing reply gives null for single
    /// items and search results, an empty list for lists the screens enumerate directly, and
    /// false for flags; server errors come through as the service throws them.
    /// </summary>
    public class SearchObjectsManager : ISearchObjectsManager
    {
        /// <summary>
        /// Day-only pattern for commission dates. It is always paired with the invariant culture,
        /// so a day goes out as a four-digit year, two-digit month and two-digit day joined by
        /// dashes, whatever the device locale.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd";

        /// <summary>
        /// The only dependency. Every server call goes through it, and the manager keeps no other
        /// field, so one instance can serve any number of screens.
        /// </summary>
        private readonly ISearchObjectsService _searchObjectsService;

        public SearchObjectsManager(ISearchObjectsService searchObjectsService)
        {
            _searchObjectsService = searchObjectsService;
        }

        /// <summary>
        /// Unlike the parking and storage overloads, this one keeps whatever property type the
        /// filter maps to. The filter's own PropertyType is also handed to the result mapper, so
        /// the items are shaped for the same type that was searched. buildingType reaches the
        /// service unchanged.
        /// </summary>
        public async Task<ListViewSearchResultObjectsEntity> SearchObjectsListAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, CancellationToken token = default(CancellationToken), BuildingType buildingType = BuildingType.New)
        {
            var response = await _searchObjectsService.SearchObjectsListAsync(searchObjectsEntity.Map(), offset, limit, token, buildingType);
            // Null when the service gives no reply or the reply has no Result.
            return response?.Result?.Map(searchObjectsEntity.PropertyType);
        }

        public Task<ListViewSearchResultObjectsEntity> SearchObjectsParkingListAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, CancellationToken token = default(CancellationToken))
        {
            // Goes through the private overload, which overwrites the request type with Parking's
            // description value after mapping the filter.
            return SearchObjectsListAsync(searchObjectsEntity, PropertyType.Parking, offset, limit, token);
        }

        public Task<ListViewSearchResultObjectsEntity> SearchObjectsStorageListAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, CancellationToken token = default(CancellationToken))
        {
            // Same as the parking list, but the request type is forced to Storage's description
            // value.
            return SearchObjectsListAsync(searchObjectsEntity, PropertyType.Storage, offset, limit, token);
        }

        /// <summary>
        /// Null when no parking place matches.
        /// </summary>
        public async Task<ParkingEntity> GetParkingAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, CancellationToken token = default(CancellationToken))
        {
            // The type is set after mapping, so it replaces whatever property type the filter
            // held.
            var request = searchObjectsEntity.Map();
            request.Type = PropertyType.Parking.GetDescriptionValue();

            var response = await _searchObjectsService.GetParkingAsync(request, offset, limit, token);
            // A missing reply or Result gives null; otherwise the mapper builds the ParkingEntity.
            return response?.Result?.Map();
        }

        /// <summary>
        /// The garages of the first building in the filter.
        /// </summary>
        public async Task<List<GarageEntity>> GetGarageAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, CancellationToken token = default(CancellationToken))
        {
            // Garages are asked for with the parking request type, the same as GetParkingAsync.
            var request = searchObjectsEntity.Map();
            request.Type = PropertyType.Parking.GetDescriptionValue();

            var response = await _searchObjectsService.GetGarageAsync(request, offset, limit, token);
            // Garage is checked rather than Result alone, so a reply without garages gives an
            // empty list. The mapper gets the first building id of the filter, or 0 when
            // BuildingIds is null or empty; for example BuildingIds {12, 40} passes 12.
            return response?.Result?.Garage == null
                ? new List<GarageEntity>()
                : response.Result.Map(searchObjectsEntity.BuildingIds?.FirstOrDefault() ?? 0);
        }

        public async Task<ListSimpleSearchResultEntity> SearchObjectsListSimpleAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, CancellationToken token = default(CancellationToken))
        {
            // The building type is taken from the filter itself here, not from a parameter as in
            // SearchObjectsListAsync.
            var response = await _searchObjectsService.SearchObjectsListSimpleAsync(searchObjectsEntity.Map(), searchObjectsEntity.BuildingType, offset, limit, token);
            return response?.Result?.Map();
        }

        /// <summary>
        /// Item1 is the number of matching flats, Item2 the number of complexes; null without a
        /// reply.
        /// </summary>
        public async Task<Tuple<int, int>> SearchObjectsCountAsync(SearchObjectsEntity searchObjectsEntity, CancellationToken token = default(CancellationToken))
        {
            var response = await _searchObjectsService.SearchObjectsCountAsync(searchObjectsEntity.Map(), token);
            // A missing reply or Result leaves count null, and the method returns null instead of
            // a zero pair.
            var count = response?.Result;
            // The two counters are copied in order; a reply of 120 flats in 7 complexes gives
            // (120, 7).
            return count == null ? null : Tuple.Create(count.CountFlats, count.CountObjects);
        }

        /// <summary>
        /// Item1 is the number of matching premises, Item2 the number of complexes.
        /// </summary>
        public async Task<Tuple<int, int>> SearchCommercialObjectsCountAsync(SearchObjectsEntity searchObjectsEntity, CancellationToken token = default(CancellationToken))
        {
            // Reads the same CountFlats and CountObjects fields as the flat count; only the
            // service call differs.
            var response = await _searchObjectsService.SearchCommercialObjectsCountAsync(searchObjectsEntity.Map(), token);
            var count = response?.Result;
            return count == null ? null : Tuple.Create(count.CountFlats, count.CountObjects);
        }

        public async Task<FlatsSearchResultEntity> SearchFlatListAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, CancellationToken token = default(CancellationToken))
        {
            // Like the simple list, the building type comes from the filter.
            var response = await _searchObjectsService.SearchFlatListAsync(searchObjectsEntity.Map(), searchObjectsEntity.BuildingType, offset, limit, token);
            return response?.Result?.Map();
        }

        public async Task<ListViewCommercialSearchResultObjectsEntity> SearchObjectsCommercialListAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit)
        {
            // Takes no cancellation token, so once started the request runs to its end.
            var response = await _searchObjectsService.SearchObjectsCommercialListAsync(searchObjectsEntity.Map(), offset, limit);
            return response?.Result?.Map();
        }

        /// <summary>
        /// Never null: without a reply the result holds no objects.
        /// </summary>
        public async Task<MapSearchResultObjectsEntity> SearchObjectsMapAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, string searchUrl, CancellationToken token)
        {
            // searchUrl goes to the service as it is; the manager does not build or check it.
            var response = await _searchObjectsService.SearchObjectsMapAsync(searchObjectsEntity.Map(), offset, limit, searchUrl, token);
            // An empty MapSearchResultObjectsEntity replaces a missing reply or Result, so callers
            // always get an object back.
            return response?.Result == null
                ? new MapSearchResultObjectsEntity()
                : response.Result.Map();
        }

        /// <summary>
        /// Radii in kilometres, as text.
        /// </summary>
        public async Task<IEnumerable<string>> GetRadiuses()
        {
            var radiuses = await _searchObjectsService.GetRadiuses();
            // Each radius is turned into text with ToString and its type's default formatting. A
            // null reply gives an empty list, not null.
            return radiuses?.Select(radius => radius.ToString()).ToList() ?? new List<string>();
        }

        public async Task<IDictionary<string, string>> GetAdvantages(BuildingType buildingType)
        {
            // A null dictionary from the service becomes an empty one; otherwise keys and values
            // stay exactly as the server sent them.
            return await _searchObjectsService.GetAdvantages(buildingType) ?? new Dictionary<string, string>();
        }

        /// <summary>
        /// Finish ids are numeric; a key that is not becomes 0.
        /// </summary>
        public async Task<List<FinishEntity>> GetFinishings()
        {
            // Each pair becomes a FinishEntity. For example, key "3" gives Id 3, while key "x"
            // gives Id 0, so every non-numeric key ends up with the same id.
            var finishings = await _searchObjectsService.GetFinishings();
            return finishings == null
                ? new List<FinishEntity>()
                : finishings.Select(item => new FinishEntity
                {
                    Id = int.TryParse(item.Key, out var id) ? id : 0,
                    Name = item.Value
                }).ToList();
        }

        public async Task<List<LocationEntity>> GetLocations()
        {
            // Location keys stay strings, unlike finish ids, so no parsing can fail here.
            var locations = await _searchObjectsService.GetLocations();
            return locations == null
                ? new List<LocationEntity>()
                : locations.Select(item => new LocationEntity { Id = item.Key, Name = item.Value }).ToList();
        }

        public async Task<IDictionary<string, string>> GetAssignment()
        {
            // A null reply becomes an empty dictionary, the same as for advantages.
            return await _searchObjectsService.GetAssignment() ?? new Dictionary<string, string>();
        }

        public async Task<List<KeysDateEntity>> GetKeysDate()
        {
            var keysDates = await _searchObjectsService.GetKeysDate();
            // Each pair goes to the constructor key first, then value. The list keeps the order in
            // which the service's collection enumerates.
            return keysDates == null
                ? new List<KeysDateEntity>()
                : keysDates.Select(item => new KeysDateEntity(item.Key, item.Value)).ToList();
        }

        public async Task<List<TermsOfDeliveryEntity>> GetTermsOfDelivery()
        {
            var terms = await _searchObjectsService.GetTermsOfDelivery();
            // Built the same way as the key dates: key then value, empty list for a null reply.
            return terms == null
                ? new List<TermsOfDeliveryEntity>()
                : terms.Select(item => new TermsOfDeliveryEntity(item.Key, item.Value)).ToList();
        }

        /// <summary>
        /// The service call cannot be cancelled, so the token is only checked before it.
        /// </summary>
        public async Task<List<ApartmentFilterEntity>> GetApartment(CancellationToken token = default(CancellationToken))
        {
            token.ThrowIfCancellationRequested();
            var apartments = await _searchObjectsService.GetApartments();
            // Keys are copied as text. The server's key for "any" passes through like every other
            // option.
            return apartments == null
                ? new List<ApartmentFilterEntity>()
                : apartments.Select(item => new ApartmentFilterEntity { Key = item.Key, Value = item.Value }).ToList();
        }

        public async Task<MortgageTypeEntity[]> GetMortgageTypes()
        {
            // A static mapper call rather than an extension. Whatever it returns for a null reply
            // is returned unchanged.
            return SearchObjectsMapper.Map(await _searchObjectsService.GetMortgageTypes());
        }

        /// <summary>
        /// Null without a reply, so the screen keeps its default limits.
        /// </summary>
        public async Task<MortgageSelectionMinMaxEntity> GetMortgageMinMaxValues()
        {
            var minMax = await _searchObjectsService.GetMortgageMinMaxValues();
            // No null check here. The null result for a missing reply comes from Map itself, which
            // is invoked on the possibly null reply.
            return minMax.Map();
        }

        /// <summary>
        /// One entity per flat of the floor grid (section, entrance, floor, position on the
        /// floor). A reply without buildings throws ArgumentNullException, which the complex
        /// screen reads as "nothing found".
        /// </summary>
        public async Task<List<EntranceFloorGroupEntity>> SearchObjectsEntranceFloorAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, bool isCommercial = false)
        {
            // response and Result are dereferenced directly, so only a missing Buildings
            // dictionary surfaces as the exception the summary names; a missing reply would fail
            // differently.
            var response = await _searchObjectsService.SearchObjectsEntranceFloorAsync(searchObjectsEntity.Map(), offset, limit, isCommercial);
            // Four nested dictionaries: structure, entrance, floor, then flat position. Each flat
            // value is mapped with its entrance, floor, structure and flat keys, in that argument
            // order. For example, position 2 on floor 5 of entrance 1 in structure "A" carries all
            // four keys.
            return response.Result.Buildings
                .SelectMany(structure => structure.Value
                    .SelectMany(entrance => entrance.Value
                        .SelectMany(floor => floor.Value
                            .Select(flat => flat.Value.Map(entrance.Key, floor.Key, structure.Key, flat.Key)))))
                .ToList();
        }

        /// <summary>
        /// One entity per layout of each entrance; as above, a reply without buildings throws
        /// ArgumentNullException.
        /// </summary>
        public async Task<List<EntranceLayoutGroupEntity>> SearchObjectsEntranceLayoutAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, bool isCommercial = false)
        {
            var response = await _searchObjectsService.SearchObjectsEntranceLayoutAsync(searchObjectsEntity.Map(), offset, limit, isCommercial);
            // Three levels: structure, entrance, layout. The mapper takes the entrance, structure
            // and layout keys in that order, which differs from the floor grid's argument order.
            return response.Result.Buildings
                .SelectMany(structure => structure.Value
                    .SelectMany(entrance => entrance.Value
                        .Select(layout => layout.Value.Map(entrance.Key, structure.Key, layout.Key))))
                .ToList();
        }

        /// <summary>
        /// One entity per entrance with its flats; a reply without buildings throws
        /// ArgumentNullException.
        /// </summary>
        public async Task<List<EntranceLayoutListEntity>> SearchObjectsEntranceListAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, bool isCommercial = false)
        {
            var response = await _searchObjectsService.SearchObjectsEntranceListAsync(searchObjectsEntity.Map(), offset, limit, isCommercial);
            // Two levels. Entrances from all structures are flattened into one list, and only the
            // entrance key reaches the mapper, so the structure key is not kept.
            return response.Result.Buildings
                .SelectMany(structure => structure.Value
                    .Select(entrance => entrance.Value.Map(entrance.Key)))
                .ToList();
        }

        /// <summary>
        /// The mortgage filter, when set, picks the top offers shown on the card.
        /// </summary>
        public async Task<ComplexInfoEntity> GetComplexInfoAsync(int flatId, MortgageSelectionEntity mortgageSelectionFilter = null)
        {
            // IsNullOrDefault treats a default filter like a missing one, and Filters is then left
            // null. Otherwise the payments, term and rate are copied, and banks and mortgage types
            // are reduced to arrays of their ids. A null Banks or MortgageTypes stays null.
            var request = new ComplexInfoFlatRequestDto
            {
                FlatId = flatId,
                Filters = mortgageSelectionFilter.IsNullOrDefault() ? null : new ComplexInfoFlatFiltersRequestDto
                {
                    InitialPayment = mortgageSelectionFilter.InitialPayment,
                    MonthlyPayment = mortgageSelectionFilter.MonthlyPayment,
                    CreditTerm = mortgageSelectionFilter.CreditTerm,
                    Rate = mortgageSelectionFilter.Rate,
                    Banks = mortgageSelectionFilter.Banks?.Select(bank => bank.Id).ToArray(),
                    MortgageTypes = mortgageSelectionFilter.MortgageTypes?.Select(type => type.MortgageTypeId).ToArray()
                }
            };

            var response = await _searchObjectsService.GetComplexInfoAsync(request);
            // Any missing level among the reply, Result and ComplexInfo gives null.
            return response?.Result?.ComplexInfo?.Map();
        }

        public async Task<ComplexInfoEntity> GetCommercialInfoAsync(int flatId)
        {
            // The commercial card is asked for by id alone; no mortgage filter is sent.
            var response = await _searchObjectsService.GetCommercialInfoAsync(flatId);
            return response?.Result?.ComplexInfo?.Map();
        }

        public async Task<ComplexInfoEntity> GetCarPlaceInfoAsync(int carPlaceId)
        {
            // Car places come through the same ComplexInfo mapping as flats.
            var response = await _searchObjectsService.GetCarPlaceInfoAsync(carPlaceId);
            return response?.Result?.ComplexInfo?.Map();
        }

        public async Task<IEnumerable<ParkingFloorImageDto>> GetBuildingFloorsImage(int buildingId)
        {
            var response = await _searchObjectsService.GetBuildingFloorsImage(buildingId);
            // Result is keyed; only its values are kept, as a list. A missing reply gives null
            // here, not an empty list.
            return response?.Result?.Values.ToList();
        }

        public async Task<ComplexInfoEntity> GetStorageInfoAsync(int storageId)
        {
            var response = await _searchObjectsService.GetStorafeInfoAsync(storageId);
            // Storage cards use the same ComplexInfo mapping as flats and car places.
            return response?.Result?.ComplexInfo?.Map();
        }

        /// <summary>
        /// Without a property type the server shows flats; without a mortgage filter it picks the
        /// top offers itself. Null when the object is not found.
        /// </summary>
        public async Task<ObjectEntity> GetObjectAsync(int objectId, int buildingId, PropertyType? propertyType = null, MortgageSelectionEntity mortgageSelectionEntity = null)
        {
            // buildingId reaches only the mapper, never the request, so the server answers for the
            // object as a whole.
            var response = await _searchObjectsService.GetObjectAsync(ObjectRequest(objectId, propertyType, mortgageSelectionEntity));
            return response?.Object?.Map(buildingId);
        }

        public async Task<ObjectEntity> GetObjectCommercialAsync(int objectId, int buildingId)
        {
            // The commercial request takes only the object id. buildingId is applied by the
            // mapper, as in GetObjectAsync.
            var response = await _searchObjectsService.GetCommercialObjectAsync(objectId);
            return response?.Object?.Map(buildingId);
        }

        public async Task<ObjectEntity> GetObjectCommercialAsync(int objectId)
        {
            var response = await _searchObjectsService.GetCommercialObjectAsync(objectId);
            // Same request as the overload above; the mapper gets no building id.
            return response?.Object?.Map();
        }

        public async Task<ObjectEntity> GetObjectAsync(int objectId, PropertyType? propertyType = null, MortgageSelectionEntity mortgageSelectionEntity = null)
        {
            // Same request as the overload with buildingId; only the mapping differs.
            var response = await _searchObjectsService.GetObjectAsync(ObjectRequest(objectId, propertyType, mortgageSelectionEntity));
            return response?.Object?.Map();
        }

        /// <summary>
        /// The map image of one building of the object; null when it has none.
        /// </summary>
        public async Task<string> GetObjectMapImageAsync(int objectId, string buildingId)
        {
            var response = await _searchObjectsService.GetObjectMapImagesAsync(objectId);
            var images = response?.Result;
            // Images are keyed by building id as text. A null buildingId is rejected before the
            // lookup. For example, "17" returns the image stored under "17", or null when that key
            // is absent.
            return images != null && buildingId != null && images.TryGetValue(buildingId, out var image) ? image : null;
        }

        /// <summary>
        /// The albums of the building, newest first as the server sends them; null without a
        /// reply.
        /// </summary>
        public async Task<IReadOnlyList<ConstructionEntity>> GetObjectConstructionAsync(int objectId, int buildingId)
        {
            var response = await _searchObjectsService.GetObjectConstructionAsync(objectId, buildingId);
            // buildingId 0 keeps the albums of every building; any other id keeps only that
            // building's constructions. A construction with null Albums contributes nothing
            // instead of throwing. A missing Constructions list gives null.
            return response?.Constructions?
                .Where(construction => buildingId == 0 || construction.BuildingId == buildingId)
                .SelectMany(construction => construction.Albums ?? new List<ConstructionDto.AlbumDto>())
                .Select(album => album.Map())
                .ToList();
        }

        public Task<FinishingsResponseDto> GetObjectFinishingsAsync(int objectId)
        {
            // Returns the service DTO unmapped; nulls and errors are whatever the service gives.
            return _searchObjectsService.GetObjectFinishingAsync(objectId);
        }

        /// <summary>
        /// Null when the flat has no finish to order.
        /// </summary>
        public async Task<FinishingsEntity> GetFinishAdditionalOrderAsync(int flatId)
        {
            var response = await _searchObjectsService.GetFinishAdditionalOrderAsync(flatId);
            // Both Descriptions and Finishings must be present before mapping; either one missing
            // gives null.
            return response?.Descriptions == null || response.Finishings == null ? null : response.Map();
        }

        public Task<List<FinishingResponseListDto>> GetBuildingFinishingsAsync(int buildingtId)
        {
            // Passes straight through to the service without mapping.
            return _searchObjectsService.GetBuildingFinishingAsync(buildingtId);
        }

        public async Task<bool> CheckFavorite(int flatId)
        {
            var response = await _searchObjectsService.CheckFavorite(flatId);
            // A missing reply or Result reads as "not a favourite".
            return response?.Result?.Favorite ?? false;
        }

        /// <summary>
        /// True when the flat is now a favourite.
        /// </summary>
        public async Task<bool> AddFavorite(int flatId)
        {
            var response = await _searchObjectsService.AddFavorite(flatId);
            // Reports the Favorite flag from the add reply; a missing reply gives false.
            return response?.Result?.Favorite ?? false;
        }

        /// <summary>
        /// True when the flat is no longer a favourite.
        /// </summary>
        public async Task<bool> RemoveFavorite(int flatId)
        {
            var response = await _searchObjectsService.RemoveFavorite(flatId);
            // False covers both a missing reply and a reply that still marks the flat as a
            // favourite.
            return response?.Result != null && !response.Result.Favorite;
        }

        public async Task<bool> CheckCompare(int flatId)
        {
            var response = await _searchObjectsService.CheckCompare(flatId);
            // Result is a nullable flag; a null Result or no reply counts as "not compared".
            return response?.Result ?? false;
        }

        /// <summary>
        /// True when the toggle went through, whichever way; CheckCompare gives the new state.
        /// </summary>
        public async Task<bool> ToggleCompare(int flatId)
        {
            var response = await _searchObjectsService.ToggleCompare(flatId);
            // Only HasValue is read, never the value. A reply with a null Result, or no reply,
            // gives false.
            return response?.Result.HasValue ?? false;
        }

        /// <summary>
        /// Sections come as an object keyed by section id, each with its title and whether it is
        /// selected by default.
        /// </summary>
        public async Task<List<ComplexPresentationSections>> GetPresentationSections(int[] flatIds)
        {
            var response = await _searchObjectsService.GetPresentationSections(flatIds);
            var sections = response?.Result?.Section;
            if (sections == null)
            {
                return new List<ComplexPresentationSections>();
            }

            // Section is a JSON object whose property names are numeric section ids. int.Parse
            // throws on a name that is not a number. A missing title gives a null Title, and a
            // missing or null "selected" gives false. For example, {"4": {"title": "Plans",
            // "selected": true}} yields Id 4, selected.
            return sections.Properties()
                .Select(section => new ComplexPresentationSections
                {
                    Id = int.Parse(section.Name),
                    Title = (string)section.Value["title"],
                    IsSelected = (bool?)section.Value["selected"] ?? false
                })
                .ToList();
        }

        public async Task<string> GetPresentationTitle(int flatId)
        {
            var response = await _searchObjectsService.GetPresentationTitle(flatId);
            // Null without a reply.
            return response?.Result;
        }

        public async Task<ComplexPresentationCreateResultDto> PresentationGenerate(ComplexPresentationRequestDto data)
        {
            var response = await _searchObjectsService.PresentationGenerate(data);
            // Returns the server's result DTO unmapped, or null without a reply.
            return response?.Result;
        }

        public async Task DownloadPresentation(string localPathToSave, string url)
        {
            // The service reports the download as a flag. False becomes a BadResponceException
            // with the generic error text, so callers handle failure by catching rather than by
            // checking a result.
            if (!await _searchObjectsService.DownloadPresentation(localPathToSave, url))
            {
                throw new BadResponceException(AppResources.Error);
            }
        }

        public async Task<bool?> GetBuildingPresentation(BuildingPresentationRequestDto dto)
        {
            // Three-state result: null without a reply, otherwise the server's flag.
            var response = await _searchObjectsService.GetBuildingPresentation(dto);
            return response?.Result;
        }

        /// <summary>
        /// Without an e-mail gives the link of the object's first presentation, or null. With one,
        /// the server sends the presentation there and the result is null.
        /// </summary>
        public async Task<string> CommercialPresentationGenerate(int objectId, string email = null)
        {
            // Any non-null e-mail, even an empty one, takes the send path; only null asks for
            // links.
            if (email != null)
            {
                // The send call's reply is not read, so a failed send shows only if the service
                // throws.
                await _searchObjectsService.CommercialPresentationSend(email, objectId);
                return null;
            }

            var response = await _searchObjectsService.CommercialPresentationGenerate(objectId);
            // Only the first entry's Href is used; an empty or missing list gives null.
            return response?.Result?.FirstOrDefault()?.Href;
        }

        public Task<string> GetFlatLayoutJPG(int flatId)
        {
            // Passes straight through to the service.
            return _searchObjectsService.GetFlatLayoutJPG(flatId);
        }

        public async Task<ComplexReservationResultDto> Reservation()
        {
            var response = await _searchObjectsService.Reservation();
            // Returns the result DTO unmapped, or null without a reply.
            return response?.Result;
        }

        /// <summary>
        /// Item2 is the server's error text, or null when there is none.
        /// </summary>
        public async Task<Tuple<ComplexSendReservationResultDto, string>> SendReservastion(ComplexSendReservastionRequestDto data)
        {
            var response = await _searchObjectsService.SendReservastion(data);
            // Both parts are read independently, so a reply can carry a result and an error at
            // once. Without a reply both items are null.
            return Tuple.Create(response?.Result, response?.Error?.ErrorMessage);
        }

        public Task<string> GetCardTermsAsync(int flatId, bool isBuildingId = false)
        {
            // Both arguments go to the service unchanged.
            return _searchObjectsService.GetCardTermsAsync(flatId, isBuildingId);
        }

        public Task<bool> AddFlatToRecentsAsync(int flatId)
        {
            // Passes through; the service's flag is returned as it is.
            return _searchObjectsService.AddFlatToRecentsAsync(flatId);
        }

        public async Task<List<RecentFlatEntity>> GetRecentViewedFlatsAsync()
        {
            var response = await _searchObjectsService.GetRecentViewedFlatsAsync();
            // Each flat is mapped on its own; a missing Result gives an empty list.
            return response?.Result == null
                ? new List<RecentFlatEntity>()
                : response.Result.Select(flat => flat.Map()).ToList();
        }

        public Task<bool> ClearFlatsView()
        {
            // Passes through to the service.
            return _searchObjectsService.ClearFlatsView();
        }

        /// <summary>
        /// Hints of every kind, in the order objects, areas, metro stations, developers.
        /// </summary>
        public async Task<IReadOnlyList<AutocompletionEntity>> GetAutocompletionAsync(string phrase, int cityId, bool isCommercial = false, CancellationToken cancellationToken = default(CancellationToken))
        {
            // One request serves all four kinds of hint.
            var response = await _searchObjectsService.GetAutocompletionAsync(phrase, cityId, isCommercial, cancellationToken);
            if (response == null)
            {
                return new List<AutocompletionEntity>();
            }

            // Each kind's list is mapped with its own type. Concat keeps the server's order within
            // each kind.
            return Autocompletions(response, AutocompletionEntityType.Object)
                .Concat(Autocompletions(response, AutocompletionEntityType.Area))
                .Concat(Autocompletions(response, AutocompletionEntityType.Metro))
                .Concat(Autocompletions(response, AutocompletionEntityType.Developer))
                .ToList();
        }

        public async Task<IReadOnlyList<AutocompletionEntity>> GetAutocompletionWithTypeAsync(string phrase, int cityId, AutocompletionEntityType entityType, bool isCommercial = false, CancellationToken token = default(CancellationToken))
        {
            var response = await _searchObjectsService.GetAutocompletionAsync(phrase, cityId, isCommercial, token);
            // Same request as the combined search, but only the requested kind is kept. Any type
            // other than Object, Area or Metro reads the developers list.
            return response == null
                ? new List<AutocompletionEntity>()
                : Autocompletions(response, entityType).ToList();
        }

        public async Task<List<int>> GetMetroDistances()
        {
            var distances = await _searchObjectsService.GetMetroDistances();
            // A null reply gives an empty list.
            return distances?.ToList() ?? new List<int>();
        }

        public async Task<List<SvgEntity>> GetSvgs()
        {
            var svgs = await _searchObjectsService.GetSvgs();
            // Each svg is mapped on its own; a null reply gives an empty list.
            return svgs?.Select(svg => svg.Map()).ToList() ?? new List<SvgEntity>();
        }

        /// <summary>
        /// Screens 1 and 2 are the search results (complexes, flats) and 3 to 5 the views of one
        /// complex, whose options are the entrance ones; any other screen is the deals list. Keys
        /// the app has no sort type for are left out.
        /// </summary>
        public async Task<List<Tuple<SortType, string>>> GetSortParams(int sortType)
        {
            // For screens 1 to 5, sortType >= 3 selects the entrance options. For example, 2 asks
            // with false and 4 with true, while 0 or 6 goes to the applications call.
            var response = sortType >= 1 && sortType <= 5
                ? await _searchObjectsService.GetSortParams(sortType >= 3)
                : await _searchObjectsService.GetSortParamsForApplications();

            // Every SortType value is listed once, so each key can be matched by its rest string.
            var sortTypes = Enum.GetValues(typeof(SortType)).Cast<SortType>().ToList();
            // A key that no type's ToRestString matches is dropped. When several types share a
            // rest string, the first enum value wins. The order follows the reply dictionary. For
            // example, a reply {"price": "By price"} gives the type whose rest string is "price",
            // paired with "By price".
            return (response?.Result ?? new Dictionary<string, string>())
                .Where(param => sortTypes.Any(type => type.ToRestString() == param.Key))
                .Select(param => Tuple.Create(sortTypes.First(type => type.ToRestString() == param.Key), param.Value))
                .ToList();
        }

        public async Task<TechDescDto> GetTechnicalDescription(int buildingId)
        {
            // Returns the DTO unmapped, or null without a reply.
            var response = await _searchObjectsService.GetTechnicalDescription(buildingId);
            return response?.Result;
        }

        public async Task<IEnumerable<WebcamDto>> GetObjectWebcams(int objectId)
        {
            var response = await _searchObjectsService.GetObjectWebcams(objectId);
            // Webcams come keyed; only the values are kept. Any missing level gives null, not an
            // empty list.
            return response?.Result?.Webcams?.Values.ToList();
        }

        /// <summary>
        /// The commission as of today.
        /// </summary>
        public async Task<CommissionDto> GetCommissionByObject(int objectId, bool isCommercial)
        {
            // The same service call as the dated overload, with the date argument left out.
            var response = await _searchObjectsService.GetCommissionByObjectAndDate(objectId, isCommercial);
            return response?.Result;
        }

        public async Task<CommissionDto> GetCommissionByObjectAndDate(int objectId, bool isCommercial, DateTime date)
        {
            // The date is sent as text in DateFormat with the invariant culture, so its digits and
            // separators never follow the device locale.
            var response = await _searchObjectsService.GetCommissionByObjectAndDate(objectId, isCommercial, date.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture));
            return response?.Result;
        }

        /// <summary>
        /// Null when there is no commission for that day.
        /// </summary>
        public async Task<CommissionDto> GetCommissionByFlat(int flatId, DateTime? commissionForDate = null)
        {
            // A null date leaves Date null in the request; otherwise it is formatted like the
            // other commission dates.
            var request = new ComplexCommissionRequestDto
            {
                Id = flatId,
                Date = commissionForDate?.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture)
            };

            var response = await _searchObjectsService.GetCommissionByFlat(request);
            // The reply converts through ToCommissionDto, so this method returns the same type as
            // the by-object calls.
            return response?.Result?.ToCommissionDto();
        }

        public async Task<CommissionKvDto> GetCommissionKV(int type)
        {
            var response = await _searchObjectsService.GetCommissionKV(type);
            // Returns the DTO unmapped, or null without a reply.
            return response?.Result;
        }

        /// <summary>
        /// objectId is the commission type, as in GetCommissionKV.
        /// </summary>
        public async Task<CommissionKvDto> GetCommissionKVAndDate(int objectId, DateTime date)
        {
            // The date goes out in the same invariant DateFormat as the other commission dates.
            var response = await _searchObjectsService.GetCommissionKVAndDate(objectId, date.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture));
            return response?.Result;
        }

        public async Task<AllMortgageOffersEntity> GetMortgageTerms(int flatId, int? initialPayment, int? termInMonths)
        {
            // The initial payment and term stay null when not given, and only the flat id is
            // required.
            var request = new MortgageOffersRequestDto
            {
                FlatId = flatId,
                InitialPayment = initialPayment,
                TermInMonths = termInMonths
            };

            var response = await _searchObjectsService.GetMortgageTerms(request);
            return response?.Result?.Map();
        }

        public Task<AllMortgageOffersEntity> GetAllMortgageOffersByFlat(int flatId, MortgageSelectionEntity filterEntity, MortgageOffersSortEntity sortEntity)
        {
            // Only FlatId is set before the shared helper adds the filter and the sort.
            return GetAllMortgageOffers(new MortgageOffersRequestDto { FlatId = flatId }, filterEntity, sortEntity);
        }

        public Task<AllMortgageOffersEntity> GetAllMortgageOffersByBuilding(int buildingId, MortgageSelectionEntity filterEntity, MortgageOffersSortEntity sortEntity)
        {
            // Like the flat variant, but the request carries BuildingId instead.
            return GetAllMortgageOffers(new MortgageOffersRequestDto { BuildingId = buildingId }, filterEntity, sortEntity);
        }

        public Task<BankMortgageOffersEntity> GetBankMortgageOffersByFlat(int flatId,
            int bankId,
            MortgageSelectionEntity filterEntity,
            MortgageOffersSortEntity sortEntity)
        {
            // Sets both FlatId and BankId before the shared helper adds the filter and the sort.
            return GetBankMortgageOffers(new MortgageOffersRequestDto { FlatId = flatId, BankId = bankId }, filterEntity, sortEntity);
        }

        public Task<BankMortgageOffersEntity> GetBankMortgageOffersByBuilding(int buildingId,
            int bankId,
            MortgageSelectionEntity filterEntity,
            MortgageOffersSortEntity sortEntity)
        {
            // Sets both BuildingId and BankId, then goes through the same helper.
            return GetBankMortgageOffers(new MortgageOffersRequestDto { BuildingId = buildingId, BankId = bankId }, filterEntity, sortEntity);
        }

        #region -- Private methods --

        /// <summary>
        /// Lists of parkings and storages are the same search with the property type forced.
        /// </summary>
        private async Task<ListViewSearchResultObjectsEntity> SearchObjectsListAsync(SearchObjectsEntity searchObjectsEntity, PropertyType propertyType, int offset, int limit, CancellationToken token)
        {
            var request = searchObjectsEntity.Map();
            // The forced type replaces whatever the filter mapped to, and the same value goes to
            // the mapper below.
            request.Type = propertyType.GetDescriptionValue();

            // No building type is passed, so the service's default for that parameter applies.
            var response = await _searchObjectsService.SearchObjectsListAsync(request, offset, limit, token);
            return response?.Result?.Map(propertyType);
        }

        private static ObjectRequestDto ObjectRequest(int objectId, PropertyType? propertyType, MortgageSelectionEntity mortgageSelectionEntity)
        {
            // PropertyType stays null when none is given.
            var filters = new ObjectFiltersRequestDto
            {
                PropertyType = propertyType?.GetDescriptionValue()
            };

            // A null or default mortgage filter leaves every mortgage field unset, so only the
            // property type is sent.
            if (!mortgageSelectionEntity.IsNullOrDefault())
            {
                // Copies the same fields, the same way, as the card request in
                // GetComplexInfoAsync.
                filters.InitialPayment = mortgageSelectionEntity.InitialPayment;
                filters.MonthlyPayment = mortgageSelectionEntity.MonthlyPayment;
                filters.CreditTerm = mortgageSelectionEntity.CreditTerm;
                filters.Rate = mortgageSelectionEntity.Rate;
                filters.Banks = mortgageSelectionEntity.Banks?.Select(bank => bank.Id).ToArray();
                filters.MortgageTypes = mortgageSelectionEntity.MortgageTypes?.Select(type => type.MortgageTypeId).ToArray();
            }

            return new ObjectRequestDto
            {
                ObjectId = objectId,
                Filters = filters
            };
        }

        private static IEnumerable<AutocompletionEntity> Autocompletions(AutocompletionResponseDto response, AutocompletionEntityType type)
        {
            List<AutocompletionResponseDto.AutocompletionItem> items;
            // Picks the reply's list for the kind. Developer is the default case, so every kind
            // not named above reads Developers.
            switch (type)
            {
                case AutocompletionEntityType.Object:
                    items = response.Objects;
                    break;
                case AutocompletionEntityType.Area:
                    items = response.Areas;
                    break;
                case AutocompletionEntityType.Metro:
                    items = response.Metros;
                    break;
                default:
                    items = response.Developers;
                    break;
            }

            // A null list gives an empty sequence. The result is lazy, and the callers materialise
            // it with ToList.
            return items?.Select(item => item.Map(type)) ?? Enumerable.Empty<AutocompletionEntity>();
        }

        private async Task<AllMortgageOffersEntity> GetAllMortgageOffers(MortgageOffersRequestDto request, MortgageSelectionEntity filterEntity, MortgageOffersSortEntity sortEntity)
        {
            // Both calls fill the caller's request in place, the filter first and then the sort,
            // on top of the ids already set.
            request.FillFromEntity(filterEntity);
            request.FillFromEntity(sortEntity);

            // Null when the reply or Result is missing.
            var response = await _searchObjectsService.GetAllMortgageOffers(request);
            return response?.Result?.Map();
        }

        private async Task<BankMortgageOffersEntity> GetBankMortgageOffers(MortgageOffersRequestDto request, MortgageSelectionEntity filterEntity, MortgageOffersSortEntity sortEntity)
        {
            // Same filling as for all offers; only the service call differs.
            request.FillFromEntity(filterEntity);
            request.FillFromEntity(sortEntity);

            var response = await _searchObjectsService.GetBankMortgageOffers(request);
            // Null when the reply or Result is missing.
            return response?.Result?.Map();
        }

        #endregion
    }
}
