/*
 * Wraps the server's search, directory, object-card, favourite, comparison, presentation, booking,
 * commission and mortgage calls in typed async methods, each of which builds a request body and
 * hands it to an inherited GetData, GetDirectory, ExecuteAsync or download helper. Every search
 * method goes through the private Search, which writes the answer group and the page onto the
 * caller's filter object and posts it to the plain or commercial search resource that
 * SearchResource picks. Directory lookups post a Type string and a commercial flag to one shared
 * resource and unwrap its result. Many methods return either the envelope or its Result, and
 * null-conditional access turns a missing response or data into null. File downloads build a POST
 * request aimed at a full address and stream its body to a writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using RestSharp;
using DorraVex.Core.Common;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.DTO.MortgageSelection;
using DorraVex.Core.Data.DTO.MortgageSelection.AllOffers;
using DorraVex.Core.Data.DTO.MortgageSelection.BankOffers;
using DorraVex.Core.Data.DTO.Recents;
using DorraVex.Core.Data.DTO.SearchObjects;
using DorraVex.Core.Data.DTO.SearchResult;
using DorraVex.Core.Data.DTO.SearchResult.Booking;
using DorraVex.Core.Data.DTO.SearchResult.Commission;
using DorraVex.Core.Data.DTO.SearchResult.Favorite;
using DorraVex.Core.Data.DTO.SearchResult.Presentation;
using DorraVex.Core.Data.Enums;
using DorraVex.Core.Data.Services.Rest.Abstract;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.Data.Managers.SearchObjects
{
    /// <summary>
    /// Client for the search, object card, favourite, comparison, presentation, booking,
    /// commission and mortgage-offer calls. Every search goes to "search" (or "searchCommercial")
    /// with the filter, the page and a "group" naming the shape of the answer; dictionaries come
    /// from "getDirectory" by their "type". Server errors are thrown, as in the other services.
    /// </summary>
    public class SearchObjectsService : BaseRestService, ISearchObjectsService
    {
        public SearchObjectsService() : base(30000)
        {
        }

        /// <summary>
        /// BuildingType.Commercial sends the search to the commercial resource, and New or any
        /// other value sends it to the plain one; the buildingType default is New. The token
        /// default is CancellationToken.None, so a caller that omits it cannot cancel the search.
        /// </summary>
        public Task<BaseResponseDto<ListResultDto>> SearchObjectsListAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, CancellationToken token = default, BuildingType buildingType = BuildingType.New)
        {
            return Search<ListResultDto>(searchRequestDto, SearchResource(buildingType), "blocks", offset, limit, token);
        }

        /// <summary>
        /// Sends the same filter as the list search but asks for group "objects"; here the building
        /// type is required and comes before the page.
        /// </summary>
        public Task<BaseResponseDto<ListSimpleResultDto>> SearchObjectsListSimpleAsync(SearchObjectsRequestDto searchRequestDto, BuildingType buildingType, int offset, int limit, CancellationToken token)
        {
            return Search<ListSimpleResultDto>(searchRequestDto, SearchResource(buildingType), "objects", offset, limit, token);
        }

        /// <summary>
        /// The page is left empty: the server counts every match.
        /// </summary>
        public Task<BaseResponseDto<CountObjectsDto>> SearchObjectsCountAsync(SearchObjectsRequestDto searchRequestDto, CancellationToken token)
        {
            // This always uses the plain resource, whatever the filter holds; offset 0 and limit 0
            // overwrite any page the filter kept from an earlier search.
            return Search<CountObjectsDto>(searchRequestDto, RestConstants.SearchResource, "count", 0, 0, token);
        }

        public Task<BaseResponseDto<CountObjectsDto>> SearchCommercialObjectsCountAsync(SearchObjectsRequestDto searchRequestDto, CancellationToken token)
        {
            // Works like the plain count but uses the commercial resource, with the same zeroed
            // page written onto the filter.
            return Search<CountObjectsDto>(searchRequestDto, RestConstants.SearchCommercial, "count", 0, 0, token);
        }

        public Task<BaseResponseDto<FlatsResultDto>> SearchFlatListAsync(SearchObjectsRequestDto searchRequestDto, BuildingType buildingType, int offset, int limit, CancellationToken token)
        {
            // Group "flats" goes to the resource that buildingType picks; for example,
            // BuildingType.Commercial sends it to SearchCommercial and BuildingType.New sends it
            // to SearchResource.
            return Search<FlatsResultDto>(searchRequestDto, SearchResource(buildingType), "flats", offset, limit, token);
        }

        public Task<BaseResponseDto<GarageResultDto>> GetGarageAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, CancellationToken token)
        {
            // Garage searches use only the plain resource; there is no building-type switch,
            // unlike the flat and list searches.
            return Search<GarageResultDto>(searchRequestDto, RestConstants.SearchResource, "garage", offset, limit, token);
        }

        public Task<BaseResponseDto<ListResultCommercialDto>> SearchObjectsCommercialListAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit)
        {
            // Passes default as the token, so once this commercial list search starts the caller
            // cannot cancel it.
            return Search<ListResultCommercialDto>(searchRequestDto, RestConstants.SearchCommercial, "blocks", offset, limit, default);
        }

        /// <summary>
        /// searchUrl is the resource name, e.g. "search" or "searchCommercial".
        /// </summary>
        public Task<BaseResponseDto<MapObjectsResultDto>> SearchObjectsMapAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, string searchUrl, CancellationToken token)
        {
            // searchUrl is the resource as given and does not pass through SearchResource, so the
            // caller decides which search backs the map.
            return Search<MapObjectsResultDto>(searchRequestDto, searchUrl, "map", offset, limit, token);
        }

        public async Task<IEnumerable<int>> GetRadiuses()
        {
            // The "radius" directory deserializes its result as an int array; when the response or
            // its data is missing, the caller gets null and not an empty sequence.
            var response = await GetDirectory<int[]>("radius");
            return response?.Data?.Result;
        }

        public async Task<IDictionary<string, string>> GetAdvantages(BuildingType buildingType)
        {
            // Only BuildingType.Commercial sets the commercial flag. Every other directory call
            // below leaves it at its default of false.
            var response = await GetDirectory<Dictionary<string, string>>("advantages", buildingType == BuildingType.Commercial);
            return response?.Data?.Result;
        }

        public async Task<IDictionary<string, string>> GetLocations()
        {
            var response = await GetDirectory<Dictionary<string, string>>("locations");
            return response?.Data?.Result;
        }

        public async Task<IDictionary<string, string>> GetFinishings()
        {
            var response = await GetDirectory<Dictionary<string, string>>("finishings");
            return response?.Data?.Result;
        }

        public async Task<IDictionary<string, string>> GetAssignment()
        {
            var response = await GetDirectory<Dictionary<string, string>>("assignment");
            return response?.Data?.Result;
        }

        public async Task<IDictionary<string, string>> GetMortgageTypes()
        {
            var response = await GetDirectory<Dictionary<string, string>>("mortgage_types");
            // Uses the same directory resource as the dictionary lookups; only the type string and
            // the generic shape of Result differ.
            return response?.Data?.Result;
        }

        public async Task<MortgageSelectionMinMaxDto> GetMortgageMinMaxValues()
        {
            var response = await GetDirectory<MortgageSelectionMinMaxDto>("mortgage_min_max");
            // The "mortgage_min_max" directory is read into a DTO and not into a string
            // dictionary, which shows that the shape of Result changes with the type.
            return response?.Data?.Result;
        }

        public async Task<IDictionary<string, string>> GetKeysDate()
        {
            var response = await GetDirectory<Dictionary<string, string>>("date_keys");
            return response?.Data?.Result;
        }

        public async Task<IDictionary<string, string>> GetTermsOfDelivery()
        {
            var response = await GetDirectory<Dictionary<string, string>>("building_done");
            return response?.Data?.Result;
        }

        public Task<BaseResponseDto<EntranceFloorGroupResultDto>> SearchObjectsEntranceFloorAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, bool isCommercial)
        {
            // The bool overload of SearchResource picks the resource. Like the other entrance
            // searches, this one passes no cancellation token.
            return Search<EntranceFloorGroupResultDto>(searchRequestDto, SearchResource(isCommercial), "floors", offset, limit, default);
        }

        public Task<BaseResponseDto<EntranceLayoutGroupResultDto>> SearchObjectsEntranceLayoutAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, bool isCommercial)
        {
            // Group "layouts" goes to the same resource choice as the floor grouping.
            return Search<EntranceLayoutGroupResultDto>(searchRequestDto, SearchResource(isCommercial), "layouts", offset, limit, default);
        }

        public Task<BaseResponseDto<EntranceLayoutSectionDto>> SearchObjectsEntranceListAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, bool isCommercial)
        {
            // Group "entrances" uses the same resource choice and the same lack of a cancellation
            // token as the two grouped searches above.
            return Search<EntranceLayoutSectionDto>(searchRequestDto, SearchResource(isCommercial), "entrances", offset, limit, default);
        }

        public async Task<BaseResponseDto<ComplexInfoResultDto>> GetComplexInfoAsync(ComplexInfoFlatRequestDto requestDto)
        {
            // The caller's request DTO goes whole as the body, and the whole envelope comes back
            // so the caller can read its error fields as well as the result.
            var response = await GetData<BaseResponseDto<ComplexInfoResultDto>>(requestDto, RestConstants.GetFlatResource);
            return response?.Data;
        }

        public async Task<BaseResponseDto<ComplexInfoResultDto>> GetCommercialInfoAsync(int flatId)
        {
            // The body is an anonymous object that carries only the flat id.
            var response = await GetData<BaseResponseDto<ComplexInfoResultDto>>(new { FlatId = flatId }, RestConstants.GetCommercialFlatSimpleResource);
            return response?.Data;
        }

        public Task<BaseResponseDto<ParkingResultDto>> GetParkingAsync(SearchObjectsRequestDto searchRequestDto, int offset, int limit, CancellationToken token = default)
        {
            // Parking searches use only the plain resource, like garages; the token is optional.
            return Search<ParkingResultDto>(searchRequestDto, RestConstants.SearchResource, "parking", offset, limit, token);
        }

        public async Task<BaseResponseDto<CarPlaceInfoDto>> GetCarPlaceInfoAsync(int carPlaceId)
        {
            var response = await GetData<BaseResponseDto<CarPlaceInfoDto>>(new { CarPlaceId = carPlaceId }, RestConstants.GetCarSimpleResource);
            return response?.Data;
        }

        /// <summary>
        /// Keys are the floor images' ids.
        /// </summary>
        public async Task<BaseResponseDto<Dictionary<string, ParkingFloorImageDto>>> GetBuildingFloorsImage(int buildingId)
        {
            // The dictionary comes back inside the envelope and is not unwrapped.
            var response = await GetData<BaseResponseDto<Dictionary<string, ParkingFloorImageDto>>>(new { BuildingId = buildingId }, RestConstants.GetBuildingFloorsImage);
            return response?.Data;
        }

        public async Task<BaseResponseDto<CarPlaceInfoDto>> GetStorafeInfoAsync(int carPlaceId)
        {
            // The value of carPlaceId goes under the StorageId key, and the answer is read into
            // the same CarPlaceInfoDto shape used for car places.
            var response = await GetData<BaseResponseDto<CarPlaceInfoDto>>(new { StorageId = carPlaceId }, RestConstants.GetStorage);
            return response?.Data;
        }

        public async Task<BaseResponseDto<FavoriteResultDto>> CheckFavorite(int flatId)
        {
            // Reads the favourite state only. Adding and removing use their own resources with the
            // same body, unlike comparison, which has one toggle.
            var response = await GetData<BaseResponseDto<FavoriteResultDto>>(new { FlatId = flatId }, RestConstants.CheckFavorite);
            return response?.Data;
        }

        public async Task<BaseResponseDto<FavoriteResultDto>> AddFavorite(int flatId)
        {
            // Sends only the flat id; the envelope with its FavoriteResultDto is returned
            // unchanged.
            var response = await GetData<BaseResponseDto<FavoriteResultDto>>(new { FlatId = flatId }, RestConstants.AddFavorite);
            return response?.Data;
        }

        public async Task<BaseResponseDto<FavoriteResultDto>> RemoveFavorite(int flatId)
        {
            // Mirrors AddFavorite against the removal resource.
            var response = await GetData<BaseResponseDto<FavoriteResultDto>>(new { FlatId = flatId }, RestConstants.RemoveFavorite);
            return response?.Data;
        }

        /// <summary>
        /// The result is the new state: true when the flat is now compared.
        /// </summary>
        public async Task<BaseResponseDto<bool?>> ToggleCompare(int flatId)
        {
            // A single resource both adds and removes the flat. The nullable bool lets a missing
            // value stay null instead of reading as false.
            var response = await GetData<BaseResponseDto<bool?>>(new { FlatId = flatId }, RestConstants.ToggleCompare);
            return response?.Data;
        }

        public async Task<BaseResponseDto<bool?>> CheckCompare(int flatId)
        {
            // Reads the comparison state without changing it; it has the same nullable result as
            // ToggleCompare.
            var response = await GetData<BaseResponseDto<bool?>>(new { FlatId = flatId }, RestConstants.CheckCompare);
            return response?.Data;
        }

        public async Task<BaseResponseDto<ComplexPresentationResultDto>> GetPresentationSections(int[] flatIds)
        {
            // The whole array goes under FlatIds, so the sections for several flats come back in
            // one call.
            var response = await GetData<BaseResponseDto<ComplexPresentationResultDto>>(new { FlatIds = flatIds }, RestConstants.GetPresentationSections);
            return response?.Data;
        }

        public async Task<BaseResponseDto<string>> GetPresentationTitle(int flatId)
        {
            var response = await GetData<BaseResponseDto<string>>(new { FlatId = flatId }, RestConstants.GetPresentationTitle);
            return response?.Data;
        }

        public async Task<BaseResponseDto<ComplexPresentationCreateResultDto>> PresentationGenerate(ComplexPresentationRequestDto data)
        {
            // The generation request DTO is posted as it stands, and the envelope is returned
            // without unwrapping.
            var response = await GetData<BaseResponseDto<ComplexPresentationCreateResultDto>>(data, RestConstants.PresentationGenerate);
            return response?.Data;
        }

        /// <summary>
        /// The file is written as it arrives; a failed download may leave a partial file behind.
        /// </summary>
        public async Task<bool> DownloadPresentation(string localPathToSave, string url)
        {
            // DownloadData runs this writer with the response body stream. The using block closes
            // the file after CopyTo, including when CopyTo throws.
            var request = FileRequest(url, stream =>
            {
                // FileMode.Create truncates any existing file at localPathToSave, so a repeated
                // download replaces the earlier file.
                using (var file = new FileStream(localPathToSave, FileMode.Create, FileAccess.Write))
                {
                    stream.CopyTo(file);
                }
            });

            var response = await DownloadData(request, true, true);
            // Success comes only from the response's IsSuccessful flag; the method does not check
            // whether the file exists or what it holds.
            return response.IsSuccessful;
        }

        /// <summary>
        /// The server sends the presentation to the e-mail address given in the request.
        /// </summary>
        public async Task<BaseResponseDto<bool?>> GetBuildingPresentation(BuildingPresentationRequestDto dto)
        {
            // The request DTO goes whole; the nullable bool result stays inside the envelope.
            var response = await GetData<BaseResponseDto<bool?>>(dto, RestConstants.GetBuildingPresentation);
            return response?.Data;
        }

        public async Task<BaseResponseDto<IEnumerable<CommercialPresentationDto>>> CommercialPresentationGenerate(int objectId)
        {
            // With only the object id in the body, the answer is a list of presentation DTOs.
            var response = await GetData<BaseResponseDto<IEnumerable<CommercialPresentationDto>>>(new { ObjectId = objectId }, RestConstants.CommercialPresentationGenerate);
            return response?.Data;
        }

        /// <summary>
        /// Same resource as CommercialPresentationGenerate; with an e-mail the server sends the
        /// presentation there instead of giving its links.
        /// </summary>
        public async Task<BaseResponseDto<bool>> CommercialPresentationSend(string email, int objectId)
        {
            // Adds Email to the same body shape, and the result is read as a non-nullable bool.
            var response = await GetData<BaseResponseDto<bool>>(new { ObjectId = objectId, Email = email }, RestConstants.CommercialPresentationGenerate);
            return response?.Data;
        }

        /// <summary>
        /// The server gives a one-off link and token for the layout; the image is then downloaded
        /// into the cache and its local path returned. Empty when there is no layout or the
        /// download failed.
        /// </summary>
        public async Task<string> GetFlatLayoutJPG(int flatId)
        {
            // This is the first of two requests: it asks for the layout's address and token, keyed
            // by the flat id.
            var urlResponse = await GetData<BaseResponseDto<UrlTokenDto>>(new { FlatId = flatId }, RestConstants.GetFlatLayoutJPG);
            var urlToken = urlResponse?.Data?.Result;
            // A missing response, data or result all lead here and give string.Empty instead of
            // null.
            if (urlToken.IsNull())
            {
                return string.Empty;
            }

            // A fresh request is built here; its Resource is the full address from the first
            // answer and not a resource constant.
            var request = RestRequestBuilder.Create().Apply();
            request.Resource = urlToken.Url;
            request.Method = Method.POST;
            // The token from the first answer goes along with the download, whose Data holds the
            // local path on success.
            var fileResponse = await DownloadDataWithToken(request, urlToken.Token);
            // Callers should test the result for empty and not for null, because every failure
            // path returns string.Empty.
            return fileResponse.IsSuccessful ? fileResponse.Data : string.Empty;
        }

        public async Task<bool> GetDocumentFile(string url, Action<Stream> streamWriter)
        {
            // Builds the same POST request as DownloadPresentation, but the caller's writer
            // decides where the bytes go; only success is reported back.
            var response = await DownloadData(FileRequest(url, streamWriter), true, true);
            return response.IsSuccessful;
        }

        public async Task<BaseResponseDto<ComplexReservationResultDto>> Reservation()
        {
            // The body is null, so the resource alone identifies the call.
            var response = await GetData<BaseResponseDto<ComplexReservationResultDto>>(null, RestConstants.Reservation);
            return response?.Data;
        }

        /// <summary>
        /// Server errors are not thrown here: the envelope comes back with its error, whose text
        /// the caller shows.
        /// </summary>
        public async Task<BaseResponseDto<ComplexSendReservationResultDto>> SendReservastion(ComplexSendReservastionRequestDto data)
        {
            // Built directly so it can go through ExecuteAsync with false as its second argument.
            // AddJsonBody serializes the reservation DTO as the JSON body of a POST.
            var request = RestRequestBuilder.Create()
                .SetRequestData(RestConstants.SendReservation, Method.POST)
                .AddJsonBody(data)
                .Apply();

            var response = await ExecuteAsync<BaseResponseDto<ComplexSendReservationResultDto>>(request, false);
            return response?.Data;
        }

        public async Task<ObjectResponseDto> GetObjectAsync(ObjectRequestDto requestDto)
        {
            // Only Result is returned, so any error details in the envelope are dropped. A missing
            // response or data gives null.
            var response = await GetData<BaseResponseDto<ObjectResponseDto>>(requestDto, RestConstants.GetObject);
            return response?.Data?.Result;
        }

        public async Task<ObjectResponseDto> GetCommercialObjectAsync(int objectId)
        {
            var response = await GetData<BaseResponseDto<ObjectResponseDto>>(new ObjectRequestDto { ObjectId = objectId }, RestConstants.GetCommercialObject);
            // A typed ObjectRequestDto is sent with only ObjectId set; its other properties keep
            // their defaults.
            return response?.Data?.Result;
        }

        /// <summary>
        /// Map images of the object's buildings, keyed by building id.
        /// </summary>
        public async Task<BaseResponseDto<Dictionary<string, string>>> GetObjectMapImagesAsync(int objectId)
        {
            // The dictionary stays inside the envelope, so the caller can check errors before
            // reading the images.
            var response = await GetData<BaseResponseDto<Dictionary<string, string>>>(new { ObjectId = objectId }, RestConstants.GetBuildingsMapImagesByObject);
            return response?.Data;
        }

        /// <summary>
        /// A building id of 0 asks for every building of the object.
        /// </summary>
        public async Task<ConstructionReponseDto> GetObjectConstructionAsync(int objectId, int buildingId)
        {
            // Both ids always go in the body, including a building id of 0.
            var response = await GetData<BaseResponseDto<ConstructionReponseDto>>(new { ObjectId = objectId, BuildingId = buildingId }, RestConstants.GetObjectConstruction);
            return response?.Data?.Result;
        }

        /// <summary>
        /// Null when the object has no finishings.
        /// </summary>
        public async Task<FinishingsResponseDto> GetObjectFinishingAsync(int objectId)
        {
            // The object id is the only field sent; a missing response or data also gives null.
            var response = await GetData<BaseResponseDto<FinishingsResponseDto>>(new { ObjectId = objectId }, RestConstants.GetObjectFinish);
            return response?.Data?.Result;
        }

        public async Task<FinishingsResponseDto> GetFinishAdditionalOrderAsync(int flatId)
        {
            // The same FinishingsResponseDto shape is read here, keyed by the flat id instead of
            // the object id.
            var response = await GetData<BaseResponseDto<FinishingsResponseDto>>(new { FlatId = flatId }, RestConstants.GetFinishAdditionalOrder);
            return response?.Data?.Result;
        }

        /// <summary>
        /// The result is the address of the page with the booking and dealing terms.
        /// </summary>
        public async Task<string> GetCardTermsAsync(int flatId, bool isBuildingId = false)
        {
            // The cast to object gives the conditional operator a common type for its two
            // different anonymous types; for example, flatId 12 with isBuildingId true sends {
            // BuildingId = 12 }.
            object body = isBuildingId ? (object)new { BuildingId = flatId } : new { FlatId = flatId };
            var response = await GetData<BaseResponseDto<string>>(body, RestConstants.GetCardTerms);
            return response?.Data?.Result;
        }

        /// <summary>
        /// Null when the building has no finishings.
        /// </summary>
        public async Task<List<FinishingResponseListDto>> GetBuildingFinishingAsync(int buildingtId)
        {
            // The building id is sent under BuildingId, and the list is returned unwrapped from
            // the envelope.
            var response = await GetData<BaseResponseDto<List<FinishingResponseListDto>>>(new { BuildingId = buildingtId }, RestConstants.GetBuildingFinish);
            return response?.Data?.Result;
        }

        /// <summary>
        /// Walking minutes offered by the metro distance filter.
        /// </summary>
        public async Task<int[]> GetMetroDistances()
        {
            // The body is null; the resource alone selects the list.
            var response = await GetData<BaseResponseDto<int[]>>(null, RestConstants.GetMetroDistances);
            return response?.Data?.Result;
        }

        public async Task<bool> AddFlatToRecentsAsync(int flatId)
        {
            var response = await GetData<BaseResponseDto<bool>>(new { FlatId = flatId }, RestConstants.AddFlatToRecents);
            // The ?? false makes a missing response or data read the same as the server answering
            // false.
            return response?.Data?.Result ?? false;
        }

        public async Task<BaseResponseDto<List<RecentFlatDto>>> GetRecentViewedFlatsAsync()
        {
            var response = await GetData<BaseResponseDto<List<RecentFlatDto>>>(null, RestConstants.GetViewedFlats);
            // The envelope is returned whole, so an error and an empty list can be told apart.
            return response?.Data;
        }

        public async Task<bool> ClearFlatsView()
        {
            var response = await GetData<BaseResponseDto<bool>>(null, RestConstants.ClearFlatsView);
            // Same rule as AddFlatToRecentsAsync: a missing response or data reads as false.
            return response?.Data?.Result ?? false;
        }

        public async Task<AutocompletionResponseDto> GetAutocompletionAsync(string phrase, int cityId, bool isCommercial = false, CancellationToken cancellationToken = default)
        {
            // Apart from Search, this is the only call that passes a caller's cancellation token
            // on to GetData.
            var body = new
            {
                Phrase = phrase,
                CityId = cityId,
                IsCommercial = isCommercial
            };
            var response = await GetData<BaseResponseDto<AutocompletionResponseDto>>(body, RestConstants.GetAutocompletion, cancellationToken);
            return response?.Data?.Result;
        }

        /// <summary>
        /// The overlays come as one XML document (root "objects") in the result.
        /// </summary>
        public async Task<List<SvgResultDto>> GetSvgs()
        {
            // The "svg" directory's result is read as a plain string that holds the XML.
            var response = await GetDirectory<string>("svg");
            var xml = response?.Data?.Result;
            // A null or empty result gives a new empty list, so callers never get null from this
            // method.
            if (string.IsNullOrEmpty(xml))
            {
                return new List<SvgResultDto>();
            }

            using (var reader = new StringReader(xml))
            {
                // A new serializer is created on each call. Malformed XML makes Deserialize throw
                // InvalidOperationException, which is not caught and reaches the caller.
                var svgs = (SvgResulstDto)new XmlSerializer(typeof(SvgResulstDto)).Deserialize(reader);
                // A document that leaves Objects null also gives an empty list.
                return svgs.Objects ?? new List<SvgResultDto>();
            }
        }

        /// <summary>
        /// Keys are the sort fields as sent back in "sort", values their display text; entrance
        /// picks the options for the flats of one complex.
        /// </summary>
        public async Task<BaseResponseDto<Dictionary<string, string>>> GetSortParams(bool entrance)
        {
            // The flag goes under the Entrance key; the envelope is returned so its errors stay
            // visible.
            var response = await GetData<BaseResponseDto<Dictionary<string, string>>>(new { Entrance = entrance }, RestConstants.GetSortParams);
            return response?.Data;
        }

        public async Task<BaseResponseDto<Dictionary<string, string>>> GetSortParamsForApplications()
        {
            // The body is null; the dictionary uses the same key-to-text shape as GetSortParams.
            var response = await GetData<BaseResponseDto<Dictionary<string, string>>>(null, RestConstants.GetSortApplicaions);
            return response?.Data;
        }

        public async Task<BaseResponseDto<TechDescDto>> GetTechnicalDescription(int buildingId)
        {
            // Sends only the building id and returns the envelope.
            var response = await GetData<BaseResponseDto<TechDescDto>>(new { BuildingId = buildingId }, RestConstants.GetTechDescription);
            return response?.Data;
        }

        public async Task<BaseResponseDto<WebcamsDto>> GetObjectWebcams(int _objectId)
        {
            // The parameter's value goes under the ObjectId key.
            var response = await GetData<BaseResponseDto<WebcamsDto>>(new { ObjectId = _objectId }, RestConstants.GetObjectWebcams);
            return response?.Data;
        }

        /// <summary>
        /// The date goes as yyyy-MM-dd; without it the server takes today.
        /// </summary>
        public async Task<BaseResponseDto<CommissionDto>> GetCommissionByObjectAndDate(int objectId, bool isCommercial, string date = null)
        {
            // Date is always a member of the body, including when it is null.
            var body = new
            {
                ObjectId = objectId,
                IsCommercial = isCommercial,
                Date = date
            };
            var response = await GetData<BaseResponseDto<CommissionDto>>(body, RestConstants.GetCommissionObject);
            return response?.Data;
        }

        public async Task<BaseResponseDto<ComplexCommissionResponseDto>> GetCommissionByFlat(ComplexCommissionRequestDto requestDto)
        {
            // The caller's request DTO goes whole as the body.
            var response = await GetData<BaseResponseDto<ComplexCommissionResponseDto>>(requestDto, RestConstants.GetCommissionFlat);
            return response?.Data;
        }

        public Task<BaseResponseDto<CommissionKvDto>> GetCommissionKV(int type)
        {
            // Passes only the type, so date stays null and the request carries no date.
            return GetCommissionKVAndDate(type);
        }

        /// <summary>
        /// The type is the flat status the commission applies to; without a date the server takes
        /// today.
        /// </summary>
        public async Task<BaseResponseDto<CommissionKvDto>> GetCommissionKVAndDate(int type, string date = null)
        {
            // Type and Date always travel together; a null Date stays in the body.
            var response = await GetData<BaseResponseDto<CommissionKvDto>>(new { Type = type, Date = date }, RestConstants.GetCommissionKV);
            return response?.Data;
        }

        public async Task<IDictionary<string, string>> GetApartments()
        {
            // Another dictionary lookup on the shared directory resource, this time with type
            // "apartments".
            var response = await GetDirectory<Dictionary<string, string>>("apartments");
            return response?.Data?.Result;
        }

        public async Task<BaseResponseDto<AllMortgageOffersDto>> GetMortgageTerms(MortgageOffersRequestDto mortgageOffersDto)
        {
            // All three mortgage calls send the same MortgageOffersRequestDto type, each to its
            // own resource.
            var response = await GetData<BaseResponseDto<AllMortgageOffersDto>>(mortgageOffersDto, RestConstants.GetMortgageTerms);
            return response?.Data;
        }

        public async Task<BaseResponseDto<AllMortgageOffersDto>> GetAllMortgageOffers(MortgageOffersRequestDto mortgageOffersDto)
        {
            // Reads the same AllMortgageOffersDto shape as GetMortgageTerms, but from a different
            // resource.
            var response = await GetData<BaseResponseDto<AllMortgageOffersDto>>(mortgageOffersDto, RestConstants.MortgageBanksPrograms);
            return response?.Data;
        }

        public async Task<BaseResponseDto<BankMortgageOffersDto>> GetBankMortgageOffers(MortgageOffersRequestDto mortgageOffersDto)
        {
            // The only mortgage call whose answer is read as BankMortgageOffersDto.
            var response = await GetData<BaseResponseDto<BankMortgageOffersDto>>(mortgageOffersDto, RestConstants.MortgageBankPrograms);
            return response?.Data;
        }

        #region -- Private methods --

        /// <summary>
        /// Reduces the enum to the bool overload, so only BuildingType.Commercial counts as
        /// commercial.
        /// </summary>
        private static string SearchResource(BuildingType buildingType) => SearchResource(buildingType == BuildingType.Commercial);

        /// <summary>
        /// true gives SearchCommercial and false gives SearchResource; no other resource can come
        /// out of this.
        /// </summary>
        private static string SearchResource(bool isCommercial) => isCommercial ? RestConstants.SearchCommercial : RestConstants.SearchResource;

        /// <summary>
        /// Sets the page and the answer's group on the caller's filter and sends it.
        /// </summary>
        private async Task<BaseResponseDto<T>> Search<T>(SearchObjectsRequestDto searchRequestDto, string resource, string group, int offset, int limit, CancellationToken token)
        {
            // These three assignments change the caller's object, and it keeps the last group and
            // page after the call. Searches that run at the same time need separate request
            // objects, or each overwrites the other's group and page before sending.
            searchRequestDto.Group = group;
            searchRequestDto.PageOffset = offset;
            searchRequestDto.PageLimit = limit;

            // The token goes on to GetData, so cancelling it reaches the request.
            var response = await GetData<BaseResponseDto<T>>(searchRequestDto, resource, token);
            return response?.Data;
        }

        private Task<ResponseDto<BaseResponseDto<T>>> GetDirectory<T>(string type, bool isCommercial = false)
        {
            // Every directory lookup shares this resource, and the Type string selects the list. T
            // is the shape of Result, for example int[] for "radius" and string for "svg".
            return GetData<BaseResponseDto<T>>(new { Type = type, IsCommercial = isCommercial }, RestConstants.GetDirectory);
        }

        /// <summary>
        /// A file is fetched from its full address; the writer gets the body as it arrives.
        /// </summary>
        private static IRestRequest FileRequest(string url, Action<Stream> streamWriter)
        {
            // The request carries only the stream writer and no body data.
            var request = RestRequestBuilder.Create()
                .AddStreamWriter(streamWriter)
                .Apply();
            request.Resource = url;
            // File downloads use POST, as the layout image download does.
            request.Method = Method.POST;
            return request;
        }

        #endregion
    }
}
