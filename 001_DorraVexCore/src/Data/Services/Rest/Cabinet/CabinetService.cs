/*
 * Wraps a set of named cabinet endpoints (clients, bookings, basket, comparison, reservations,
 * applications, commissions and document blanks) as async methods over the inherited request
 * helpers. Most methods pass a request object and an endpoint name to GetData and unwrap the
 * nested Result, so a missing response or missing Data gives null instead of an exception. The
 * rest build an IRestRequest through RestRequestBuilder, run it with ExecuteAsync and return the
 * whole BaseResponseDto wrapper, or one of its parts. The two document methods chain calls: the
 * first response supplies a URL and token, and a second request uses them to download the document
 * text.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RestSharp;
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.DTO.SearchResult.Commission;
using DorraVex.Core.Data.Services.Rest.Abstract;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.Data.Services.Rest.Cabinet
{
    /// <summary>
    /// Every endpoint method here is independent and keeps no state between calls, so callers may
    /// invoke them in any order.
    /// </summary>
    public class CabinetService : BaseRestService, ICabinetService
    {
        /// <summary>
        /// The caller's DTO is passed to GetData unchanged as the request object. The
        /// null-conditional chain returns null when the response, its Data or its Result is
        /// missing.
        /// </summary>
        public async Task<ClientAddDelResponseDto> AddClientAsync(ClientAddRequestDto dto)
        {
            ResponseDto<BaseResponseDto<ClientAddDelResponseDto>> response =
                await GetData<BaseResponseDto<ClientAddDelResponseDto>>(dto, "addClient");
            return response?.Data?.Result;
        }

        public async Task<BookingApplicationResponseDto> BookingApplicationAsync(BookingRequestDto dto)
        {
            ResponseDto<BaseResponseDto<BookingApplicationResponseDto>> response =
                await GetData<BaseResponseDto<BookingApplicationResponseDto>>(dto, "bookingApplication");
            return response?.Data?.Result;
        }

        /// <summary>
        /// Only the id goes out, wrapped in an anonymous object whose single property takes its
        /// name from the parameter, so the body field is clientId.
        /// </summary>
        public async Task<ClientAddDelResponseDto> DeleteClientAsync(int clientId)
        {
            var request = new
            {
                clientId
            };

            ResponseDto<BaseResponseDto<ClientAddDelResponseDto>> response =
                await GetData<BaseResponseDto<ClientAddDelResponseDto>>(request, "deleteClient");

            return response?.Data?.Result;
        }

        /// <summary>
        /// As in DeleteClientAsync, the projection initializer names the body field bid after the
        /// parameter.
        /// </summary>
        public async Task<DeleteReservationResponseDto> DeleteReservationAsync(int bid)
        {
            var request = new
            {
                bid
            };

            ResponseDto<BaseResponseDto<DeleteReservationResponseDto>> response =
              await GetData<BaseResponseDto<DeleteReservationResponseDto>>(request, "deleteReservation");
            return response?.Data?.Result;
        }

        /// <summary>
        /// Always returns a new BookingDto, even when the call yields nothing; in that case Flats
        /// is null, so callers must check Flats rather than the returned object.
        /// </summary>
        public async Task<BookingDto> GetAgentBasketAsync()
        {
            ResponseDto<BaseResponseDto<List<BookingDto.Flat>>> response =
                await GetData<BaseResponseDto<List<BookingDto.Flat>>>(request: null, "getAgentBasket");
            return new BookingDto() { Flats = response?.Data?.Result };
        }
        /// <summary>
        /// Same wrapping as GetAgentBasketAsync, but against the getCompared endpoint.
        /// </summary>
        public async Task<BookingDto> GetAgentCompareListAsync()
        {
            ResponseDto<BaseResponseDto<List<BookingDto.Flat>>> response =
                await GetData<BaseResponseDto<List<BookingDto.Flat>>>(request: null, "getCompared");
            return new BookingDto() { Flats = response?.Data?.Result };
        }
        public async Task<ClientsResponseDto> GetArchiveClientAsync()
        {
            ResponseDto<BaseResponseDto<ClientsResponseDto>> response =
                await GetData<BaseResponseDto<ClientsResponseDto>>(request: null, "getArchiveClient");
            return response?.Data?.Result;
        }

        public async Task<BookingHistoryResponseDto> GetBookingHistoryAsync()
        {
            ResponseDto<BaseResponseDto<BookingHistoryResponseDto>> response =
                await GetData<BaseResponseDto<BookingHistoryResponseDto>>(request: null, "getBookingHistory");
            return response?.Data?.Result;
        }

        public async Task<ClientResponseDto> GetClientAsync(int clientId)
        {
            var body = new
            {
                clientId
            };
            ResponseDto<BaseResponseDto<ClientResponseDto>> response =
                await GetData<BaseResponseDto<ClientResponseDto>>(body, "getClient");
            return response?.Data?.Result;
        }

        public async Task<ClientsResponseDto> GetClientsAsync()
        {
            ResponseDto<BaseResponseDto<ClientsResponseDto>> response =
                await GetData<BaseResponseDto<ClientsResponseDto>>(request: null, "getClientList");
            return response?.Data?.Result;
        }

        /// <summary>
        /// searchPhrase defaults to null and is still put into the body under the name
        /// searchPhrase. This method calls ExecuteAsync directly and reads response.Data.Result
        /// with no null-conditional operators, unlike the GetData-based methods above.
        /// </summary>
        public async Task<IEnumerable<ClientSimpleDto>> GetClientsListAsync(string searchPhrase = null)
        {
            var body = new
            {
                searchPhrase
            };
            IRestRequest request = RestRequestBuilder.Create()
                                                     .SetRequestData("getClientsList", Method.POST)
                                                     .AddBody(body)
                                                     .Apply();
            ResponseDto<BaseResponseDto<ClientSimpleDto[]>> response =
                await ExecuteAsync<BaseResponseDto<ClientSimpleDto[]>>(request);
            return response.Data.Result;
        }

        public async Task<TransactionsResponseDto> GetTransactionHistoryAsync()
        {
            ResponseDto<BaseResponseDto<TransactionsResponseDto>> response =
                await GetData<BaseResponseDto<TransactionsResponseDto>>(request: null, "getTransactionHistory");
            return response?.Data?.Result;
        }
        /// <summary>
        /// The tariff card comes back as a plain string Result; null when the response or its Data
        /// is missing.
        /// </summary>
        public async Task<string> GetTariffCardAsync()
        {
            ResponseDto<BaseResponseDto<string>> response =
                await GetData<BaseResponseDto<string>>(request: null, "getTariffCard");

            return response?.Data?.Result;
        }
        public async Task<ClientUpdateResponseDto> UpdateClientAsync(ClientUpdateRequestDto dto)
        {
            ResponseDto<BaseResponseDto<ClientUpdateResponseDto>> response =
                await GetData<BaseResponseDto<ClientUpdateResponseDto>>(dto, "updateClient");
            return response?.Data?.Result;
        }

        /// <summary>
        /// The endpoint name getMikBooking is used as it stands; the result is the list of
        /// CreditManagerDto, or null as with the other GetData calls.
        /// </summary>
        public async Task<List<CreditManagerDto>> GetCreditManagerList(CreditManagerListRequestDto requestDto)
        {
            ResponseDto<BaseResponseDto<List<CreditManagerDto>>> result =
                await GetData<BaseResponseDto<List<CreditManagerDto>>>(requestDto, "getMikBooking");
            return result?.Data?.Result;
        }
        /// <summary>
        /// Returns the result and the error text together. If Data or Error is missing, the second
        /// item becomes string.Empty, so callers can test the message with an empty check instead
        /// of a null check.
        /// </summary>
        public async Task<(BaseResponseDto, string)> SendReservationRequest(ReservationRequestDto dto)
        {
            ResponseDto<BaseResponseDto<BaseResponseDto>> response =
                await GetData<BaseResponseDto<BaseResponseDto>>(dto, "sendReservationRequest");
            return (response?.Data?.Result, response?.Data?.Error?.ErrorMessage ?? string.Empty);
        }
        public async Task<IReadOnlyList<ReservationResponseDto>> GetReservationRequests()
        {
            ResponseDto<BaseResponseDto<IReadOnlyList<ReservationResponseDto>>> response =
                await GetData<BaseResponseDto<IReadOnlyList<ReservationResponseDto>>>(request: null, "getReservationRequests");
            return response?.Data?.Result;
        }

        /// <summary>
        /// The id array is sent under the flatIds field of the body and the result is read from the
        /// pdfCompared endpoint.
        /// </summary>
        public async Task<CompareResponseDto> CompareGenerate(int[] flatIds)
        {
            var body = new
            {
                flatIds = flatIds
            };
            ResponseDto<BaseResponseDto<CompareResponseDto>> response = await GetData<BaseResponseDto<CompareResponseDto>>(body, "pdfCompared");

            return response?.Data?.Result;
        }
        /// <summary>
        /// The search DTO goes through AddJsonBody, and the full wrapper is returned, so the caller
        /// can inspect more than Result: a dictionary from string keys to deal lists.
        /// </summary>
        public async Task<BaseResponseDto<IDictionary<string, IList<DealDto>>>> SearchApplications(SearchApplicationsDto searchRequestDto)
        {
            IRestRequest request = RestRequestBuilder.Create()
                                                     .SetRequestData("searchApplications", Method.POST)
                                                     .AddJsonBody(searchRequestDto)
                                                     .Apply();
            ResponseDto<BaseResponseDto<IDictionary<string, IList<DealDto>>>> response =
                                           await ExecuteAsync<BaseResponseDto<IDictionary<string, IList<DealDto>>>>(request);
            return response.Data;
        }
        /// <summary>
        /// No body is added; the endpoint name and POST method are the whole request.
        /// </summary>
        public async Task<BaseResponseDto<IDictionary<string, string>>> GetApplicationsPeriod()
        {
            IRestRequest request = RestRequestBuilder.Create()
                                                     .SetRequestData("getApplicationsPeriod", Method.POST)
                                                     .Apply();
            ResponseDto<BaseResponseDto<IDictionary<string, string>>> response =
                                           await ExecuteAsync<BaseResponseDto<IDictionary<string, string>>>(request);
            return response.Data;
        }
        public async Task<BaseResponseDto<OptionsDto>> GetOptions()
        {
            IRestRequest request = RestRequestBuilder.Create()
                                                     .SetRequestData("getOptionsList", Method.POST)
                                                     .Apply();
            ResponseDto<BaseResponseDto<OptionsDto>> response =
                                           await ExecuteAsync<BaseResponseDto<OptionsDto>>(request);
            return response.Data;
        }
        /// <summary>
        /// The body field is named applicationId after the parameter, and the full wrapper holding
        /// a DealFullDto is returned.
        /// </summary>
        public async Task<BaseResponseDto<DealFullDto>> GetApplication(int applicationId)
        {
            var body = new
            {
                applicationId
            };
            IRestRequest request = RestRequestBuilder.Create()
                                                     .SetRequestData("getApplication", Method.POST)
                                                     .AddBody(body)
                                                     .Apply();
            ResponseDto<BaseResponseDto<DealFullDto>> response =
                                           await ExecuteAsync<BaseResponseDto<DealFullDto>>(request);
            return response.Data;
        }
        /// <summary>
        /// The body field is named id after the parameter.
        /// </summary>
        public async Task<BaseResponseDto<ManagerDto>> GetManager(int id)
        {
            var body = new
            {
                id
            };
            IRestRequest request = RestRequestBuilder.Create()
                                                     .SetRequestData("getManager", Method.POST)
                                                     .AddBody(body)
                                                     .Apply();
            ResponseDto<BaseResponseDto<ManagerDto>> response =
                                           await ExecuteAsync<BaseResponseDto<ManagerDto>>(request);
            return response.Data;
        }
        /// <summary>
        /// null for phrase and -1 for developerId mean the filter is absent, and only the present
        /// filters are put in the body. Examples: ("abc", 5) sends {developerId, phrase}; ("abc",
        /// -1) sends {phrase}; (null, 5) sends {developerId}; (null, -1) sends the request built
        /// first, with no body. Every branch keeps the same endpoint and the X-TEST header.
        /// </summary>
        public async Task<BaseResponseDto<CommissionListItemDtoWithDate>> GetCommissionList(string phrase, int developerId)
        {
            // Built first as the no-filter request; each branch below replaces it with a new one
            // that carries a body.
            IRestRequest request = RestRequestBuilder.Create()
                                                     .SetRequestData("getCommissionNew", Method.POST)
                                                     .AddHeader("X-TEST", "TRUE")
                                                     .Apply();
            if (phrase != null && developerId != -1)
            {
                var body = new
                {
                    developerId,
                    phrase
                };
                request = RestRequestBuilder.Create()
                               .SetRequestData("getCommissionNew", Method.POST)
                               .AddHeader("X-TEST", "TRUE")
                               .AddBody(body)
                               .Apply();
            }
            else if (phrase != null)
            {
                var body = new
                {
                    phrase
                };
                request = RestRequestBuilder.Create()
                               .SetRequestData("getCommissionNew", Method.POST)
                               .AddHeader("X-TEST", "TRUE")
                               .AddBody(body)
                               .Apply();
            }
            else if (developerId != -1)
            {
                var body = new
                {
                    developerId
                };
                request = RestRequestBuilder.Create()
                               .SetRequestData("getCommissionNew", Method.POST)
                               .AddHeader("X-TEST", "TRUE")
                               .AddBody(body)
                               .Apply();
            }
            ResponseDto<BaseResponseDto<CommissionListItemDtoWithDate>> response =
                await ExecuteAsync<BaseResponseDto<CommissionListItemDtoWithDate>>(request);
            return response.Data;
        }
        /// <summary>
        /// Passes 30000 to the base service constructor.
        /// </summary>
        public CabinetService() : base(30000)
        {
        }
        /// <summary>
        /// Works in two steps: getMortgageBlank returns a UrlTokenDto, and the document is then
        /// fetched from that URL with its token. Returns string.Empty when there is no Result or
        /// the download fails, so callers never get null from either branch.
        /// </summary>
        public async Task<string> GetSingleFormPn()
        {
            IRestRequest urlResquest = RestRequestBuilder.Create()
                                                         .SetRequestData("getMortgageBlank", Method.POST)
                                                         .Apply();
            ResponseDto<BaseResponseDto<UrlTokenDto>> urlResponse =
                                                await ExecuteAsync<BaseResponseDto<UrlTokenDto>>(urlResquest);
            // This reads urlResponse.Data.Result without null-conditional operators, so Data must
            // be present for the check to run.
            if (urlResponse.Data.Result.IsNotNull())
            {
                // The second request comes from an empty builder: SetRequestData is not used.
                // Resource and Method are set on the built request, after Apply, from the returned
                // URL.
                urlResquest = RestRequestBuilder.Create().Apply();
                urlResquest.Resource = urlResponse.Data.Result.Url;
                urlResquest.Method = Method.POST;
                // The token from the first response goes to DownloadDataWithToken separately, not
                // into the request object.
                ResponseDto<string> docResponse = await DownloadDataWithToken(urlResquest, urlResponse.Data.Result.Token);
                if (docResponse.IsSuccessful)
                {
                    return docResponse.Data;
                }
                return string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Follows the same two-step flow as GetSingleFormPn, but starts from the getBankTermsBlank
        /// endpoint; a missing Result or a failed download gives string.Empty.
        /// </summary>
        public async Task<string> GetBanksTerms()
        {
            IRestRequest urlRequest = RestRequestBuilder.Create()
                                                        .SetRequestData("getBankTermsBlank", Method.POST)
                                                        .Apply();
            ResponseDto<BaseResponseDto<UrlTokenDto>> urlResponse =
                                               await ExecuteAsync<BaseResponseDto<UrlTokenDto>>(urlRequest);
            if (urlResponse.Data.Result.IsNotNull())
            {
                urlRequest = RestRequestBuilder.Create().Apply();
                urlRequest.Resource = urlResponse.Data.Result.Url;
                urlRequest.Method = Method.POST;
                ResponseDto<string> docResponse = await DownloadDataWithToken(urlRequest, urlResponse.Data.Result.Token);
                if (docResponse.IsSuccessful)
                {
                    return docResponse.Data;
                }
                return string.Empty;
            }
            return string.Empty;
        }
    }
}
