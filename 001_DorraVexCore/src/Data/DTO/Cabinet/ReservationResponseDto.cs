using Newtonsoft.Json;
using DorraVex.Core.Data.DTO.Recents;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <inheritdoc />
    /// <summary>
    /// Dto класса заявки на бронирование из списка заявок агента
    /// </summary>
    public class ReservationResponseDto : BaseBookingDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("manager")]
        public string Manager { get; set; }

        [JsonProperty("manager_phone")]
        public string ManagerPhone { get; set; }

        [JsonProperty("manager_comment")]
        public string ManagerComment { get; set; }

        /// <summary>
        /// The flat comes in the shape of a recently viewed flat.
        /// </summary>
        [JsonProperty("flat")]
        public RecentFlatDto Flat { get; set; }
    }
}
