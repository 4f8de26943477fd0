/*
 * Wraps the developer-related server actions: developer lists and searches, offers, bookings,
 * booking regulations, trade information and condition texts. Each method packs its arguments into
 * a small request object, posts it under a fixed action name and returns the deserialized result.
 * Two request styles are mixed. Methods that build a RestRequestBuilder request and call
 * ExecuteAsync return response.Data directly. Methods that call GetData unwrap Result from a
 * BaseResponseDto envelope through null-conditional access, so a missing envelope yields null. The
 * class declares no fields of its own.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using RestSharp;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Developers;
using DorraVex.Core.Data.Services.Rest.Abstract;

namespace DorraVex.Core.Data.Services.Rest.Developers
{
    public class DevelopersService : BaseRestService, IDevelopersService
    {
        /// <summary>
        /// Sends Type together with the optional Phrase to "getDeveloperList", the same action that
        /// the next overload calls with SpecialOffer in place of Type.
        /// </summary>
        public async Task<DevelopersResponseDto> GetDevelopersAsync(string type, string phrase = null)
        {
            var dto = new
            {
                Phrase = phrase,
                Type = type
            };
            
            var request = RestRequestBuilder.Create()
                .SetRequestData("getDeveloperList", Method.POST)
                .AddJsonBody(dto)
                .Apply();

            var response = await ExecuteAsync<DevelopersResponseDto>(request);

            return response.Data;
        }

        /// <summary>
        /// Posts the phrase with a SpecialOffer flag to "getDeveloperList". The flag defaults to
        /// false when it is omitted.
        /// </summary>
        public async Task<DevelopersResponseDto> GetDevelopersAsync(string phrase, bool specialOffer = false)
        {
            var dto = new
            {
                SpecialOffer = specialOffer,
                Phrase = phrase
            };

            var request = RestRequestBuilder.Create()
                .SetRequestData("getDeveloperList", Method.POST)
                .AddJsonBody(dto)
                .Apply();

            var response = await ExecuteAsync<DevelopersResponseDto>(request);

            return response.Data;
        }

        public async Task<DevelopersResponseDto> GetDevelopersByObjectAsync(int cityId, int[] oids)
        {
            // Unlike the other requests here, this body is a named DTO, carrying the object id
            // array in its Oid member alongside the city id.
            var dto = new DevelopersByObjectRequestDto
            {
                CityId = cityId,
                Oid = oids
            };

            var request = RestRequestBuilder.Create()
                .SetRequestData("getDeveloperListByObject", Method.POST)
                .AddJsonBody(dto)
                .Apply();

            var response = await ExecuteAsync<DevelopersResponseDto>(request);

            return response.Data;
        }

        public async Task<OffersResponseDto> GetOffersAsync(int[] developerIds)
        {
            // The whole id array goes in a single DeveloperId member, so one call fetches offers
            // for several developers; for example, ids {3, 7} produce a single request.
            var dto = new { DeveloperId = developerIds };
            var request = RestRequestBuilder.Create()
                .SetRequestData("getOfferList", Method.POST)
                .AddJsonBody(dto)
                .Apply();
            var response = await ExecuteAsync<OffersResponseDto>(request);
            return response.Data;
        }

        public async Task<IEnumerable<OfferDto>> GetSpecialOffersBannerAsync()
        {
            // An empty anonymous object is still attached as the JSON body, so the request carries
            // an empty object rather than no body.
            var dto = new { };
            var request = RestRequestBuilder.Create()
                .SetRequestData("getSpecialOffersBanner", Method.POST)
                .AddJsonBody(dto)
                .Apply();
            var response = await ExecuteAsync<BaseResponseDto<IEnumerable<OfferDto>>>(request);
            // Only the envelope's Result is returned, and it is read without a null check on Data.
            return response.Data.Result;
        }

        public async Task<OfferResponseDto> GetOfferAsync(int offerId)
        {
            var dto = new { OfferId = offerId };
            var request = RestRequestBuilder.Create()
                .SetRequestData("getOffer", Method.POST)
                .AddJsonBody(dto)
                .Apply();
            var response = await ExecuteAsync<OfferResponseDto>(request);
            return response.Data;
        }

        public async Task<BookingsResponseDto> GetBookingListAsync(int developerId)
        {
            var dto = new { DeveloperId = developerId };
            var response = await GetData<BaseResponseDto<BookingsResponseDto>>(dto, "getBookingList");
            return response?.Data?.Result;
        }

        public async Task<BookingResponseDto> GetBookingAsync(int developerId, int bookingId)
        {
            var dto = new { DeveloperId = developerId, BookingId = bookingId };
            var response = await GetData<BaseResponseDto<BookingResponseDto>>(dto, "getBooking");
            return response?.Data?.Result;
        }

        public async Task<BookingRegulationsDto> GetBookingRegulationsAsync(int buildingId)
        {
            var dto = new { BuildingId = buildingId };
            // Regulations are requested by building id, not by developer id as in the neighbouring
            // booking methods.
            var response = await GetData<BaseResponseDto<BookingRegulationsDto>>(dto, "getBookingRegulations");
            return response?.Data?.Result;
        }

        public async Task<TradeInformationListResponseDto> GetTradeInformationListAsync(int developerId)
        {
            var dto = new { DeveloperId = developerId };
            var response = await GetData<BaseResponseDto<TradeInformationListResponseDto>>(dto, "getTradeInformationList");
            return response?.Data?.Result;
        }

        public async Task<TradeInformationResponseDto> GetTradeInformationAsync(int developerId, int tradeId)
        {
            var dto = new { DeveloperId = developerId, TradeId = tradeId };
            var response = await GetData<BaseResponseDto<TradeInformationResponseDto>>(dto, "getTradeInformation");
            return response?.Data?.Result;
        }

        public async Task<string> GetBookingConditions(int developerId)
        {
            // The parameter named developerId is sent under the BuildingId key, as in
            // GetConditionsTransactions below, and the condition text comes back as a plain string
            // Result.
            var dto = new { BuildingId = developerId };
            var response = await GetData<BaseResponseDto<string>>(dto, "getBookingConditions");
            return response?.Data?.Result;
        }

        public async Task<string> GetConditionsTransactions(int developerId)
        {
            var dto = new { BuildingId = developerId };
            var response = await GetData<BaseResponseDto<string>>(dto, "getConditionsTransactions");
            return response?.Data?.Result;
        }

        public DevelopersService() : base(30000)
        {
        }
    }
}
