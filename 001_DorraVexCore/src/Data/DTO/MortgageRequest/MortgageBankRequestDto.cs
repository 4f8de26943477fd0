/*
 * Maps one bank in a mortgage request from JSON; the bank and the status each come as a numeric id
 * plus a display name.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest
{
    public class MortgageBankRequestDto
    {
        [JsonProperty("id")]
        public int Id { get; set; }
        /// <summary>
        /// The send date stays an unparsed string.
        /// </summary>
        [JsonProperty("send_date")]
        public string SendDate { get; set; }
        [JsonProperty("bank")]
        public int BankId { get; set; }
        [JsonProperty("bank_name")]
        public string BankName { get; set; }
        [JsonProperty("status")]
        public int StatusId { get; set; }
        [JsonProperty("status_name")]
        public string StatusName { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
