/*
 * Reads a reply that nests a message and a client id under a Client object.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса ответа на создание клмента
    /// </summary>
    public sealed class ClientAddDelResponseDto
    {
        public ClientModel Client { get; set; }

        public sealed class ClientModel
        {
            public string Message { get; set; }

            /// <summary>
            /// Maps the client_id key, while Message binds by its name.
            /// </summary>
            [JsonProperty("client_id")]
            public int ClientId { get; set; }
        }
    }
}
