/*
 * Asynchronous contract for developers, their offers and special-offer banner, bookings, trade
 * information, and booking and transaction condition texts.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.Developers;

namespace DorraVex.Core.Data.Managers.Developers
{
    public interface IDevelopersManager
    {
        /// <summary>
        /// Overload choice: GetDevelopersAsync("x") and GetDevelopersAsync(null) pick this string
        /// overload. GetDevelopersAsync(), GetDevelopersAsync(true) and GetDevelopersAsync(phrase:
        /// "x") pick the bool overload, because type is required here.
        /// </summary>
        Task<IReadOnlyList<DeveloperEntity>> GetDevelopersAsync(string type, string phrase = null);
        Task<IReadOnlyList<DeveloperEntity>> GetDevelopersAsync(bool specialOffer = false, string phrase = null);
        Task<IReadOnlyList<DeveloperEntity>> GetDevelopersByObjectAsync(int cityId, int[] oids);
        Task<IReadOnlyList<OfferEntity>> GetOffersAsync(int[] developerIds);
        Task<IReadOnlyList<OfferEntity>> GetSpecialOffersBannerAsync();
        Task<OfferEntity> GetOfferAsync(int offerId);
        Task<IReadOnlyList<BookingEntity>> GetBookingListAsync(int developerId);
        Task<IReadOnlyList<TradeInformationEntity>> GetTradeInformationListAsync(int developerId);
        Task<BookingEntity> GetBookingAsync(int developerId, int bookingId);
        Task<BookingRegulationsEntity> GetBookingRegulationsAsync(int buildingId);
        Task<TradeInformationEntity> GetTradeInformationAsync(int developerId, int tradeId);
        Task<string> GetBookingConditions(int developerId);
        Task<string> GetConditionsTransactions(int developerId);
    }
}
