using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса запроса на создание/изменение клиента
    /// </summary>
    public sealed class ClientUpdateRequestDto : ClientAddRequestDto
    {
        /// <summary>
        /// Serialized alongside the inherited name, email, phone and comment fields.
        /// </summary>
        [JsonProperty("client_id")]
        public int Id { get; set; }
    }
}
