/*
 * Reads a booking reply whose "reservation" object returns an agent name and phone as strings,
 * through the wrapper type below.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.SearchResult.Booking
{
    public class ComplexReservationResult
    {
        [JsonProperty("agent_name")]
        public string Name { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }

    public class ComplexReservationResultDto
    {
        [JsonProperty("reservation")]
        public ComplexReservationResult Reservation { get; set; }
    }
}
