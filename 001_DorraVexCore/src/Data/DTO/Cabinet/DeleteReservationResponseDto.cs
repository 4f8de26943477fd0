namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса ответа на удаления бронирования
    /// </summary>
    public sealed class DeleteReservationResponseDto
    {
        /// <summary>
        /// The reply's reservation value is read as a plain string.
        /// </summary>
        public string Reservation { get; set; }
    }
}
