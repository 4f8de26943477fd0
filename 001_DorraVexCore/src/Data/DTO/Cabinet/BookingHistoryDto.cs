/*
 * Represents one past booking as a flat summary: object and flat ids, case and object titles,
 * rooms, studio flag, total area, cost, status and completion type, plus the inherited client
 * fields. The keys carry a flat_ prefix that most property names drop.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <inheritdoc />
    /// <summary>
    /// Dto класса Booking
    /// </summary>
    public sealed class BookingHistoryDto : BaseBookingDto
    {
        [JsonProperty("object_id")]
        public int ObjectId { get; set; }

        [JsonProperty("flat_id")]
        public int FlatId { get; set; }

        [JsonProperty("flat_case_title")]
        public string CaseTitle { get; set; }

        [JsonProperty("flat_object_title")]
        public string ObjectTitle { get; set; }

        [JsonProperty("flat_num_rooms")]
        public string FlatNumRooms { get; set; }

        /// <summary>
        /// Non-nullable, so a missing key reads as false.
        /// </summary>
        [JsonProperty("flat_studio")]
        public bool FlatStudio { get; set; }

        [JsonProperty("flat_area_all")]
        public string FlatAreaAll { get; set; }
       
        [JsonProperty("flat_totalcost")]
        public string FlatTotalCost { get; set; }
        
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("flat_completion_type")]
        public string FlatCompletionType { get; set; }
    }
}
