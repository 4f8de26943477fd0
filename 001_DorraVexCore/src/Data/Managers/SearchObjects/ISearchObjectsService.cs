/*
 * Declares the search contract. It covers paged listings of objects, flats, garages, parking and
 * entrances, all driven by one SearchObjectsRequestDto plus offset and limit. It also covers
 * filter lookup tables returned as string-to-string dictionaries, and per-flat actions such as
 * favorites, comparison, presentations, reservations, recent views and commissions. Many results
 * come wrapped in BaseResponseDto, while several lookups and object details return bare values.
 * Only some search calls accept a CancellationToken, so the others cannot be cancelled by the
 * caller.
 */
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.MortgageSelection;
using DorraVex.Core.Data.DTO.SearchObjects;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.DTO.SearchResult.Booking;
using DorraVex.Core.Data.DTO.SearchResult.Commission;
using DorraVex.Core.Data.DTO.SearchResult.Favorite;
using DorraVex.Core.Data.DTO.SearchResult.Presentation;
using DorraVex.Core.Data.Enums;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Managers.SearchObjects
{
    public interface ISearchObjectsService
    {
        /// <summary>
        /// Paging is by offset and limit. The token and buildingType have defaults, so a call with
        /// only the request, offset and limit searches BuildingType.New with no cancellation. The
        /// parameter order differs from SearchObjectsListSimpleAsync, where buildingType comes
        /// before offset and both it and the token are required.
        /// </summary>
        Task<BaseResponseDto<ListResultDto>> SearchObjectsListAsync(SearchObjectsRequestDto searchRequestDto,  int offset, int limit, CancellationToken token = default, BuildingType buildingType = BuildingType.New);
        Task<BaseResponseDto<ListSimpleResultDto>> SearchObjectsListSimpleAsync(SearchObjectsRequestDto searchRequestDto, BuildingType buildingType, int offset, int limit,  CancellationToken token);
        Task<BaseResponseDto<CountObjectsDto>> SearchObjectsCountAsync(SearchObjectsRequestDto searchRequestDto, CancellationToken token);
        /// <summary>
        /// Takes the same request type as SearchObjectsCountAsync, so one filled request can be
        /// counted both ways.
        /// </summary>
        Task<BaseResponseDto<CountObjectsDto>> SearchCommercialObjectsCountAsync(SearchObjectsRequestDto searchRequestDto, CancellationToken token);
        Task<BaseResponseDto<FlatsResultDto>> SearchFlatListAsync(SearchObjectsRequestDto searchRequestDto, BuildingType buildingType, int offset, int limit, CancellationToken token);
        Task<BaseResponseDto<GarageResultDto>> GetGarageAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, CancellationToken token);
        /// <summary>
        /// Unlike the other list searches here, this commercial list takes no CancellationToken, so
        /// callers have no token to cancel it with.
        /// </summary>
        Task<BaseResponseDto<ListResultCommercialDto>> SearchObjectsCommercialListAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit);
        /// <summary>
        /// Besides the request and paging, the map search needs a searchUrl string.
        /// </summary>
        Task<BaseResponseDto<MapObjectsResultDto>> SearchObjectsMapAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, string searchUrl, CancellationToken token);
        Task<IEnumerable<int>> GetRadiuses();
        /// <summary>
        /// GetAdvantages is the only dictionary lookup here that takes an argument, a BuildingType;
        /// the other dictionary lookups take none.
        /// </summary>
        Task<IDictionary<string, string>> GetAdvantages(BuildingType buildingType);
        Task<IDictionary<string, string>> GetLocations();
        Task<IDictionary<string, string>> GetFinishings();
        Task<IDictionary<string, string>> GetAssignment();
        Task<IDictionary<string, string>> GetMortgageTypes();
        Task<MortgageSelectionMinMaxDto> GetMortgageMinMaxValues();
        Task<IDictionary<string, string>> GetKeysDate();
        Task<IDictionary<string, string>> GetTermsOfDelivery();
        /// <summary>
        /// The three entrance views share the same request, paging and isCommercial flag, so a
        /// caller can switch between floor, layout and list views without rebuilding the request.
        /// </summary>
        Task<BaseResponseDto<EntranceFloorGroupResultDto>> SearchObjectsEntranceFloorAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, bool isCommercial);
        Task<BaseResponseDto<EntranceLayoutGroupResultDto>> SearchObjectsEntranceLayoutAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, bool isCommercial);
        Task<BaseResponseDto<EntranceLayoutSectionDto>> SearchObjectsEntranceListAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, bool isCommercial);
        Task<BaseResponseDto<ComplexInfoResultDto>> GetComplexInfoAsync(ComplexInfoFlatRequestDto requestDto);
        Task<BaseResponseDto<ComplexInfoResultDto>> GetCommercialInfoAsync(int flatId);
        Task<BaseResponseDto<ParkingResultDto>> GetParkingAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, CancellationToken token = default);
        Task<BaseResponseDto<CarPlaceInfoDto>> GetCarPlaceInfoAsync(int carPlaceId);
        Task<BaseResponseDto<Dictionary<string, ParkingFloorImageDto>>> GetBuildingFloorsImage(int buildingId);
        Task<BaseResponseDto<CarPlaceInfoDto>> GetStorafeInfoAsync(int carPlaceId);
        /// <summary>
        /// CheckFavorite, AddFavorite and RemoveFavorite are all keyed by flatId and return the
        /// same FavoriteResultDto, so one handler can process any of them.
        /// </summary>
        Task<BaseResponseDto<FavoriteResultDto>> CheckFavorite(int flatId);
        Task<BaseResponseDto<FavoriteResultDto>> AddFavorite(int flatId);
        Task<BaseResponseDto<FavoriteResultDto>> RemoveFavorite(int flatId);
        /// <summary>
        /// Comparison results carry a nullable bool inside the envelope, so callers must handle a
        /// missing value as well as true and false.
        /// </summary>
        Task<BaseResponseDto<bool?>> ToggleCompare(int flatId);
        Task<BaseResponseDto<bool?>> CheckCompare(int flatId);
        Task<BaseResponseDto<ComplexPresentationResultDto>> GetPresentationSections(int[] flatIds);
        Task<BaseResponseDto<string>> GetPresentationTitle(int flatId);
        Task<BaseResponseDto<ComplexPresentationCreateResultDto>> PresentationGenerate(ComplexPresentationRequestDto data);
        /// <summary>
        /// Success is a plain bool rather than an envelope. Both arguments are strings, so swapping
        /// the local path and the url still compiles.
        /// </summary>
        Task<bool> DownloadPresentation(string localPathToSave, string url);
        Task<BaseResponseDto<bool?>> GetBuildingPresentation(BuildingPresentationRequestDto dto);
        Task<BaseResponseDto<IEnumerable<CommercialPresentationDto>>> CommercialPresentationGenerate(int objectId);
        Task<BaseResponseDto<bool>> CommercialPresentationSend(string email, int objectId);
        Task<string> GetFlatLayoutJPG(int flatId);
        /// <summary>
        /// The caller supplies the code that consumes the downloaded stream, and the bool result
        /// reports the outcome.
        /// </summary>
        Task<bool> GetDocumentFile(string url, Action<System.IO.Stream> streamWriter);
        Task<BaseResponseDto<ComplexReservationResultDto>> Reservation();
        Task<BaseResponseDto<ComplexSendReservationResultDto>> SendReservastion(ComplexSendReservastionRequestDto data);
        Task<ObjectResponseDto> GetObjectAsync(ObjectRequestDto requestDto);
        Task<ObjectResponseDto> GetCommercialObjectAsync(int objectId);
        Task<BaseResponseDto<Dictionary<string, string>>> GetObjectMapImagesAsync(int objectId);
        Task<ConstructionReponseDto> GetObjectConstructionAsync(int objectId, int buildingId);
        Task<FinishingsResponseDto> GetObjectFinishingAsync(int objectId);
        Task<FinishingsResponseDto> GetFinishAdditionalOrderAsync(int flatId);
        /// <summary>
        /// isBuildingId defaults to false, so a call that passes only the id uses the default form.
        /// </summary>
        Task<string> GetCardTermsAsync(int flatId, bool isBuildingId = false);
        Task<List<FinishingResponseListDto>> GetBuildingFinishingAsync(int buildingtId);
        Task<int[]> GetMetroDistances();
        Task<bool> AddFlatToRecentsAsync(int flatId);
        Task<BaseResponseDto<List<DTO.Recents.RecentFlatDto>>> GetRecentViewedFlatsAsync();
        Task<bool> ClearFlatsView();
        /// <summary>
        /// cityId is required, while isCommercial defaults to false and the token to none.
        /// </summary>
        Task<AutocompletionResponseDto> GetAutocompletionAsync(string phrase, int cityId, bool isCommercial = false, CancellationToken cancellationToken = default);
        Task<List<SvgResultDto>> GetSvgs();
        Task<BaseResponseDto<Dictionary<string, string>>> GetSortParams(bool entrance);
        Task<BaseResponseDto<Dictionary<string, string>>> GetSortParamsForApplications();
        Task<BaseResponseDto<TechDescDto>> GetTechnicalDescription(int buildingId);
        Task<BaseResponseDto<WebcamsDto>> GetObjectWebcams(int _objectId);
        /// <summary>
        /// date defaults to null, so the commission can be requested for an object without a date.
        /// </summary>
        Task<BaseResponseDto<CommissionDto>> GetCommissionByObjectAndDate(int objectId, bool isCommercial, string date = null);
        Task<BaseResponseDto<ComplexCommissionResponseDto>> GetCommissionByFlat(ComplexCommissionRequestDto requestDto);
        Task<BaseResponseDto<CommissionKvDto>> GetCommissionKV(int type);
        Task<BaseResponseDto<CommissionKvDto>> GetCommissionKVAndDate(int type, string date = null);
        Task<IDictionary<string, string>> GetApartments();
        /// <summary>
        /// All three mortgage offer calls take the same MortgageOffersRequestDto; the first two
        /// return the same all-offers type and the third returns per-bank offers.
        /// </summary>
        Task<BaseResponseDto<DTO.MortgageSelection.AllOffers.AllMortgageOffersDto>> GetMortgageTerms(MortgageOffersRequestDto mortgageOffersDto);
        Task<BaseResponseDto<DTO.MortgageSelection.AllOffers.AllMortgageOffersDto>> GetAllMortgageOffers(MortgageOffersRequestDto mortgageOffersDto);
        Task<BaseResponseDto<DTO.MortgageSelection.BankOffers.BankMortgageOffersDto>> GetBankMortgageOffers(MortgageOffersRequestDto mortgageOffersDto);
    }
}
