/*
 * Estate form section with a token, an optional id, a name, a comment, a region, a purchase year
 * and a bank burden.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class EstateDto : IFillDto
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        /// <summary>
        /// Id is nullable, so an entry without an id stays null. BuyYear and BankBurden are ints
        /// and fall back to 0 when their keys are absent.
        /// </summary>
        [JsonProperty("id")]
        public int? Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("comment")]
        public string Comment { get; set; }

        [JsonProperty("region")]
        public string Region { get; set; }

        [JsonProperty("buy_year")]
        public int BuyYear { get; set; }

        [JsonProperty("bank_burden")]
        public int BankBurden { get; set; }
    }
}
