/*
 * Declares the developer calls: lists by phrase, type or object, offers and special-offer banners,
 * bookings, trade information, booking regulations by building, and condition texts returned as
 * strings. Most lookups take a developer id, and some detail calls need both the developer id and
 * the item id.
 */
using DorraVex.Core.Data.DTO;
using DorraVex.Core.Data.DTO.Developers;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DorraVex.Core.Data.Services.Rest.Developers
{
    public interface IDevelopersService
    {
        Task<DevelopersResponseDto> GetDevelopersAsync(string phrase, bool specialOffer = false);


        /// <summary>
        /// This overload and the one above both accept a single string argument once defaults are
        /// filled in. A call like GetDevelopersAsync("x") is therefore ambiguous and does not
        /// compile, so callers pass a second argument or name the parameters.
        /// </summary>
        Task<DevelopersResponseDto> GetDevelopersAsync(string type, string phrase = null);
        Task<DevelopersResponseDto> GetDevelopersByObjectAsync(int cityId, int[] oids);
        Task<OffersResponseDto> GetOffersAsync(int[] developerIds);

        Task<IEnumerable<OfferDto>> GetSpecialOffersBannerAsync();

        Task<OfferResponseDto> GetOfferAsync(int offerId);

        Task<BookingsResponseDto> GetBookingListAsync(int developerId);

        Task<TradeInformationListResponseDto> GetTradeInformationListAsync(int developerId);
        
        /// <summary>
        /// A booking is addressed by both developerId and bookingId, and GetTradeInformationAsync
        /// below follows the same pattern.
        /// </summary>
        Task<BookingResponseDto> GetBookingAsync(int developerId, int bookingId);

        Task<BookingRegulationsDto> GetBookingRegulationsAsync(int buildingId);
        Task<TradeInformationResponseDto> GetTradeInformationAsync(int developerId, int tradeId);
        Task<string> GetBookingConditions(int developerId);
        Task<string> GetConditionsTransactions(int developerId);
    }
}
