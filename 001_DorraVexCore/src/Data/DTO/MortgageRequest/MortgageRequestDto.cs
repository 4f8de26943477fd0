/*
 * Mortgage request row: a string id, token, date, client name, flat, the Mikodp and Mrkodp values,
 * a status text and a typed status.
 */
using Newtonsoft.Json;
using DorraVex.Core.Data.Enums;

namespace DorraVex.Core.Data.DTO.MortgageRequest
{
    public sealed class MortgageRequestDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("client_name")]
        public string Client { get; set; }

        [JsonProperty("flat")]
        public string Flat { get; set; }

        [JsonProperty("mikodp")]
        public string Mikodp { get; set; }

        [JsonProperty("mrkodp")]
        public string Mrkodp { get; set; }

        /// <summary>
        /// Status holds the display text read from status_text, while MortgageStatus reads the
        /// separate status key.
        /// </summary>
        [JsonProperty("status_text")]
        public string Status { get; set; }

        /// <summary>
        /// Newtonsoft reads this enum from a number or a member name. A name that matches no member
        /// makes it throw, while an undefined number is kept as is.
        /// </summary>
        [JsonProperty("status")]
        public MortgageStatus MortgageStatus { get; set; }
    }
}
