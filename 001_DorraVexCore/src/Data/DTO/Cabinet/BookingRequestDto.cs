/*
 * Carries a booking request body: the flat id, the client's name and phone, an optional client id,
 * a date string and a comment.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса запроса на создание заявки на бронирование
    /// </summary>
    public sealed class BookingRequestDto
    {
        [JsonProperty("flat_id")]
        public int FlatId { get; set; }

        [JsonProperty("name")]
        public string ClientName { get; set; }

        [JsonProperty("phone")]
        public string ClientPhone { get; set; }

        /// <summary>
        /// Nullable, so a request may leave the client id unset.
        /// </summary>
        [JsonProperty("client_id")]
        public int? ClientId { get; set; }

        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }
    }
}
