/*
 * Asynchronous contract for the agent cabinet. It covers clients (list, search, archive, add,
 * update, delete), bookings, basket and reservations, compare lists, deal applications with
 * periods, stages and options, commissions, and two text documents. Result types vary by
 * operation: UpdateClientAsync returns a bool, while AddClientAsync, DeleteClientAsync and
 * DeleteReservationAsync return strings. Callers therefore interpret each result according to that
 * method, not by a shared success flag.
 */
using Plugin.Media.Abstractions;
using DorraVex.Core.Data.DTO.Cabinet;
using DorraVex.Core.Data.Entity.Cabinet;
using DorraVex.Core.ViewModels.Comission;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Managers.Cabinet
{
    public interface ICabinetManager
    {
        /// <summary>
        /// When phrase is omitted, it is null.
        /// </summary>
        Task<IReadOnlyList<ClientSimpleDto>> GetClientsListAsync(string phrase = null);
        Task<IReadOnlyList<ClientEntity>> GetClientsAsync();
        Task<ClientEntity> GetClientAsync(int clientId);
        Task<IReadOnlyList<TransactionEntity>> GetTransactionHistoryAsync();
        Task<string> GetTariffCard();
        Task<bool> UpdateClientAsync(ClientUpdateRequestDto dto);
        Task<string> AddClientAsync(ClientAddRequestDto dto);
        Task<IReadOnlyList<BookingEntity>> GetBookingHistoryAsync();
        Task<IReadOnlyList<BookingEntity>> GetAgentBasketAsync();
        Task<string> DeleteClientAsync(int clientId);
        Task<string> DeleteReservationAsync(int bid);
        Task<IReadOnlyList<ClientEntity>> GetArchiveClientAsync();
        Task<List<Entity.CreditManagerEntity>> GetCreditManagerList(CreditManagerListRequestDto requestDto);
        Task<ReservationResultEntity> SendReservationRequest(ReservationEntity entity);
        Task<IReadOnlyList<ReservationResponseEntity>> GetReservationRequests();
        Task<CompareResponseDto> CompareGenerate(int[] fladIds);
        Task<IReadOnlyList<BookingEntity>> GetCompareListAsync();
        Task<IList<DealEntity>> SearchApplications(SearchApplicationsEntity searchRequestDto);
        Task<DealFullEntity> GetApplication(int id);
        Task<ManagerDto> GetManager(int id);
        Task<IList<PeriodEntity>> GetApplicationsPeriod();
        Task<IDictionary<string, IDictionary<string, string>>> GetStages();
        Task<IEnumerable<string>> GetOptions(bool isDeposit);
        /// <summary>
        /// The defaults phrase = null and developerId = -1 apply only to calls made through this
        /// interface type. C# binds default arguments from the declared type at the call site, so a
        /// call on an implementing class uses that class's own defaults.
        /// </summary>
        Task<CommissionItemsViewModelWithDate> GetCommissionList(string phrase = null, int developerId = -1);
        Task<string> GetSingleFormPn();
        Task<string> GetBanksTerms();
    }
}
