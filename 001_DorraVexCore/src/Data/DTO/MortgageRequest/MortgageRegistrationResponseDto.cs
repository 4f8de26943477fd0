/*
 * Holds the registration reply: a success flag and a token string.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest
{
    public class MortgageRegistrationResponseDto
    {
        [JsonProperty("status")]
        public bool Status { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
