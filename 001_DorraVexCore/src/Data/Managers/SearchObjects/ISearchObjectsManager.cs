/*
 * Declares the asynchronous contract behind property search and object cards. It covers paged
 * searches driven by one SearchObjectsEntity filter, result counts, and the option lists for
 * filters. It also covers detail lookups for flats, commercial objects, car places and storage,
 * along with favorites, comparison, recently viewed flats, presentations, reservation, commissions
 * and mortgage offers. Search calls share an offset and limit pair for paging, and most accept an
 * optional CancellationToken so a caller can cancel a pending search.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Complex;
using DorraVex.Core.Data.Entity.Filter;
using DorraVex.Core.Data.Entity.MortgageSelection;
using DorraVex.Core.Data.Entity.MortgageSelection.AllOffers;
using DorraVex.Core.Data.Entity.MortgageSelection.BankOffers;
using DorraVex.Core.Data.Entity.Parkings;
using DorraVex.Core.Data.Entity.Recents;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.DTO.SearchResult.Booking;
using DorraVex.Core.Data.DTO.SearchResult.Commission;
using DorraVex.Core.Data.DTO.SearchResult.Presentation;
using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.Data.Managers.SearchObjects
{
	public interface ISearchObjectsManager
	{
	    Task<ListViewSearchResultObjectsEntity> SearchObjectsListAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, CancellationToken token = default(CancellationToken), BuildingType buildingType = BuildingType.New);

	    Task<ListViewSearchResultObjectsEntity> SearchObjectsParkingListAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, CancellationToken token = default(CancellationToken));

	    Task<ListViewSearchResultObjectsEntity> SearchObjectsStorageListAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, CancellationToken token = default(CancellationToken));

        /// <summary>
        /// Offset 0 and limit int.MaxValue are the defaults here and on GetGarageAsync and
        /// SearchObjectsEntranceListAsync, so a caller that omits them requests the whole result as
        /// one page.
        /// </summary>
        Task<ParkingEntity> GetParkingAsync(SearchObjectsEntity searchObjectsEntity, int offset = 0, int limit = int.MaxValue, CancellationToken token = default(CancellationToken));

        Task<List<GarageEntity>> GetGarageAsync(SearchObjectsEntity searchObjectsEntity, int offset = 0, int limit = int.MaxValue, CancellationToken token = default(CancellationToken));

        /// <summary>
        /// Unlike the list searches above, this one defaults to the first 20 items (offset 0, limit
        /// 20).
        /// </summary>
        Task<ListSimpleSearchResultEntity> SearchObjectsListSimpleAsync(SearchObjectsEntity searchObjectsEntity, int offset = 0, int limit = 20, CancellationToken token = default(CancellationToken));

        Task<Tuple<int, int>> SearchObjectsCountAsync(SearchObjectsEntity searchObjectsEntity, CancellationToken token = default(CancellationToken));

        Task<Tuple<int, int>> SearchCommercialObjectsCountAsync(SearchObjectsEntity searchObjectsEntity, CancellationToken token = default(CancellationToken));

        Task<FlatsSearchResultEntity> SearchFlatListAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, CancellationToken token = default(CancellationToken));

        /// <summary>
        /// This commercial list search has no CancellationToken parameter, so a caller cannot
        /// cancel it once started.
        /// </summary>
        Task<ListViewCommercialSearchResultObjectsEntity> SearchObjectsCommercialListAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit);

        /// <summary>
        /// The map search requires a CancellationToken, with no default, and takes a searchUrl
        /// string alongside the filter and paging.
        /// </summary>
        Task<MapSearchResultObjectsEntity> SearchObjectsMapAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, string searchUrl, CancellationToken token);

        /// <summary>
        /// From here to GetMortgageMinMaxValues the methods take no search filter. Of these, only
        /// GetAdvantages takes a BuildingType and only GetApartment is cancellable.
        /// </summary>
        Task<IEnumerable<string>> GetRadiuses();

        Task<IDictionary<string, string>> GetAdvantages(BuildingType buildingType);

        Task<List<FinishEntity>> GetFinishings();

        Task<List<LocationEntity>> GetLocations();

        Task<IDictionary<string, string>> GetAssignment();

        Task<List<KeysDateEntity>> GetKeysDate();

        Task<List<TermsOfDeliveryEntity>> GetTermsOfDelivery();

        Task<List<ApartmentFilterEntity>> GetApartment(CancellationToken token = default(CancellationToken));

        Task<MortgageTypeEntity[]> GetMortgageTypes();

        Task<MortgageSelectionMinMaxEntity> GetMortgageMinMaxValues();

        Task<List<EntranceFloorGroupEntity>> SearchObjectsEntranceFloorAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, bool isCommercial = false);

        Task<List<EntranceLayoutGroupEntity>> SearchObjectsEntranceLayoutAsync(SearchObjectsEntity searchObjectsEntity, int offset, int limit, bool isCommercial = false);

        Task<List<EntranceLayoutListEntity>> SearchObjectsEntranceListAsync(SearchObjectsEntity searchObjectsEntity, int offset = 0, int limit = int.MaxValue, bool isCommercial = false);

        Task<ComplexInfoEntity> GetComplexInfoAsync(int flatId, MortgageSelectionEntity mortgageSelectionFilter = null);

        Task<ComplexInfoEntity> GetCommercialInfoAsync(int flatId);

        Task<ComplexInfoEntity> GetCarPlaceInfoAsync(int carPlaceId);

        Task<IEnumerable<ParkingFloorImageDto>> GetBuildingFloorsImage(int buildingId);

        Task<ComplexInfoEntity> GetStorageInfoAsync(int storageId);

        /// <summary>
        /// GetObjectAsync is overloaded with and without a buildingId, as is
        /// GetObjectCommercialAsync. Here propertyType is nullable and, like the mortgage
        /// selection, defaults to null.
        /// </summary>
        Task<ObjectEntity> GetObjectAsync(int objectId, int buildingId, PropertyType? propertyType = null, MortgageSelectionEntity mortgageSelectionEntity = null);

        Task<ObjectEntity> GetObjectCommercialAsync(int objectId, int buildingId);

        Task<ObjectEntity> GetObjectCommercialAsync(int objectId);

        Task<ObjectEntity> GetObjectAsync(int objectId, PropertyType? propertyType = null, MortgageSelectionEntity mortgageSelectionEntity = null);

        /// <summary>
        /// buildingId is a string here, while the neighbouring calls take it as an int, so callers
        /// holding an int id must convert it first.
        /// </summary>
        Task<string> GetObjectMapImageAsync(int objectId, string buildingId);

        Task<IReadOnlyList<ConstructionEntity>> GetObjectConstructionAsync(int objectId, int buildingId);

        Task<FinishingsResponseDto> GetObjectFinishingsAsync(int objectId);

        Task<FinishingsEntity> GetFinishAdditionalOrderAsync(int flatId);

        Task<List<FinishingResponseListDto>> GetBuildingFinishingsAsync(int buildingtId);

        /// <summary>
        /// Favorites have separate add and remove calls, whereas comparison offers only
        /// CheckCompare and ToggleCompare.
        /// </summary>
        Task<bool> CheckFavorite(int flatId);

        Task<bool> AddFavorite(int flatId);

        Task<bool> RemoveFavorite(int flatId);

        Task<bool> CheckCompare(int flatId);

        Task<bool> ToggleCompare(int flatId);

        Task<List<ComplexPresentationSections>> GetPresentationSections(int[] flatIds);

        Task<string> GetPresentationTitle(int flatId);

        Task<ComplexPresentationCreateResultDto> PresentationGenerate(ComplexPresentationRequestDto data);

        /// <summary>
        /// Returns no value, so completion of the task is its only result; it takes a local target
        /// path and a URL.
        /// </summary>
        Task DownloadPresentation(string localPathToSave, string url);

        /// <summary>
        /// The nullable bool gives this call three possible outcomes: true, false and null.
        /// </summary>
        Task<bool?> GetBuildingPresentation(BuildingPresentationRequestDto dto);

        Task<string> CommercialPresentationGenerate(int objectId, string email = null);

        Task<string> GetFlatLayoutJPG(int flatId);

        Task<ComplexReservationResultDto> Reservation();

        Task<Tuple<ComplexSendReservationResultDto, string>> SendReservastion(ComplexSendReservastionRequestDto data);

        Task<string> GetCardTermsAsync(int flatId, bool isBuildingId = false);

        Task<bool> AddFlatToRecentsAsync(int flatId);

        Task<List<RecentFlatEntity>> GetRecentViewedFlatsAsync();

        Task<bool> ClearFlatsView();

        Task<IReadOnlyList<AutocompletionEntity>> GetAutocompletionAsync(string phrase, int cityId, bool isCommercial = false, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Adds an AutocompletionEntityType argument to the GetAutocompletionAsync arguments. The
        /// cancellation parameter is named token here but cancellationToken above, which matters
        /// when passing it as a named argument.
        /// </summary>
        Task<IReadOnlyList<AutocompletionEntity>> GetAutocompletionWithTypeAsync(string phrase, int cityId, AutocompletionEntityType entityType, bool isCommercial = false, CancellationToken token = default(CancellationToken));

        Task<List<int>> GetMetroDistances();

        Task<List<SvgEntity>> GetSvgs();

        Task<List<Tuple<SortType, string>>> GetSortParams(int sortType);

        Task<TechDescDto> GetTechnicalDescription(int buildingId);

        Task<IEnumerable<WebcamDto>> GetObjectWebcams(int objectId);

        /// <summary>
        /// Commission can be fetched by object with an isCommercial flag, by object and date, or by
        /// flat with an optional date that defaults to null.
        /// </summary>
        Task<CommissionDto> GetCommissionByObject(int objectId, bool isCommercial);

        Task<CommissionDto> GetCommissionByObjectAndDate(int objectId, bool isCommercial, DateTime date);

        Task<CommissionDto> GetCommissionByFlat(int flatId, DateTime? commissionForDate = null);

        Task<CommissionKvDto> GetCommissionKV(int type);

        Task<CommissionKvDto> GetCommissionKVAndDate(int objectId, DateTime date);

        /// <summary>
        /// initialPayment and termInMonths are nullable ints, so either may be sent as null.
        /// </summary>
        Task<AllMortgageOffersEntity> GetMortgageTerms(int flatId, int? initialPayment, int? termInMonths);

        Task<AllMortgageOffersEntity> GetAllMortgageOffersByFlat(int flatId, MortgageSelectionEntity filterEntity, MortgageOffersSortEntity sortEntity);

        Task<AllMortgageOffersEntity> GetAllMortgageOffersByBuilding(int buildingId, MortgageSelectionEntity filterEntity, MortgageOffersSortEntity sortEntity);

        /// <summary>
        /// Adds a bankId to the by-flat offer arguments and returns BankMortgageOffersEntity rather
        /// than AllMortgageOffersEntity; GetBankMortgageOffersByBuilding has the same shape for a
        /// building id.
        /// </summary>
        Task<BankMortgageOffersEntity> GetBankMortgageOffersByFlat(int flatId,
            int bankId,
            MortgageSelectionEntity filterEntity,
            MortgageOffersSortEntity sortEntity);

        Task<BankMortgageOffersEntity> GetBankMortgageOffersByBuilding(int buildingId,
            int bankId,
            MortgageSelectionEntity filterEntity,
            MortgageOffersSortEntity sortEntity);
    }
}
