using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorraVex.Core.Data.Entity.Developers;
using DorraVex.Core.Data.Mappers;
using DorraVex.Core.Data.Services.Rest.Developers;
using DorraVex.Core.Extensions;

namespace DorraVex.Core.Data.Managers.Developers
{
    /// <summary>
    /// Thin layer over IDevelopersService that turns service replies into entities; list methods
    /// answer an empty list when the reply carries no list, while single-item lookups differ in
    /// what they answer on a missing item.
    /// </summary>
    public class DevelopersManager : IDevelopersManager
    {
        private readonly IDevelopersService developersService;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:DorraVex.Core.Data.Managers.Developers.DevelopersManager"/> class.
        /// </summary>
        /// <param name="developersService">Developers service.</param>
        public DevelopersManager(IDevelopersService developersService)
        {
            this.developersService = developersService;
        }

        /// <summary>
        /// Gets developers list.
        /// </summary>
        /// <returns>The developers list.</returns>
        /// <param name="type">Type.</param>
        /// <param name="phrase">Phrase.</param>
        public async Task<IReadOnlyList<DeveloperEntity>> GetDevelopersAsync(string type, string phrase = null)
        {
            // Only the inner list is checked for null here, so a null response or null Result from
            // the service throws instead of yielding an empty list.
            var response = await developersService.GetDevelopersAsync(type, phrase);

            // A missing list and an empty list both come back as an empty list, so callers cannot
            // tell "no reply data" from "no developers".
            return response.Result.Developers == null
                ? new List<DeveloperEntity>()
                : response.Result.Developers.Select(entity => DeveloperMapper.Map(entity)).ToList();
        }

        /// <summary>
        /// Gets the developers list.
        /// </summary>
        /// <returns>The developers list.</returns>
        /// <param name="specialOffer">Special offer.</param>
        /// <param name="phrase">Phrase.</param>
        public async Task<IReadOnlyList<DeveloperEntity>> GetDevelopersAsync(bool specialOffer = false, string phrase = null)
        {
            // The arguments are passed as (phrase, specialOffer), the reverse of the overload
            // above, so this binds to a different service method; swapping them changes which one
            // is called.
            var response = await developersService.GetDevelopersAsync(phrase, specialOffer);

            return response.Result.Developers == null
                ? new List<DeveloperEntity>()
                : response.Result.Developers.Select(entity => DeveloperMapper.Map(entity)).ToList();
        }

        /// <summary>
        /// Gets developers by object.
        /// </summary>
        /// <returns>The developers by object.</returns>
        /// <param name="cityId">City identifier.</param>
        /// <param name="oids">Oids.</param>
        public async Task<IReadOnlyList<DeveloperEntity>> GetDevelopersByObjectAsync(int cityId,
                                                                                     int[] oids)
        {
            var response = await developersService.GetDevelopersByObjectAsync(cityId, oids);

            return response.Result.Developers == null
                ? new List<DeveloperEntity>()
                : response.Result.Developers.Select(entity => DeveloperMapper.Map(entity)).ToList();
        }

        /// <summary>
        /// Gets the offers async.
        /// </summary>
        /// <returns>The offers async.</returns>
        /// <param name="developerIds">Developer identifiers.</param>
        public async Task<IReadOnlyList<OfferEntity>> GetOffersAsync(int[] developerIds)
        {
            // As with the developer lists, the response and its Result are dereferenced without a
            // null check.
            var response = await developersService.GetOffersAsync(developerIds);

            return response.Result.Offers == null
                ? new List<OfferEntity>()
                : response.Result.Offers.Select(entity => OfferMapper.Map(entity)).ToList();
        }

        /// <summary>
        /// Gets the special offers banner async.
        /// </summary>
        /// <returns>The special offers banner async.</returns>
        public async Task<IReadOnlyList<OfferEntity>> GetSpecialOffersBannerAsync()
        {
            var response = await developersService.GetSpecialOffersBannerAsync();
            // Unlike the other calls, this service method returns the offer sequence itself, so
            // the null check is on the response rather than on a Result property.
            return response == null
                ? new List<OfferEntity>()
                : response.Select(entity => OfferMapper.Map(entity)).ToList();
        }


        /// <summary>
        /// Gets the offer async.
        /// </summary>
        /// <returns>The offer async.</returns>
        /// <param name="offerId">Offer identifier.</param>
        public async Task<OfferEntity> GetOfferAsync(int offerId)
        {
            // A missing offer yields a default OfferEntity rather than null, so callers always
            // receive an object and must check its fields to detect absence.
            var response = await developersService.GetOfferAsync(offerId);
            return response.Result.Offer == null
                ? new OfferEntity()
                : OfferMapper.Map(response.Result.Offer);
        }

        /// <summary>
        /// Gets the booking list async.
        /// </summary>
        /// <returns>The booking list async.</returns>
        /// <param name="developerId">Developer identifier.</param>
        public async Task<IReadOnlyList<BookingEntity>> GetBookingListAsync(int developerId)
        {
            // This reply is read without a Result wrapper, and a null response is tolerated here,
            // unlike the developer and offer calls.
            var response = await developersService.GetBookingListAsync(developerId);

            // The second null-conditional is redundant, since this branch runs only when Bookings
            // is non-null.
            return response?.Bookings == null
                ? new List<BookingEntity>()
                : response?.Bookings.Select(entity => InformationMapper.Map(entity)).ToList();
        }

        /// <summary>
        /// Gets the trade information list async.
        /// </summary>
        /// <returns>The trade information list async.</returns>
        /// <param name="developerId">Developer identifier.</param>
        public async Task<IReadOnlyList<TradeInformationEntity>> GetTradeInformationListAsync(int developerId)
        {
            
            // Trade lists follow the same rules as bookings: a null response or null list gives an
            // empty list.
            var response = await developersService.GetTradeInformationListAsync(developerId);

            return response?.Trade == null
                ? new List<TradeInformationEntity>()
                : response?.Trade.Select(entity => InformationMapper.Map(entity)).ToList();
        }

        /// <summary>
        /// Gets the booking async.
        /// </summary>
        /// <returns>The booking async.</returns>
        /// <param name="developerId">Developer identifier.</param>
        /// <param name="bookingId">Booking identifier.</param>
        public async Task<BookingEntity> GetBookingAsync(int developerId, int bookingId)
        {
            var response = await developersService.GetBookingAsync(developerId, bookingId);

            // Single-booking lookups answer null when absent, not a default entity as
            // GetOfferAsync does, so callers must null-check.
            return response?.Booking == null ? null : InformationMapper.Map(response.Booking);
        }

        /// <summary>
        /// Gets the booking regulations async.
        /// </summary>
        /// <returns>The booking regulations async.</returns>
        /// <param name="buildingId">Building identifier.</param>
        public async Task<BookingRegulationsEntity> GetBookingRegulationsAsync(int buildingId)
        {
            var response = await developersService.GetBookingRegulationsAsync(buildingId);

            // The regulations reply is mapped whole, with no inner property to check; only a null
            // response gives null.
            return response == null ? null : BookingRegulationsMapper.Map(response);
        }

        /// <summary>
        /// Gets the trade information async.
        /// </summary>
        /// <returns>The trade information async.</returns>
        /// <param name="developerId">Developer identifier.</param>
        /// <param name="tradeId">Trade identifier.</param>
        public async Task<TradeInformationEntity> GetTradeInformationAsync(int developerId, int tradeId)
        {
            var response = await developersService.GetTradeInformationAsync(developerId, tradeId);

            // A null response or a missing trade gives null.
            return response?.Trade == null ? null : InformationMapper.Map(response.Trade);
        }

        /// <summary>
        /// Gets the booking conditions.
        /// </summary>
        /// <returns>The booking conditions.</returns>
        /// <param name="developerId">Developer identifier.</param>
		public async Task<string> GetBookingConditions(int developerId)
		{
			var result = await developersService.GetBookingConditions(developerId);
            // A null from the service becomes an empty string, so callers never get null text
            // here.
            return result.IsNull() ? string.Empty : result;
		}

        /// <summary>
        /// Gets the conditions transactions.
        /// </summary>
        /// <returns>The conditions transactions.</returns>
        /// <param name="developerId">Developer identifier.</param>
		public async Task<string> GetConditionsTransactions(int developerId)
		{
			var result = await developersService.GetConditionsTransactions(developerId);
            // As with booking conditions, null text is turned into an empty string.
            return result.IsNull() ? string.Empty : result;
		}
    }
}
