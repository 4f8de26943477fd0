/*
 * Maps a bank application entry from JSON. Each snake_case key binds to a property through
 * JsonProperty, and every value is text except the amount.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.Cabinet
{
    public class BankApplicationDto
    {
        [JsonProperty("bank_id")]
        public string BankId { get; set; }

        [JsonProperty("bank_name")]
        public string BankName { get; set; }

        [JsonProperty("bank_avatar")]
        public string BankAvatar { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Nullable, so an absent or null amount stays null instead of reading as zero.
        /// </summary>
        [JsonProperty("amount")]
        public double? Amount { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("status_color")]
        public string StatusColor { get; set; }
    }
}
