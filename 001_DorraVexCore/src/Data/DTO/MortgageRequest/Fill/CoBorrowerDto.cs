/*
 * Co-borrower form section with a token, an optional id, a full name, two addresses, an inn and a
 * snils.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class CoBorrowerDto : IFillDto
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        /// <summary>
        /// Id is nullable, so a missing or null id stays null rather than becoming 0.
        /// </summary>
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("full_name")]
        public string FullName { get; set; }

        /// <summary>
        /// RegisterAddress binds to the key reister_adress. That key, not the property name, is
        /// what goes on the wire.
        /// </summary>
        [JsonProperty("reister_adress")]
        public string RegisterAddress { get; set; }

        [JsonProperty("actual_adress")]
        public string ActualAdress { get; set; }

        [JsonProperty("inn")]
        public string Inn { get; set; }

        [JsonProperty("snils")]
        public string Snils { get; set; }
    }
}
