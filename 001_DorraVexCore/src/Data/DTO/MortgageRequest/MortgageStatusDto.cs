/*
 * Result of a check on whether a request can be created, held in public fields: status maps to
 * CanCreate, and client_id maps to an optional client id.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest
{
    public class MortgageStatusDto
    {
        [JsonProperty("status")]
        public bool CanCreate;

        [JsonProperty("client_id")]
        public int? ClientId;
    }
}
