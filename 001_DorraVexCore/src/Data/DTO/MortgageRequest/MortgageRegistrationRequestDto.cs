/*
 * Holds the client id, flat id and full name sent to register a mortgage request.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest
{
    public class MortgageRegistrationRequestDto
    {
        [JsonProperty("client_id")]
        public int ClientId { get; set; }
        [JsonProperty("flat_id")]
        public int FlatId { get; set; }
        [JsonProperty("full_name")]
        public string FullName { get; set; }
    }
}
