/*
 * Document entry that adds the form token and an integer type_id to the base id and preview.
 */
using Newtonsoft.Json;

namespace DorraVex.Core.Data.DTO.MortgageRequest.Fill
{
    public class MortgageDocumentDto : BaseMortgageDocumentDto
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("type_id")]
        public int TypeId { get; set; }
    }
}
