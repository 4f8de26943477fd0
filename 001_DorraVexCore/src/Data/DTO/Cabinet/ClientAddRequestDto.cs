/*
 * Holds the name, email, phone and comment sent for a client. The update request derives from this
 * type and adds the client id.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Базовый dto класс запроса на создание/изменение клиента
    /// </summary>
    public class ClientAddRequestDto
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }
    }
}
