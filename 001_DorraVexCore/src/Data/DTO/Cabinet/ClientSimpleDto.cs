/*
 * Reads a short client summary whose keys all carry a client_ prefix.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса Client
    /// </summary>
    public class ClientSimpleDto
    {
        /// <summary>
        /// Kept as text, unlike the int id in ClientDto, so convert one side before comparing them.
        /// </summary>
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("client_name")]
        public string Name { get; set; }

        [JsonProperty("client_phone")]
        public string Phone { get; set; }

        [JsonProperty("client_email")]
        public string Email { get; set; }

        [JsonProperty("client_avatar")]
        public string Avatar { get; set; }
    }
}
