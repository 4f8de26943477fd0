/*
 * Maps one transaction record of the API to a typed object holding the client and the amount.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    /// <summary>
    /// Dto класса транзакции
    /// </summary>
    public sealed class TransactionDto
    {
        /// <summary>
        /// The JsonProperty strings, not the property names, bind to the API's keys.
        /// </summary>
        [JsonProperty("transaction_id")]
        public int TransactionId { get; set; }

        /// <summary>
        /// Kept as the server's text.
        /// </summary>
        [JsonProperty("date")]
        public string Date { get; set; }

        /// <summary>
        /// The client's name and phone come with the record itself.
        /// </summary>
        [JsonProperty("client_id")]
        public int ClientId { get; set; }

        [JsonProperty("client_name")]
        public string ClientName { get; set; }

        [JsonProperty("client_phone")]
        public string ClientPhone { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }
    }
}
