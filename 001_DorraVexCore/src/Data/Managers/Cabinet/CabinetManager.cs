/*
 * Wraps a cabinet REST service behind ICabinetManager. Each method awaits one service call and
 * then either maps the response DTO into domain entities through CabinetMapper or
 * MortgageRequestMapper, or returns the value as it is. The injected service is the only state the
 * class keeps, so the methods do not depend on each other and can be called in any order. Most
 * list methods turn a null response or a null inner collection into a new empty list, so callers
 * can iterate without checking for null. Single-item lookups return null instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.Entity;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Data.Services.Rest.Cabinet;
using DorraVex.Core.Resources;
using DorraVex.Core.ViewModels.Comission;

namespace DorraVex.Core.Data.Managers.Cabinet
{
    public sealed class CabinetManager : ICabinetManager
    {
        /// <summary>
        /// Every public method sends its work through this one dependency.
        /// </summary>
        private readonly ICabinetService _cabinetService;

        public CabinetManager(ICabinetService cabinetService)
        {
            _cabinetService = cabinetService;
        }

        public async Task<IReadOnlyList<ClientEntity>> GetClientsAsync()
        {
            var responseDto = await _cabinetService.GetClientsAsync();
            // Both a null response and a null Clients collection give an empty list. Otherwise
            // each DTO is mapped to one ClientEntity, and the order is kept.
            return responseDto?.Clients == null
                ? new List<ClientEntity>()
                : responseDto.Clients.Select(entity => CabinetMapper.Map(entity)).ToList();
        }

        public async Task<IReadOnlyList<ClientSimpleDto>> GetClientsListAsync(string phrase = null)
        {
            var responseDto = await _cabinetService.GetClientsListAsync(phrase);

            // ToList copies the service result into a new list. A null result becomes an empty
            // list.
            return responseDto == null
                ? new List<ClientSimpleDto>()
                : responseDto.ToList();
        }

        public async Task<ClientEntity> GetClientAsync(int clientId)
        {
            var responseDto = await _cabinetService.GetClientAsync(clientId);
            // Unlike the list methods, a missing response or client gives null, so callers must
            // check the result before using it.
            return responseDto?.Client == null
                ? null
                : CabinetMapper.Map(responseDto.Client);
        }

        public async Task<IReadOnlyList<TransactionEntity>> GetTransactionHistoryAsync()
        {
            var responseDto = await _cabinetService.GetTransactionHistoryAsync();
            return responseDto?.Transactions == null
                ? new List<TransactionEntity>()
                : responseDto.Transactions.Select(entity => CabinetMapper.Map(entity)).ToList();
        }

        public async Task<string> GetTariffCard()
        {
            var tariffCardUrl = await _cabinetService.GetTariffCardAsync();
            // A null URL becomes string.Empty. Any non-null value, including an empty one, is
            // returned unchanged.
            if (tariffCardUrl != null)
            {
                return tariffCardUrl;
            }
            return string.Empty;
        }

        public async Task<bool> UpdateClientAsync(ClientUpdateRequestDto dto)
        {
            var responseDto = await _cabinetService.UpdateClientAsync(dto);
            // A null response and a null Client value are both read as false, so the caller sees
            // the update as unsuccessful.
            return responseDto?.Client ?? false;
        }

        public async Task<IReadOnlyList<BookingEntity>> GetBookingHistoryAsync()
        {
            var responseDto = await _cabinetService.GetBookingHistoryAsync();
            return responseDto?.Bookings == null
                ? new List<BookingEntity>()
                : responseDto.Bookings.Select(entity => CabinetMapper.Map(entity)).ToList();
        }

        public async Task<IReadOnlyList<BookingEntity>> GetAgentBasketAsync()
        {
            var responseDto = await _cabinetService.GetAgentBasketAsync();
            // A null response gives an empty list. Otherwise the Flats collection is mapped to
            // BookingEntity items with CabinetMapper.
            return responseDto == null
                ? new List<BookingEntity>()
                : responseDto.Flats?.Select(entity => CabinetMapper.Map(entity)).ToList();
        }

        public async Task<string> DeleteClientAsync(int clientId)
        {
            var responseDto = await _cabinetService.DeleteClientAsync(clientId);
            // If the response, the Client or the Message is null, the null passes straight to the
            // caller.
            return responseDto?.Client?.Message;
        }

        public async Task<string> AddClientAsync(ClientAddRequestDto dto)
        {
            var responseDto = await _cabinetService.AddClientAsync(dto);
            return responseDto.Client?.Message;
        }

        public async Task<string> DeleteReservationAsync(int bid)
        {
            var responseDto = await _cabinetService.DeleteReservationAsync(bid);
            return responseDto.Reservation;
        }

        public async Task<IReadOnlyList<ClientEntity>> GetArchiveClientAsync()
        {
            var responseDto = await _cabinetService.GetArchiveClientAsync();
            return responseDto?.Clients == null
                ? new List<ClientEntity>()
                : responseDto.Clients.Select(entity => CabinetMapper.Map(entity)).ToList();
        }

        public async Task<List<CreditManagerEntity>> GetCreditManagerList(CreditManagerListRequestDto requestDto)
        {
            var responseDto = await _cabinetService.GetCreditManagerList(requestDto);
            return responseDto.Select(dto => MortgageRequestMapper.Map(dto)).ToList();
        }

        public async Task<ReservationResultEntity> SendReservationRequest(ReservationEntity entity)
        {
            // The entity is mapped to a request DTO before sending. The service returns a tuple of
            // the parsed response and the raw response content.
            var (baseResponseDto, responseContent) = await _cabinetService
                .SendReservationRequest(MortgageRequestMapper.Map(entity));
            // IsSuccess is false when the parsed DTO or its Status is null. The raw content is
            // always stored in ErrorMessage, even on success.
            return new ReservationResultEntity
            {
                IsSuccess = baseResponseDto?.Status ?? false,
                SuccessMessage = baseResponseDto?.Message,
                ErrorMessage = responseContent
            };
        }

        public async Task<IReadOnlyList<ReservationResponseEntity>> GetReservationRequests()
        {
            var responseDto = await _cabinetService.GetReservationRequests();
            // A null response and an empty response both return a new empty list before any
            // mapping is done.
            if (responseDto == null || !responseDto.Any())
            {
                return new List<ReservationResponseEntity>();
            }

            return responseDto.Select(arg => MortgageRequestMapper.Map(arg))
                .ToList();
        }

        public async Task<CompareResponseDto> CompareGenerate(int[] flatIds)
        {
            return await _cabinetService.CompareGenerate(flatIds);
        }

        public async Task<IReadOnlyList<BookingEntity>> GetCompareListAsync()
        {
            var responseDto = await _cabinetService.GetAgentCompareListAsync();
            return responseDto == null
                ? new List<BookingEntity>()
                : responseDto.Flats?.Select(entity => CabinetMapper.Map(entity)).ToList();
        }

        public async Task<IList<DealEntity>> SearchApplications(SearchApplicationsEntity searchRequest)
        {
            var response = await _cabinetService.SearchApplications(CabinetMapper.Map(searchRequest));
            // The result holds groups of deals. SelectMany drops the group keys and joins the
            // values into one flat list, so groups of 2 and 3 deals give 5 DealEntity items, with
            // each group's items kept in order.
            return response == null
                ? new List<DealEntity>()
                : response.Result.SelectMany(item => item.Value.Select(entity => CabinetMapper.Map(entity)))
                    .ToList();
        }

        public async Task<DealFullEntity> GetApplication(int id)
        {
            var response = await _cabinetService.GetApplication(id);

            return response?.Result == null
                ? null
                : response is null ? null : CabinetMapper.Map(response.Result);
        }

        public async Task<ManagerDto> GetManager(int id)
        {
            var response = await _cabinetService.GetManager(id);

            return response?.Result;
        }

        public async Task<IList<PeriodEntity>> GetApplicationsPeriod()
        {
            var response = await _cabinetService.GetApplicationsPeriod();

            // Each key/value pair of the result becomes one PeriodEntity built from that key and
            // value.
            return response == null
                ? new List<PeriodEntity>()
                : response.Result.Select(item => new PeriodEntity(item.Key, item.Value)).ToList();
        }

        public async Task<IDictionary<string, IDictionary<string, string>>> GetStages()
        {
            // Each call sends its own options request. Nothing is cached between GetStages and
            // GetOptions.
            var response = await _cabinetService.GetOptions();

            // Of the options response, only the Stage part is returned, as a nested string
            // dictionary.
            return response == null
                ? new Dictionary<string, IDictionary<string, string>>()
                : response?.Result.Stage;
        }

        public async Task<IEnumerable<string>> GetOptions(bool isDeposit)
        {
            var response = await _cabinetService.GetOptions();

            // This uses the same options response as GetStages. The flag picks the Deposit list
            // when true and the PayType list when false, and copies it into a new list.
            return response == null
                ? new List<string>()
                : isDeposit ? response?.Result.Deposit.ToList() : response?.Result.PayType.ToList();
        }

        /// <summary>
        /// The defaults, a null phrase and a developerId of -1, are passed to the service
        /// unchanged.
        /// </summary>
        public async Task<CommissionItemsViewModelWithDate> GetCommissionList(string phrase = null, int developerId = -1)
        {
            var response = await _cabinetService.GetCommissionList(phrase, developerId);
            // The Entries are mapped to view models and paired with the response's Date. A missing
            // response or result gives an empty list with an empty date string.
            if(response?.Result != null)
                return new CommissionItemsViewModelWithDate(CabinetMapper.Map(response.Result.Entries), response.Result.Date);

            return new CommissionItemsViewModelWithDate(new List<CommissionListItemViewModel>(), "");
        }

        public async Task<string> GetSingleFormPn()
        {
            // The service's string is passed through with no checking or mapping.
            return await _cabinetService.GetSingleFormPn();
        }

        public async Task<string> GetBanksTerms()
        {
            // Passed through unchanged, like GetSingleFormPn.
            return await _cabinetService.GetBanksTerms();
        }
    }
}
