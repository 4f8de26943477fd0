/*
 * Reads the reply to sending a booking, where "reservation" wraps a single "send" flag that stays
 * false when absent.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult.Booking
{
    public class ComplexSendReservationResult
    {
        [JsonProperty("send")]
        public bool Send { get; set; }
    }

    public class ComplexSendReservationResultDto
    {
        [JsonProperty("reservation")]
        public ComplexSendReservationResult Reservation { get; set; }
    }
}
