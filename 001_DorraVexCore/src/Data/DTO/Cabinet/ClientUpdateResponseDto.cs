namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса ответа на создание/изменение клиента
    /// </summary>
    public sealed class ClientUpdateResponseDto
    {
        /// <summary>
        /// The reply's "client" value is a bare boolean here, not an object.
        /// </summary>
        public bool Client { get; set; }
    }
}
