/*
 * Holds the client id, name and phone that booking records share. Being abstract, it is filled
 * only through subclasses that add their own fields.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <inheritdoc />
    /// <summary>
    /// Dto класса BaseBookingDto
    /// </summary>
    public abstract class BaseBookingDto
    {
        [JsonProperty("client_id")]
        public int ClientId { get; set; }

        [JsonProperty("client_name")]
        public string ClientName { get; set; }

        [JsonProperty("client_phone")]
        public string ClientPhone { get; set; }
    }
}
