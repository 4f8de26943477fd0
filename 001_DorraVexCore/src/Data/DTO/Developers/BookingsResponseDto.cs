/*
 * Wrap a sequence of bookings under Bookings and a single booking under Booking. Neither has
 * attributes, so Newtonsoft binds them by property name and ignores case on read.
 */
using System.Collections.Generic;

namespace DorraVex.Core.Data.DTO.Developers
{
    public class BookingsResponseDto
    {
        public IEnumerable<BookingDto> Bookings { get; set; }
    }

    public class BookingResponseDto
    {
        public BookingDto Booking { get; set; }
    }
}
