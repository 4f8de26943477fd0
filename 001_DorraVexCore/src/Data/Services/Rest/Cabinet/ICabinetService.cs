/*
 * Declares the agent cabinet calls: clients and their archive, add, update and delete, booking
 * history and basket, reservations, comparison, deal applications with their options and periods,
 * managers, commissions, and several text documents returned as plain strings. Return types mix
 * bare DTOs, BaseResponseDto envelopes and a tuple, so callers handle results differently per
 * call.
 */
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Cabinet;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Services.Rest.Cabinet
{
    public interface ICabinetService
    {
        Task<ClientsResponseDto> GetClientsAsync();
        /// <summary>
        /// phrase defaults to null, so the client list can be requested without a search phrase.
        /// </summary>
        Task<IEnumerable<ClientSimpleDto>> GetClientsListAsync(string phrase = null);
        Task<TransactionsResponseDto> GetTransactionHistoryAsync();
        Task<string> GetTariffCardAsync();
        Task<ClientResponseDto> GetClientAsync(int clientId);
        Task<ClientUpdateResponseDto> UpdateClientAsync(ClientUpdateRequestDto dto);
        Task<BookingHistoryResponseDto> GetBookingHistoryAsync();
        Task<BookingDto> GetAgentBasketAsync();
        Task<ClientAddDelResponseDto> AddClientAsync(ClientAddRequestDto dto);
        Task<ClientAddDelResponseDto> DeleteClientAsync(int clientId);
        Task<ClientsResponseDto> GetArchiveClientAsync();
        Task<DeleteReservationResponseDto> DeleteReservationAsync(int bid);
        Task<BookingApplicationResponseDto> BookingApplicationAsync(BookingRequestDto dto);
        Task<List<CreditManagerDto>> GetCreditManagerList(CreditManagerListRequestDto dto);
        /// <summary>
        /// Returns a tuple of DTO.Cabinet.BaseResponseDto, a type distinct from the
        /// Data.DTO.BaseResponseDto used elsewhere here, and a separate string.
        /// </summary>
        Task<(DTO.Cabinet.BaseResponseDto, string)> SendReservationRequest(ReservationRequestDto dto);
        Task<IReadOnlyList<ReservationResponseDto>> GetReservationRequests();
        Task<CompareResponseDto> CompareGenerate(int[] flatIds);
        Task<BookingDto> GetAgentCompareListAsync();
        /// <summary>
        /// Applications come back as a dictionary from a string key to a list of deals, inside the
        /// envelope.
        /// </summary>
        Task<BaseResponseDto<IDictionary<string, IList<DealDto>>>> SearchApplications(SearchApplicationsDto searchRequestDto);
        Task<BaseResponseDto<IDictionary<string, string>>> GetApplicationsPeriod();
        Task<BaseResponseDto<OptionsDto>> GetOptions();
        Task<BaseResponseDto<DealFullDto>> GetApplication(int id);
        Task<BaseResponseDto<ManagerDto>> GetManager(int id);
        Task<BaseResponseDto<Data.DTO.SearchResult.Commission.CommissionListItemDtoWithDate>> GetCommissionList(string phrase, int developerId);
        Task<string> GetSingleFormPn();
        Task<string> GetBanksTerms();
    }
}
