namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса ответа на создание заявки бронирования
    /// </summary>
    public sealed class BookingApplicationResponseDto
    {
        /// <summary>
        /// The server wraps its reply text in a "booking" object rather than a plain string.
        /// </summary>
        public BookingApplicationMessage Booking { get; set; }

        public sealed class BookingApplicationMessage
        {
            public string Message { get; set; }
        }
    }
}
