/*
 * Family form section with a token, a status text and three ints read from child, contract and
 * child_count.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class FamilyDto : IFillDto
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Child and ChildCount are bound to separate keys, and each defaults to 0 when its key is
        /// absent.
        /// </summary>
        [JsonProperty("child")]
        public int Child{ get; set; }

        [JsonProperty("contract")]
        public int Contract{ get; set; }

        [JsonProperty("child_count")]
        public int ChildCount { get; set; }
    }
}
