using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса ответа со списком истории бронирований
    /// </summary>
    public class BookingHistoryResponseDto
    {
        /// <summary>
        /// A flat list of history entries, each carrying the client fields from BaseBookingDto.
        /// </summary>
        public List<BookingHistoryDto> Bookings { get; set; }
    }
}
