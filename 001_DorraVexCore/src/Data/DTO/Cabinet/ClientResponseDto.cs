namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса ответа на создание/изменение/получение клиента
    /// </summary>
    public sealed class ClientResponseDto
    {
        /// <summary>
        /// Null when the reply lacks a client object.
        /// </summary>
        public ClientDto Client { get; set; }
    }
}
